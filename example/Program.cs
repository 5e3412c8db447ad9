// The example host: does the engine's part for the recorder and the preset browser, then quits on Escape.
using System;
using System.IO;
using UnityEngine;

class Program
{
	static void Main (string[] args)
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "music-app-example");
		Directory.CreateDirectory(Application.persistentDataPath);
		// The microphone is the WAV file given, else a two-second tone written here.
		Microphone.inputFile = args.Length > 0 ? args[0] : Tone(Path.Combine(Application.persistentDataPath, "mic.wav"));

		// The recorder: MicrophoneRecord and SavWav on one object, its labels, and the REC button.
		var recorder = new GameObject("Recorder");
		var saveOn = new GameObject("SaveOn");
		saveOn.transform.SetParent(recorder.transform);
		new GameObject("Status").AddComponent<UILabel>().transform.SetParent(saveOn.transform);
		new GameObject("Path").AddComponent<UILabel>().transform.SetParent(saveOn.transform);
		var microphone = recorder.AddComponent<MicrophoneRecord>();
		recorder.AddComponent<SavWav>().SaveOn = saveOn.AddComponent<UIWidget>();
		var rec = new GameObject("REC");
		rec.AddComponent<RecButton>().microphoneRecord = microphone;
		Frames(1);
		Click(rec);
		Frames(90);
		Click(rec);
		Frames(10);
		Console.WriteLine("Recorded 1.5 s: " + saveOn.transform.GetChild(0).GetComponent<UILabel>().text + " (" + Application.persistentDataPath + ")");

		// The preset browser: a scroll view, its grid and the row prefab.
		var view = new GameObject("View");
		view.AddComponent<UIPanel>().width = 300;
		view.AddComponent<UIScrollView>();
		var grid = new GameObject("Grid");
		grid.transform.SetParent(view.transform);
		grid.AddComponent<UIGrid>();
		var row = Engine.Prefab(new GameObject("Row"));
		row.AddComponent<UISprite>();
		row.AddComponent<Name_press_preset>();
		new GameObject("Label").AddComponent<UILabel>().transform.SetParent(row.transform);
		var browser = new GameObject("Browser").AddComponent<ScrollchildPreset>();
		browser.Pare_nt = grid;
		browser.prefab = row;
		Frames(2);
		foreach (var pick in new[] { "Winds", "Trumpet" }) {
			Console.WriteLine("Rows: " + string.Join(", ", Labels(grid)));
			foreach (Transform t in grid.transform)
				if (t.GetComponentInChildren<UILabel>().text == pick) UICamera.Notify(t.gameObject, "OnPress", false);
			Frames(2);
		}
		Console.WriteLine("Preset: " + Key.style);

		new GameObject("Exit").AddComponent<Exit>();
		Input.SetKey(KeyCode.Escape, true);
		Frames(1);
		Console.WriteLine("Escape pressed, quit: " + Engine.quitRequested);
	}

	static void Frames (int n) { for (int i = 0; i < n; i++) Engine.Step(1f / 60f); }

	static void Click (GameObject go)
	{
		UICamera.Notify(go, "OnPress", true);
		UICamera.Notify(go, "OnPress", false);
		UICamera.Notify(go, "OnClick", null);
	}

	static string[] Labels (GameObject grid)
	{
		var labels = new string[grid.transform.childCount];
		for (int i = 0; i < labels.Length; i++) labels[i] = grid.transform.GetChild(i).GetComponentInChildren<UILabel>().text;
		return labels;
	}

	// A 16-bit PCM mono WAV of a 440 Hz tone.
	static string Tone (string path)
	{
		using (var w = new BinaryWriter(File.Create(path))) {
			int n = 2 * 44100;
			w.Write("RIFF".ToCharArray()); w.Write(36 + n * 2); w.Write("WAVEfmt ".ToCharArray());
			w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(44100); w.Write(88200); w.Write((short)2); w.Write((short)16);
			w.Write("data".ToCharArray()); w.Write(n * 2);
			for (int i = 0; i < n; i++) w.Write((short)(8000 * Math.Sin(2 * Math.PI * 440 * i / 44100)));
		}
		return path;
	}
}
