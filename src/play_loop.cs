using UnityEngine;

/// <summary>
/// The loop's play button, on the AudioSource object. A click plays or pauses, and the source
/// follows the "play" preference every frame, so others can pause it through that preference.
/// </summary>
public class play_loop : MonoBehaviour {
	public bool clic;
	AudioSource source;

	void Start () {
		source = GetComponent<AudioSource> ();
	}

	void OnClick () {
		if (source.isPlaying) {
			source.Pause ();
			PlayerPrefs.SetInt ("play", 0);
		} else {
			source.Play ();
			PlayerPrefs.SetInt ("play", 1);
		}
	}

	void Update () {
		// Set by the stop button: back to not playing.
		if (clic) {
			clic = false;
			PlayerPrefs.SetInt ("play", 0);
		}
		if (PlayerPrefs.GetInt ("play") == 1 && !source.isPlaying) {
			source.Play ();
		}
		if (PlayerPrefs.GetInt ("play") == 0 && source.isPlaying) {
			source.Pause ();
		}
	}
}
