/*
 * Drives the player scripts through object trees built like the scene, using Scene's press,
 * release and frame helpers. The tests assert on AudioSource state, sprite names, labels and
 * PlayerPrefs. RecordingPlayer builds the recording player and loads a tone through
 * ChangeActiveON, filling fields that Child, Sprite and the tests read afterwards. LoopPlayer
 * builds the loop player, where UpDateStatus and every rewindLoop share one timeline slider. The
 * pause tests layer PauseApp, FSPauser and pauseScript on top and start interstitials through
 * Ad.Interstitial.
 */
using System.IO;
using AMEvents;
using UnityEngine;
using Xunit;

public class PlayersTests : Scene
{
	PlayerRec player;
	GameObject record, status, vols;
	AudioSource source;
	UILabel now, length;

	// The recording player as the scene holds it: buttons 0-7 under PlayRecord, sliders, labels.
	void RecordingPlayer (float seconds = 3f)
	{
		record = Obj("PlayRecord");
		source = Add<AudioSource>(record);
		// The children get indexes 0 to 7 in creation order, which Child(i) relies on; each has a
		// sprite and a collider.
		for (int i = 0; i < 8; i++) { var b = Obj("button" + i, record); Add<UISprite>(b); Add<BoxCollider>(b); }
		status = Obj("status");
		vols = Obj("vols");
		foreach (var slider in new[] { status, vols }) {
			Add<UISlider>(slider);
			for (int i = 0; i < 3; i++) Add<UISprite>(Obj("part" + i, slider));
		}
		now = Add<UILabel>(Obj("now"));
		length = Add<UILabel>(Obj("length"));
		player = Add<PlayerRec>(record);
		player.PlayRecord = record;
		player.status = status;
		player.vols = vols;
		player.timenow = now.gameObject;
		player.timelength = length.gameObject;
		// The playRec script on Child(1) makes it the play button.
		Add<playRec>(Child(1)).playerRec = record;
		// The back button Child(0), the forward button Child(2) and the status slider each get a
		// Rewind with the same references.
		foreach (var go in new[] { Child(0), Child(2), status }) {
			var rewind = Add<Rewind>(go);
			rewind.RewD = Child(0);
			rewind.RewU = Child(2);
			rewind.Status = status;
			rewind.PlayerRec = record;
		}
		var camera = Obj("Main Camera");
		Add<Camera>(camera);
		Add<Main>(camera);
		// A frame is stepped before the clip is set and ChangeActiveON is called, and another
		// after it, before any test reads the labels.
		Frames(1);
		source.clip = Tone(seconds);
		player.ChangeActiveON();
		Frames(1);
	}

	/// <summary>
	/// Both read record, so RecordingPlayer must have run first.
	/// </summary>
	GameObject Child (int i) { return record.transform.GetChild(i).gameObject; }
	string Sprite (int i) { return Child(i).GetComponent<UISprite>().spriteName; }

	[Fact]
	public void PlayerRecLoadsATrackAndUnloadsIt ()
	{
		// A 65-second tone shows its length as 01:05.
		RecordingPlayer(65f);
		Assert.Equal(new[] { "player_bck@3x", "player_play@3x", "player_fwd@3x", "player_stop@3x", "player_save@3x" }, new[] { Sprite(0), Sprite(1), Sprite(2), Sprite(3), Sprite(4) });
		Assert.True(Child(6).GetComponent<BoxCollider>().enabled);
		Assert.Equal(1f, source.volume);
		Assert.Equal(("00:00", "01:05"), (now.text, length.text));
		vols.GetComponent<UISlider>().value = 0.3f;
		Frames(1);
		Assert.Equal(0.3f, source.volume);
		player.ChangeActiveOFF();
		// ChangeActiveOFF resets both labels to --:--, greys out the play sprite and disables the
		// back button's collider.
		Assert.Equal(("--:--", "--:--", "player_play_notactive"), (now.text, length.text, Sprite(1)));
		Assert.False(Child(0).GetComponent<BoxCollider>().enabled);
	}

	[Fact]
	public void PlayPressesCyclePlayPauseAndResume ()
	{
		RecordingPlayer();
		Press(Child(1));
		Release(Child(1));
		Assert.Equal("player_pause@3x", Sprite(1));
		// After 1.5 s the label shows whole seconds only: 00:01.
		Seconds(1.5f);
		Assert.True(source.isPlaying);
		Assert.Equal("00:01", now.text);
		// The press alone pauses; the release only puts back the play sprite.
		Press(Child(1));
		Assert.False(source.isPlaying);
		Release(Child(1));
		Assert.Equal("player_play@3x", Sprite(1));
		float paused = source.time;
		Frames(30);
		Assert.Equal(paused, source.time);
		// A press alone also resumes playback, without waiting for the release.
		Press(Child(1));
		Frames(1);
		Assert.True(source.isPlaying);
		Assert.True(source.time > paused);
		Assert.Contains("Log: AnalytiAll event: ButtonClick PlayRecord", log);
	}

	[Fact]
	public void StopResetsTheTrackAndItsSecondPressRestoresTheButton ()
	{
		RecordingPlayer();
		Press(Child(1));
		Seconds(1);
		// The first stoprec zeroes time and slider, shows the pressed sprite and sets reccc to 0.
		// The second restores the sprite and sets reccc to 1.
		player.stoprec();
		Assert.False(source.isPlaying);
		Assert.Equal((0f, 0f, "player_stop_pressed@3x", 0), (source.time, status.GetComponent<UISlider>().value, Sprite(3), PlayerPrefs.GetInt("reccc")));
		player.stoprec();
		Assert.Equal(("player_stop@3x", 1), (Sprite(3), PlayerPrefs.GetInt("reccc")));
	}

	[Fact]
	public void HoldingRewindMovesTheTimeEitherWayAndResumes ()
	{
		RecordingPlayer();
		Press(Child(1));
		Release(Child(1));
		// Holding forward pauses playback. Ten frames move the time to 1 s, 0.1 s a frame, and the
		// slider to 1/3 of the 3-second tone.
		Press(Child(2));
		Assert.False(source.isPlaying);
		Frames(10);
		Assert.Equal(1f, source.time, 3);
		Assert.Equal(1f / 3f, status.GetComponent<UISlider>().value, 3);
		Release(Child(2));
		Assert.True(source.isPlaying);
		// Five frames of holding back take the time from 1 s to 0.5 s at the same rate.
		Press(Child(0));
		Frames(5);
		Assert.Equal(0.5f, source.time, 2);
		Assert.Equal("player_bck_pressed@3x", Sprite(0));
		Release(Child(0));
		Assert.Equal("player_bck@3x", Sprite(0));
	}

	[Fact]
	public void TheTimelineSeeksWhileHeld ()
	{
		RecordingPlayer();
		Press(Child(1));
		Press(status);
		Assert.False(source.isPlaying);
		// While the slider is held, setting it to 0.5 seeks to 1.5 s of the 3-second tone.
		status.GetComponent<UISlider>().value = 0.5f;
		Frames(1);
		Assert.Equal(1.5f, source.time, 3);
		Release(status);
		Frames(1);
		Assert.True(source.isPlaying);
		Assert.True(source.time > 1.5f);
	}

	[Fact]
	public void TheEndOfTheTrackStopsAndCallsMainZero ()
	{
		RecordingPlayer(1f);
		// play is set to 1 so the test can check that reaching the end of the track sets it back
		// to 0.
		PlayerPrefs.SetInt("play", 1);
		Press(Child(1));
		Seconds(1f);
		Assert.False(source.isPlaying);
		Assert.Equal((0, 0f, 0f, "player_play@3x"), (PlayerPrefs.GetInt("play"), source.time, status.GetComponent<UISlider>().value, Sprite(1)));
	}

	GameObject play, timeline, loopPlayer;

	// The loop player: its AudioSource with play_loop, the timeline and the buttons rewindLoop drives.
	void LoopPlayer ()
	{
		play = Obj("play");
		Add<AudioSource>(play).clip = Tone(4f);
		Add<play_loop>(play);
		timeline = Obj("TimeLineRec (1)");
		Add<UISlider>(timeline);
		loopPlayer = Obj("loops");
		// Six sprite children b0 to b5; b5 shows the stop button's sprite.
		for (int i = 0; i < 6; i++) Add<UISprite>(Obj("b" + i, loopPlayer));
		var status = Add<UpDateStatus>(timeline);
		status.play = play;
		status.TimeLine = timeline;
		status.player = loopPlayer;
		// The buttons are found later by name with GameObject.Find, so these names must stay.
		foreach (var name in new[] { "rewind_next", "rewind_ago", "stop" }) Add<rewindLoop>(Obj(name)).TimeLine = timeline;
		Add<rewindLoop>(timeline).TimeLine = timeline;
		Frames(1);
	}

	[Fact]
	public void TheLoopPlayerFollowsPlaybackRewindsAndStops ()
	{
		LoopPlayer();
		var source = play.GetComponent<AudioSource>();
		var slider = timeline.GetComponent<UISlider>();
		UICamera.Notify(play, "OnClick", null);
		Assert.Equal(1, PlayerPrefs.GetInt("play"));
		Seconds(1f);
		// One second into the 4-second tone the slider is at 0.25.
		Assert.Equal(0.25f, slider.value, 2);
		var next = GameObject.Find("rewind_next");
		Press(next);
		// Ten frames of rewind_next move from 1 s to 2 s; five of rewind_ago move back to 1.5 s.
		Frames(10);
		Assert.Equal(2f, source.time, 2);
		Assert.Equal(0.5f, slider.value, 2);
		Release(next);
		Press(GameObject.Find("rewind_ago"));
		Frames(5);
		Assert.Equal(1.5f, source.time, 2);
		Release(GameObject.Find("rewind_ago"));
		Frames(1);
		Assert.True(source.isPlaying);
		Press(GameObject.Find("stop"));
		Frames(2);
		Assert.False(source.isPlaying);
		Assert.Equal((0, 0f, 0f, "loops_player_stop_btn_pressed@3x"), (PlayerPrefs.GetInt("play"), source.time, slider.value, loopPlayer.transform.GetChild(5).GetComponent<UISprite>().spriteName));
		Release(GameObject.Find("stop"));
		Assert.Equal("loops_player_stop_btn@3x", loopPlayer.transform.GetChild(5).GetComponent<UISprite>().spriteName);
	}

	[Fact]
	public void FSPauserPausesAPlayingLoopAndResumesIt ()
	{
		LoopPlayer();
		var pauser = Add<FSPauser>(Obj("FS"));
		pauser.playb = play;
		pauser.FSLbl = Obj("FSLbl");
		pauser.FSFon = Add<UIButton>(Obj("FSFon"));
		Frames(1);
		var source = play.GetComponent<AudioSource>();
		// Stop and start with nothing playing leave the source stopped.
		pauser.AllStop();
		pauser.AllStart();
		Frames(1);
		Assert.False(source.isPlaying);
		UICamera.Notify(play, "OnClick", null);
		// Once the loop plays, AllStop pauses it, shows FSLbl and sets FSPaused to 1. A click on
		// FSFon resumes it and hides the label.
		pauser.AllStop();
		Frames(1);
		Assert.False(source.isPlaying);
		Assert.True(pauser.FSLbl.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("FSPaused"));
		UICamera.Notify(pauser.FSFon.gameObject, "OnClick", null);
		Frames(1);
		Assert.True(source.isPlaying);
		Assert.False(pauser.FSLbl.activeSelf);
	}

	[Fact]
	public void AnInterstitialStopsTheRecordingAndPausesTheTrackUntilItCloses ()
	{
		// A two-second microphone input lets a recording run while the track plays.
		WriteInput(Path.Combine(dir, "mic.wav"), 2);
		Microphone.inputFile = Path.Combine(dir, "mic.wav");
		var rec = Recorder(out _);
		RecordingPlayer();
		var pause = Add<PauseApp>(Obj("Pause"));
		pause.recButton = rec.GetComponent<RecButton>();
		pause.SourceAudio = source;
		pause.player = player;
		Frames(1);
		Click(rec);
		Press(Child(1));
		Release(Child(1));
		Frames(30);
		Ad.Interstitial.ShowInterstitial();
		Assert.False(pause.recButton.recbool);
		Assert.False(source.isPlaying);
		Frames(3);
		// Three frames after the ad starts, the cut-off recording exists as exactly one rec_ file.
		Assert.Single(Directory.GetFiles(dir, "rec_*.wav"));
		Ad.Interstitial.Close();
		Assert.True(source.isPlaying);
		// Playback resumed by Close is paused again by the next press.
		Press(Child(1));
		Assert.False(source.isPlaying);
	}

	[Fact]
	public void PauseScriptMutesEverySourceDuringAnAdAndOnTheAltKeys ()
	{
		var a = Add<AudioSource>(Obj("a"));
		var b = Add<AudioSource>(Obj("b"));
		Add<pauseScript>(Obj("pause"));
		Frames(1);
		Ad.Interstitial.ShowInterstitial();
		Assert.True(a.mute && b.mute);
		Ad.Interstitial.Close();
		Assert.False(a.mute || b.mute);
		// Tap holds the key for one engine step.
		Tap(KeyCode.LeftAlt);
		Assert.True(a.mute && b.mute);
		Tap(KeyCode.RightAlt);
		Assert.False(a.mute || b.mute);
	}
}
