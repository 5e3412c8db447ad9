// Stand-in for the Unity engine's audio: clips, sources on the frame clock, the output rate, and a microphone read from a WAV file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum AudioType { UNKNOWN, WAV, MPEG, OGGVORBIS }

	public sealed class AudioClip : Object
	{
		float[] data;
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return (float)samples / frequency; } }

		public static AudioClip Create (string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
		}

		// Interleaved values; the offset counts frames. Past the end the buffer gets zeros.
		public bool GetData (float[] buffer, int offsetSamples)
		{
			int start = offsetSamples * channels;
			for (int i = 0; i < buffer.Length; i++) buffer[i] = start + i < data.Length ? data[start + i] : 0f;
			return true;
		}

		public bool SetData (float[] buffer, int offsetSamples)
		{
			int start = offsetSamples * channels;
			Array.Copy(buffer, 0, data, start, Math.Min(buffer.Length, data.Length - start));
			return true;
		}

		// Reads a 16-bit PCM WAV file.
		internal static AudioClip FromWav (byte[] bytes, string name)
		{
			int pos = 12, channels = 1, rate = 44100;
			while (pos + 8 <= bytes.Length) {
				string id = System.Text.Encoding.ASCII.GetString(bytes, pos, 4);
				int size = BitConverter.ToInt32(bytes, pos + 4);
				if (id == "fmt ") {
					channels = BitConverter.ToInt16(bytes, pos + 10);
					rate = BitConverter.ToInt32(bytes, pos + 12);
				} else if (id == "data") {
					size = Math.Min(size, bytes.Length - pos - 8);
					var values = new float[size / 2];
					for (int i = 0; i < values.Length; i++) values[i] = BitConverter.ToInt16(bytes, pos + 8 + 2 * i) / 32768f;
					var clip = Create(name, values.Length / channels, channels, rate, false, false);
					clip.SetData(values, 0);
					return clip;
				}
				pos += 8 + size + (size & 1);
			}
			throw new InvalidDataException("not a PCM WAV file");
		}
	}

	public sealed class AudioSource : Behaviour
	{
		AudioClip mClip;
		float mTime;
		public float volume = 1f;
		public bool mute;
		public bool isPlaying { get; private set; }

		public AudioClip clip { get { return mClip; } set { mClip = value; mTime = 0; isPlaying = false; } }
		public float time { get { return mTime; } set { mTime = mClip ? Mathf.Clamp(value, 0f, mClip.length) : 0f; } }

		// Plays from the current time (from the start once it has reached the end).
		public void Play ()
		{
			if (!mClip) return;
			if (mTime >= mClip.length) mTime = 0;
			isPlaying = true;
		}
		public void Pause () { isPlaying = false; }
		public void Stop () { isPlaying = false; mTime = 0; }

		// The sources that play: playing, on an active object.
		internal static IEnumerable<AudioSource> Playing ()
		{
			return Engine.Components().OfType<AudioSource>().Where(s => s.isPlaying && s.gameObject.activeInHierarchy);
		}

		// The playback clock: time runs with the frames and the source stops at the clip's end.
		internal static void Advance (float deltaTime)
		{
			foreach (var s in Playing()) {
				s.mTime += deltaTime;
				if (s.mTime >= s.mClip.length) s.Stop();
			}
		}
	}

	// What is heard: the mix of the playing, unmuted sources' samples just before their time, times their volume.
	public static class AudioListener
	{
		public static void GetOutputData (float[] samples, int channel)
		{
			Array.Clear(samples, 0, samples.Length);
			foreach (var s in AudioSource.Playing().Where(s => !s.mute)) {
				int n = samples.Length, first = (int)(s.time * s.clip.frequency) - n, ch = s.clip.channels;
				var data = new float[n * ch];
				s.clip.GetData(data, Math.Max(0, first));
				for (int i = Math.Max(0, -first); i < n; i++) samples[i] += data[(i + Math.Min(0, first)) * ch + Math.Min(channel, ch - 1)] * s.volume;
			}
		}
	}

	public static class AudioSettings
	{
		public static int outputSampleRate = 48000;
	}

	// The device: a 16-bit PCM WAV file that the host names; with none there is no microphone.
	public static class Microphone
	{
		public static string inputFile;

		public static string[] devices { get { return string.IsNullOrEmpty(inputFile) ? new string[0] : new[] { Path.GetFileName(inputFile) }; } }

		// A mono clip of lengthSec × frequency samples holding the file's samples.
		public static AudioClip Start (string deviceName, bool loop, int lengthSec, int frequency)
		{
			if (devices.Length == 0) { Debug.LogError("Microphone: no device"); return null; }
			var wav = AudioClip.FromWav(File.ReadAllBytes(inputFile), deviceName);
			var all = new float[wav.samples * wav.channels];
			wav.GetData(all, 0);
			var mono = new float[lengthSec * frequency];
			for (int i = 0; i < Math.Min(mono.Length, wav.samples); i++) {
				for (int c = 0; c < wav.channels; c++) mono[i] += all[i * wav.channels + c];
				mono[i] /= wav.channels;
			}
			var clip = AudioClip.Create("Microphone", mono.Length, 1, frequency, false, false);
			clip.SetData(mono, 0);
			return clip;
		}

		public static void End (string deviceName) { }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object { }
}
