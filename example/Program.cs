// The example host: does the engine's part for the recording screen and takes typed commands.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

class Program
{
	static void Main (string[] args)
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "music-app-example");
		Directory.CreateDirectory(Application.persistentDataPath);
		// The microphone is the WAV file given; with none there is no device.
		if (args.Length > 0) Microphone.inputFile = args[0];

		// The recording screen: the main camera with Main (and Exit on Escape), the REC object with
		// RecButton, MicrophoneRecord, SavWav and its AudioSource, and SavWav's widget with its two labels.
		var camera = new GameObject("Main Camera");
		camera.AddComponent<Camera>();
		camera.AddComponent<Main>();
		camera.AddComponent<Exit>();
		var saveOn = new GameObject("SaveOn");
		new GameObject("Status").AddComponent<UILabel>().transform.SetParent(saveOn.transform);
		new GameObject("Path").AddComponent<UILabel>().transform.SetParent(saveOn.transform);
		var rec = new GameObject("REC");
		rec.AddComponent<AudioSource>();
		rec.AddComponent<SavWav>().SaveOn = saveOn.AddComponent<UIWidget>();
		rec.AddComponent<RecButton>().microphoneRecord = rec.AddComponent<MicrophoneRecord>();
		Frames(1);

		Console.WriteLine("Commands: click NAME, press NAME, release NAME, key KEYCODE, wait SECONDS, quit");
		string line;
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null) {
			var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			if (words[0] == "quit") break;
			string arg = words.Length > 1 ? words[1] : "";
			switch (words[0]) {
			case "click":
			case "press":
			case "release":
				var go = GameObject.Find(arg);
				if (!go) { Console.WriteLine("No object " + arg); break; }
				if (words[0] != "release") UICamera.Notify(go, "OnPress", true);
				if (words[0] != "press") UICamera.Notify(go, "OnPress", false);
				if (words[0] == "click") UICamera.Notify(go, "OnClick", null);
				break;
			case "key":
				KeyCode key;
				if (!Enum.TryParse(arg, true, out key)) { Console.WriteLine("No key " + arg); break; }
				Input.SetKey(key, true);
				Frames(1);
				Input.SetKey(key, false);
				break;
			case "wait":
				float seconds;
				if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) { Console.WriteLine("No time " + arg); break; }
				Frames((int)Math.Round(seconds * 64));
				break;
			default:
				Console.WriteLine("Unknown command " + words[0]);
				break;
			}
		}
		Console.WriteLine(saveOn.transform.GetChild(0).GetComponent<UILabel>().text);
	}

	// 64 frames a second: the frame time is exact in a float, so timed spans add up exactly.
	static void Frames (int n) { for (int i = 0; i < n; i++) Engine.Step(1f / 64f); }
}
