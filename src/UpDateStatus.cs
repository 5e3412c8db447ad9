/*
 * Links an AudioSource to a timeline slider and to the player's buttons. Each frame the slider
 * follows playback, the slider drives the position while seeking, and held rewind flags step the
 * time by 0.1 seconds. The toggle methods flip a flag on each call and swap the button sprites by
 * child index. Seeking and both rewinds share wasPlaying, which pauses playback on entry and
 * resumes it on exit.
 */
using UnityEngine;

public class UpDateStatus : MonoBehaviour {

	public GameObject play;
	public GameObject TimeLine;
	public GameObject player;
	bool seeking;
	bool wasPlaying;
	bool rewindingUp;
	bool rewindingDown;
	bool stopbool;
	float rewindStep = 0.1f;
	// Use this for initialization
	void Start () {
		seeking = false;
		wasPlaying = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (play.GetComponent<AudioSource> ().clip && play.GetComponent<AudioSource> ().isPlaying) {
			// 30 seconds into a 120-second clip sets the slider to 0.25.
			TimeLine.GetComponent<UISlider>().value = (play.GetComponent<AudioSource>().time/play.GetComponent<AudioSource> ().clip.length);
		}
		
		if (play.GetComponent<AudioSource> ().clip && seeking && !play.GetComponent<AudioSource>().isPlaying) {
			// While seeking and paused, the slider drives the time, kept at least 0.01 seconds
			// short of the clip end.
			play.GetComponent<AudioSource> ().time = Mathf.Clamp (TimeLine.GetComponent<UISlider>().value*play.GetComponent<AudioSource> ().clip.length, 0f, play.GetComponent<AudioSource>().clip.length-0.01f);	
		}

		//Rewind
		if (rewindingUp && play.GetComponent<AudioSource>().time + rewindStep <= play.GetComponent<AudioSource>().clip.length) {
			// Steps forward only while a full step still fits in the clip; the slider value below
			// works out to time divided by length.
			play.GetComponent<AudioSource> ().time += rewindStep;
			TimeLine.GetComponent<UISlider>().value = Mathf.Clamp(100f/play.GetComponent<AudioSource> ().clip.length*play.GetComponent<AudioSource>().time/100f,0f, 1f);
		}
		// Steps back only while the time would stay above zero.
		if (rewindingDown && play.GetComponent<AudioSource>().time  - rewindStep > 0) {	
			play.GetComponent<AudioSource> ().time -= rewindStep;
			TimeLine.GetComponent<UISlider>().value =Mathf.Clamp(100f/play.GetComponent<AudioSource> ().clip.length*play.GetComponent<AudioSource>().time/100f,0f, 1f);
		}
	}
	
	/// <summary>
	/// The pressed argument is unused; every call flips between entering and leaving seek mode.
	/// </summary>
	public void TimeLineNow(bool pressed) {
		Debug.Log ("TL");
		if (!seeking) {
			if(play.GetComponent<AudioSource> ().isPlaying){
				play.GetComponent<AudioSource> ().Pause ();
				wasPlaying =true;
			}
			seeking = true;
		}
		else if (seeking) {
			seeking = false;
			if(wasPlaying){
				play.GetComponent<AudioSource> ().Play ();
				wasPlaying =false;
			}
			
		}
	}

	public void RewindUpWorke(){
		if (!rewindingUp) {
			rewindingUp = true;
			player.transform.GetChild (2).GetComponent<UISprite> ().spriteName = "player_rwd2_btn_pressed@3x";
			if(play.GetComponent<AudioSource>().isPlaying){
				play.GetComponent<AudioSource> ().Pause ();
				wasPlaying =true;
			}
		}
		else if (rewindingUp) {
			rewindingUp = false;
			player.transform.GetChild (2).GetComponent<UISprite> ().spriteName = "player_rwd2_btn@3x";
			if(wasPlaying){
				play.GetComponent<AudioSource> ().Play ();
				wasPlaying =false;
			}
			

		}
	}
	public void RewindDownWorke(){
		if (!rewindingDown) {
			rewindingDown = true;	
			if(play.GetComponent<AudioSource>().isPlaying){
				play.GetComponent<AudioSource> ().Pause ();
				wasPlaying =true;
			}
			player.transform.GetChild (3).GetComponent<UISprite> ().spriteName = "player_rwd1_btn_pressed@3x";
		}
		
		else if (rewindingDown) {
			player.transform.GetChild (3).GetComponent<UISprite> ().spriteName = "player_rwd1_btn@3x";
			rewindingDown = false;
			if(wasPlaying){
				play.GetComponent<AudioSource> ().Play ();
				wasPlaying =false;
			}
			
		}
	}
	/// <summary>
	/// The first call stops playback, rewinds to zero, resets the slider and sets clic on
	/// play_loop. The next call only restores the stop sprite.
	/// </summary>
	public void stoprec(){
		if (!stopbool) {
			player.transform.GetChild (1).GetComponent<UISprite>().spriteName = "loops_player_play_btn@3x";
			player.transform.GetChild (5).GetComponent<UISprite> ().spriteName = "loops_player_stop_btn_pressed@3x";
			play.GetComponent<AudioSource> ().Stop ();
			play.GetComponent<AudioSource>().time=0;
			TimeLine.GetComponent<UISlider>().value=0;
			stopbool =true;
			play.GetComponent<play_loop>().clic=true;
		} else if (stopbool) {
			stopbool = false;
			player.transform.GetChild (5).GetComponent<UISprite> ().spriteName = "loops_player_stop_btn@3x";
		}
	}
}
