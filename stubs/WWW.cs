// Stand-in for the Unity engine's WWW and WWWForm: fetches through WebRequest.Create, so a registered prefix or file:// is honoured.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using NLayer;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly string boundary = "----form" + Guid.NewGuid().ToString("N");
		readonly MemoryStream body = new MemoryStream();

		public void AddField (string fieldName, string value) { Part(fieldName, null, Encoding.UTF8.GetBytes(value)); }
		public void AddBinaryData (string fieldName, byte[] contents) { Part(fieldName, "file.dat", contents); }

		void Part (string fieldName, string fileName, byte[] contents)
		{
			var head = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + fieldName + "\"" +
				(fileName == null ? "" : "; filename=\"" + fileName + "\"\r\nContent-Type: application/octet-stream") + "\r\n\r\n";
			Write(head);
			body.Write(contents, 0, contents.Length);
			Write("\r\n");
		}

		void Write (string s) { var b = Encoding.UTF8.GetBytes(s); body.Write(b, 0, b.Length); }

		public string contentType { get { return "multipart/form-data; boundary=" + boundary; } }
		public byte[] data { get { var copy = new MemoryStream(); body.WriteTo(copy); var end = Encoding.UTF8.GetBytes("--" + boundary + "--\r\n"); copy.Write(end, 0, end.Length); return copy.ToArray(); } }
	}

	// The request is made when the WWW is created, so it is done by the first yield.
	public sealed class WWW
	{
		public string url { get; private set; }
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }

		public WWW (string url) : this(url, null) { }

		public WWW (string url, WWWForm form)
		{
			this.url = url;
			try {
				var request = WebRequest.Create(url);
				request.Timeout = 10000;
				if (form != null) {
					request.Method = "POST";
					request.ContentType = form.contentType;
					var data = form.data;
					using (var s = request.GetRequestStream()) s.Write(data, 0, data.Length);
				}
				using (var response = request.GetResponse())
				using (var stream = response.GetResponseStream()) {
					var m = new MemoryStream();
					stream.CopyTo(m);
					bytes = m.ToArray();
				}
			}
			catch (Exception e) {
				error = e.Message;
				bytes = new byte[0];
			}
		}

		// Decodes the downloaded WAV, or MP3 for AudioType.MPEG.
		public AudioClip GetAudioClip (bool threeD, bool stream, AudioType audioType)
		{
			string name = Path.GetFileNameWithoutExtension(new Uri(url).AbsolutePath);
			// Every type but MPEG goes to the WAV reader, while Unity also decodes Ogg Vorbis and
			// other types.
			if (audioType != AudioType.MPEG) return AudioClip.FromWav(bytes, name);
			var mp3 = new MpegFile(new MemoryStream(bytes));
			var values = new List<float>();
			var buffer = new float[4096];
			int n;
			while ((n = mp3.ReadSamples(buffer, 0, buffer.Length)) > 0)
				for (int i = 0; i < n; i++) values.Add(buffer[i]);
			var clip = AudioClip.Create(name, values.Count / mp3.Channels, mp3.Channels, mp3.SampleRate, threeD, stream);
			clip.SetData(values.ToArray(), 0);
			return clip;
		}
	}
}
