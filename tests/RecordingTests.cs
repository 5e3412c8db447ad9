/*
 * Records from a file-fed microphone and saves clips through SavWav and SaveBtn. The tests then
 * read the written WAV files back and check their headers and samples. ReadWav reads fixed offsets
 * of a plain 44-byte-header PCM file. Scene's WriteInput and Recorder supply the microphone input
 * and the REC button. SaveScene builds the save panel tree that both SaveBtn tests use.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RecordingTests : Scene
{
	/// <summary>
	/// Offsets follow the canonical WAV header: 22 channels, 24 sample rate, 28 byte rate, 32 block
	/// align, 40 data size in bytes, samples from 44. The RIFF size at 4 must equal the file length
	/// minus 8.
	/// </summary>
	static (int channels, int rate, int byteRate, int blockAlign, short[] data) ReadWav (string path)
	{
		var b = File.ReadAllBytes(path);
		var data = new short[BitConverter.ToInt32(b, 40) / 2];
		for (int i = 0; i < data.Length; i++) data[i] = BitConverter.ToInt16(b, 44 + 2 * i);
		Assert.Equal(b.Length - 8, BitConverter.ToInt32(b, 4));
		return (BitConverter.ToInt16(b, 22), BitConverter.ToInt32(b, 24), BitConverter.ToInt32(b, 28), BitConverter.ToInt16(b, 32), data);
	}

	[Fact]
	public void RecClicksRecordTheMicrophoneIntoAMonoWavFile ()
	{
		var input = WriteInput(Path.Combine(dir, "mic.wav"), 4);
		Microphone.inputFile = Path.Combine(dir, "mic.wav");
		var rec = Recorder(out var savWav);
		Frames(1);
		Click(rec);
		Assert.True(rec.GetComponent<RecButton>().recbool);
		// 120 frames at 1/60 s are 2 s, or 88200 samples at 44100 Hz. The range allows up to ten
		// fewer.
		Frames(120);
		Click(rec);
		Assert.False(rec.GetComponent<RecButton>().recbool);
		Frames(5);
		var file = Directory.GetFiles(dir, "rec_*.wav").Single();
		var wav = ReadWav(file);
		Assert.Equal((1, 44100, 88200, 2), (wav.channels, wav.rate, wav.byteRate, wav.blockAlign));
		Assert.InRange(wav.data.Length, 88190, 88200);
		// Every kept sample must be within one step of the ramp written as input.
		for (int i = 0; i < wav.data.Length; i++) Assert.InRange(wav.data[i] - input[i], -1, 1);
		Assert.Equal("Done! Saved to App Folder", savWav.SaveOn.transform.GetChild(0).GetComponent<UILabel>().text);
		// Past MAX_REC_TIME the device has stopped: the file keeps the clip's length, no more.
		File.Delete(file);
		// With MAX_REC_TIME at 1, two seconds of recording still yield exactly 44100 samples.
		rec.GetComponent<RecButton>().microphoneRecord.MAX_REC_TIME = 1;
		Click(rec);
		Frames(120);
		Click(rec);
		Frames(5);
		Assert.Equal(44100, ReadWav(Directory.GetFiles(dir, "rec_*.wav").Single()).data.Length);
	}

	[Fact]
	public void WithoutAMicrophoneInitFailsAndRecNothing ()
	{
		// With no input file, the click logs that no microphone is connected, Init returns false
		// and nothing is written anywhere under the folder.
		Microphone.inputFile = null;
		var rec = Recorder(out _);
		Frames(1);
		Click(rec);
		Frames(30);
		Click(rec);
		Frames(5);
		Assert.Contains("Log: Microphone not Connected", log);
		Assert.False(rec.GetComponent<RecButton>().microphoneRecord.Init());
		Assert.Empty(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
	}

	[Fact]
	public void SavWavNamesTheFileWithOrWithoutItsExtension ()
	{
		Recorder(out var savWav);
		Frames(1);
		// The name with an extension is used as given and keeps the clip's two channels. The bare
		// name becomes the prefix of a rec_ file name.
		savWav.Save(Tone(0.5f, 2), "take.wav");
		savWav.Save(Tone(0.5f), "take");
		Frames(3);
		Assert.Equal(2, ReadWav(Path.Combine(dir, "take.wav")).channels);
		Assert.Single(Directory.GetFiles(dir, "takerec_*.wav"));
	}

	GameObject SaveScene (out GameObject panel, out AudioClip clip)
	{
		// The progress label is the second child of Texts, which the test reaches through
		// GetChild(0).GetChild(1). The panel starts inactive with its TweenAlpha disabled.
		var root = Obj("Player");
		var button = Obj("SaveBtn", root);
		Add<UISprite>(button);
		Add<BoxCollider>(button);
		var save = Add<SaveBtn>(button);
		panel = Obj("SaveTxtPanel", root);
		Add<UIPanel>(panel);
		Add<TweenAlpha>(panel).enabled = false;
		var texts = Obj("Texts", panel);
		Add<UILabel>(Obj("Message", texts));
		var progress = Add<UILabel>(Obj("Progress", texts));
		panel.SetActive(false);
		save.SaveTxtPanel = panel;
		save.playrc = Add<AudioSource>(Obj("Track", root));
		save.playrc.clip = clip = Tone(2f, 2);
		var camera = Obj("Main Camera");
		Add<Camera>(camera);
		var saveWav = Add<SaveWav>(camera);
		saveWav.SBtn = button;
		saveWav.savepath = progress.gameObject;
		return button;
	}

	[Fact]
	public void SaveBtnWritesThePlayersTrackAndThePanelFadesAway ()
	{
		var button = SaveScene(out var panel, out var clip);
		var progress = panel.transform.GetChild(0).GetChild(1).GetComponent<UILabel>();
		Frames(1);
		Click(button);
		Assert.True(panel.activeSelf);
		var seen = new System.Collections.Generic.List<string> { progress.text };
		for (int i = 0; i < 5; i++) { Frames(1); seen.Add(progress.text); }
		// Distinct keeps first-seen order, so the progress must read 0%, 81% and 100% in that
		// order within six frames.
		Assert.Equal(new[] { "Progress: 0%", "Progress: 81%", "Progress: 100%" }, seen.Distinct());
		var file = Directory.GetFiles(Path.Combine(dir, "music"), "rec_*.wav").Single();
		var wav = ReadWav(file);
		// Stereo 16-bit at 44100 Hz gives 44100 × 4 = 176400 bytes a second and 4 bytes a frame.
		Assert.Equal((2, 44100, 176400, 4), (wav.channels, wav.rate, wav.byteRate, wav.blockAlign));
		var values = new float[clip.samples * 2];
		clip.GetData(values, 0);
		Assert.Equal(values.Length, wav.data.Length);
		// The float sample is scaled by 32767 and truncated by the cast.
		Assert.Equal((short)(values[1001] * 32767), wav.data[1001]);
		// An alpha below 1 shows the fade has begun; 1.1 s later the panel is inactive.
		Assert.True(panel.GetComponent<UIPanel>().alpha < 1f);
		Seconds(1.1f);
		Assert.False(panel.activeSelf);
		// The button takes clicks again once its pressed state has ended.
		Assert.True(button.GetComponent<BoxCollider>().enabled);
		Assert.DoesNotContain(log, l => l.StartsWith("Error"));
		// A press while a long mono save is still being written leaves that save to finish alone.
		File.Delete(file);
		button.GetComponent<SaveBtn>().playrc.clip = Tone(60f);
		Click(button);
		Seconds(0.9f);
		Click(button);
		Seconds(3f);
		wav = ReadWav(Directory.GetFiles(Path.Combine(dir, "music"), "rec_*.wav").Single());
		// The second click at 0.9 s leaves one file holding the full 60 × 44100 mono samples.
		Assert.Equal((1, 88200, 2, 60 * 44100), (wav.channels, wav.byteRate, wav.blockAlign, wav.data.Length));
	}

	[Fact]
	public void SaveBtnWritesNothingWhileItsPreferenceIsSet ()
	{
		var button = SaveScene(out var panel, out _);
		PlayerPrefs.SetInt("SaveBtn", 1);
		Frames(1);
		Click(button);
		Frames(10);
		Assert.False(panel.activeSelf);
		Assert.False(Directory.Exists(Path.Combine(dir, "music")));
	}
}
