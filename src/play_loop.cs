using UnityEngine;

/// <summary>
/// The loop's play button, on the AudioSource object. A click plays or pauses; when the "play"
/// preference changes the source follows it, so others can pause and resume it through it.
/// </summary>
public class play_loop : MonoBehaviour {
	public bool clic;
	AudioSource source;
	int play;

	void Start () {
		source = GetComponent<AudioSource> ();
	}

	void OnClick () {
		if (source.isPlaying) {
			source.Pause ();
			play = 0;
		} else {
			source.Play ();
			play = 1;
		}
		PlayerPrefs.SetInt ("play", play);
	}

	void Update () {
		// Set by the stop button: back to not playing.
		if (clic) {
			clic = false;
			PlayerPrefs.SetInt ("play", 0);
		}
		if (PlayerPrefs.GetInt ("play") != play) {
			play = PlayerPrefs.GetInt ("play");
			if (play == 1) {
				source.Play ();
			} else {
				source.Pause ();
			}
		}
	}
}
