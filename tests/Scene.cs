/*
 * Gives each test a reset Engine, its own temporary folder as Application.persistentDataPath and a
 * record of every logged message, and Dispose undoes all three. The helpers build GameObjects,
 * step the engine at 60 frames a second, send press, release and click messages through
 * UICamera.Notify, and make tone clips and a microphone WAV file. Engine, Application, Input and
 * PlayerPrefs are static and shared, so parallel running is turned off for the assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Builds objects as a scene holds them and plays the engine's part.
public abstract class Scene : IDisposable
{
	protected readonly List<string> log = new List<string>();
	/// <summary>
	/// A new Guid gives each test instance its own folder.
	/// </summary>
	protected readonly string dir = Path.Combine(Path.GetTempPath(), "apptest-" + Guid.NewGuid().ToString("N"));

	protected Scene ()
	{
		Engine.Reset();
		Directory.CreateDirectory(dir);
		Application.persistentDataPath = dir;
		Application.logMessageReceived += OnLog;
	}

	/// <summary>
	/// The level prefix is what tests match on, as in "Log: ..." and "Exception".
	/// </summary>
	void OnLog (string text, string stack, LogType type) { log.Add(type + ": " + text); }

	public void Dispose ()
	{
		Application.logMessageReceived -= OnLog;
		Engine.Reset();
		Directory.Delete(dir, true);
		// A script that threw fails the test, whatever it asserted.
		Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
	}

	// An object of the scene, under a parent when one is given.
	protected static GameObject Obj (string name, GameObject parent = null)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform);
		return go;
	}

	protected static T Add<T> (GameObject go) where T : Component { return go.AddComponent<T>(); }

	protected static void Frames (int n, float dt = 1f / 60f) { for (int i = 0; i < n; i++) Engine.Step(dt); }
	/// <summary>
	/// Rounds up so at least s seconds pass; 1.5 s gives 90 frames.
	/// </summary>
	protected static void Seconds (float s) { Frames((int)Math.Ceiling(s * 60)); }

	/// <summary>
	/// Press, release, then OnClick, in the order of a tap.
	/// </summary>
	protected static void Click (GameObject go) { Press(go); Release(go); UICamera.Notify(go, "OnClick", null); }
	protected static void Press (GameObject go) { UICamera.Notify(go, "OnPress", true); }
	protected static void Release (GameObject go) { UICamera.Notify(go, "OnPress", false); }

	protected static void Tap (KeyCode key) { Input.SetKey(key, true); Engine.Step(); Input.SetKey(key, false); }

	protected static AudioClip Tone (float seconds, int channels = 1, int rate = 44100, float freq = 440f)
	{
		var clip = AudioClip.Create("tone", (int)(seconds * rate), channels, rate, false, false);
		var data = new float[clip.samples * channels];
		// i / channels is integer division, so every channel of a frame gets the same value; the
		// amplitude is 0.5.
		for (int i = 0; i < data.Length; i++) data[i] = 0.5f * (float)Math.Sin(2 * Math.PI * freq * (i / channels) / rate);
		clip.SetData(data, 0);
		return clip;
	}

	// Writes a 16-bit PCM mono WAV of a ramp-shaped tone, the host's microphone input.
	protected static short[] WriteInput (string path, int seconds)
	{
		// The ramp climbs from -10000 to 9999 and wraps every 20000 samples.
		var values = Enumerable.Range(0, seconds * 44100).Select(i => (short)(i % 20000 - 10000)).ToArray();
		using (var w = new BinaryWriter(File.Create(path))) {
			// The RIFF size is 36 header bytes plus the data. The format fields give PCM, one
			// channel, 44100 Hz, 88200 bytes a second, 2-byte blocks and 16 bits.
			w.Write("RIFF".ToCharArray()); w.Write(36 + values.Length * 2); w.Write("WAVEfmt ".ToCharArray());
			w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(44100); w.Write(88200); w.Write((short)2); w.Write((short)16);
			w.Write("data".ToCharArray()); w.Write(values.Length * 2);
			foreach (var v in values) w.Write(v);
		}
		return values;
	}

	protected static GameObject Recorder (out SavWav savWav)
	{
		var recorder = Obj("Recorder");
		var saveOn = Obj("SaveOn", recorder);
		Add<UILabel>(Obj("Status", saveOn));
		Add<UILabel>(Obj("Path", saveOn));
		Add<MicrophoneRecord>(recorder);
		// The SavWav is handed out so tests can read the SaveOn labels.
		savWav = Add<SavWav>(recorder);
		savWav.SaveOn = Add<UIWidget>(saveOn);
		var rec = Obj("REC");
		Add<RecButton>(rec).microphoneRecord = recorder.GetComponent<MicrophoneRecord>();
		return rec;
	}
}
