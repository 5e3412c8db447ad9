using System;
using System.IO;
using System.Collections;
using UnityEngine;
public class SaveWav : MonoBehaviour {
	//save bar values
	public static float progress = 0;
	//Save button
	public GameObject SBtn;
	//Saved text
	public GameObject SaveTxt;
	//Save path text
	public GameObject savepath;
	//audio header
	const int headerSize = 44;
	//fill in emty audio
	const int bufferSize = 2048;
	//rate
	private int pintOutputRate;
	private int channels;
	//writer for file
	private FileStream fileStream = null;

	private string pathOut;
	private string fullPath;
	private string fileName;
	private string folder = string.Empty;

	void Start ()
	{
		string destination =  System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyMusic), Application.productName);
		//check if destination is exists
		if(!Directory.Exists(destination))
			Directory.CreateDirectory(destination);
	}

	//converts a record and writes it to a file
	public void Save (AudioClip clip)
	{
		// A save still being written holds the stream; this press is left to it.
		if (fileStream != null) return;
		SBtn.GetComponent<UISprite>().spriteName = "player_save_pressed@3x";
		SBtn.GetComponent<BoxCollider>().enabled = false;
		
		string savePath = string.Empty;
		try {
			//add to path filename
			if (!savePath.ToLower().EndsWith (".wav")) {
				//Add file name
				savePath += System.DateTime.Now.ToString ("rec_MM-dd-yy_HH-mm-ss") + ".wav";
				pathOut = savePath;
			}
			//combine path
			fullPath = CombinePath (savePath);
			if (fullPath != "null") {
				StartCoroutine (SaveAudioFileRoutine(clip, fullPath));
			}
			// This runs as soon as the coroutine starts; the file is still being written over
			// later frames.
			SBtn.GetComponent<UISprite> ().spriteName = "player_save@3x";
			SBtn.GetComponent<BoxCollider> ().enabled = true;
		}
		catch(Exception e){
			Debug.LogException(e);
		}
		
	}

	private string CombinePath (string path)
	{
		//combine parth with full file name
		Debug.Log (path);
		fileName = path;
		//We need get path for custom android devices
		//extSdCard/
		if (Directory.Exists ("/storage/extSdCard/")) {
			folder = "/storage/extSdCard/";
			folder += "music/";
		}
		//storage/sdcard0/
		if (Directory.Exists ("/storage/sdcard0/")) {
			folder = "/storage/sdcard0/";
			folder += "music/";
		}
		//storage/sdcard1/
		if (Directory.Exists ("/storage/sdcard1/")) {
			folder = "/storage/sdcard1/";
			folder += "music/";
		}
		//sdcard/
		if (Directory.Exists ("/sdcard/")) {
			folder = "/sdcard/";
			folder += "music/";
		}

		//default path
		if (folder == string.Empty) {
			folder = Application.persistentDataPath;
			Directory.CreateDirectory(folder + "/music/");
			folder += "/music/";
			if (!Directory.Exists (folder)) {
				Directory.CreateDirectory (folder);
			}
		}
		path = Path.Combine (folder, fileName);
		// Cleared so the next call probes the storage roots again instead of reusing this path.
		folder = string.Empty;
		// Ensures the music folder exists for the card roots, which are not created above.
		string parentFolder = System.IO.Directory.GetParent(path).FullName;
		if(!Directory.Exists(parentFolder))
			Directory.CreateDirectory(parentFolder);
		return path;
	}

	private string GetAndroidMemoryCardPath ()
	{
		if (Directory.Exists ("/storage/extSdCard/")) {
			return "/storage/extSdCard/";
		}
		else if (Directory.Exists ("/storage/sdcard0/")) {
			return "/storage/sdcard0/";
		} else if (Directory.Exists ("/sdcard/"))
		{
			return "/sdcard/";
		}
		else {
			// No card root: empty. CombinePath probes the same roots in another order, the last
			// match winning.
			return string.Empty;
		}
	}
	
	private IEnumerator SaveAudioFileRoutine(AudioClip clip, string path)
	{
		//header
		//16 bit samples
		//32 bit length
		pintOutputRate = clip.frequency;
		channels = clip.channels;
		// A 44-byte header with length 0 is written first so samples start at offset 44; it is
		// rewritten once the size is known.
		try {
			//create a stream
			fileStream = new FileStream (path, FileMode.Create);
			//create a audiofile
			WriteHeader(0);
		}
		catch(Exception e) {
			Debug.LogException(e);
			if (fileStream != null) fileStream.Close();
			fileStream = null;
			savepath.GetComponent<UILabel>().text = "Save failed";
			yield break;
		}
		int position = 0;
		// total counts interleaved values over all channels; GetData takes its offset in frames,
		// hence position / channels.
		int total = clip.samples * clip.channels;
		try {
		while (position < total)
		{
			float[] buffer;
			// The last chunk is shortened so GetData does not read past the clip end.
			if(position > total - bufferSize) {
				buffer = new float[total - position];
			} else {
				buffer = new float[bufferSize];
			}
			//get data from clip
			clip.GetData(buffer, position / clip.channels);
			//convert to byte and write to file
			ConvertAndWrite(buffer);
			//add position
			position += bufferSize;
			//Update save bar
			if (((int)(1000f * ((float)(position) / total)) % 20 == 0))
			{
				// Example: position 2048, total 204800 gives 100 × (40960 + 2048) / 204800 = 21%,
				// clamped to 0–100.
				progress = Mathf.Clamp(100f * (40960 + position) / total, 0.0f, 100.0f);
				savepath.GetComponent<UILabel>().text = "Progress: " + Mathf.Floor(progress) + "%";
				// The routine yields only when the per-mille value is a multiple of 20; other
				// chunks are written in the same frame.
				yield return null;
			}
		}
		long length = fileStream.Length;
		fileStream.Position = 0;
		// The header is rewritten with the full file length, e.g. 1000 data bytes give length
		// 1044, RIFF size 1036 and data size 1000.
		WriteHeader (length);
		}
		finally {
			// Closed even when a write throws, and cleared so the next save may start.
			fileStream.Close();
			fileStream = null;
		}
		SaveComplete(path);
	}
	
	//close button
	public void SaveComplete(string path)
	{
		// SBtn must carry a SaveBtn component.
		SBtn.GetComponent<SaveBtn> ().Close();
	}
	//a save stopped part-way still holds its file
	void OnDestroy ()
	{
		if (fileStream != null) fileStream.Close();
	}
	//write data
	private void ConvertAndWrite(float[] dataSource) {
		//data
		Int16[] intData = new Int16[dataSource.Length * 2];
		Byte[] bytesData = new Byte[dataSource.Length * 2];
		//convert to 16 bit
		int rescaleFactor = 32767;
		for(int i = 0; i < dataSource.Length; i++)
		{
			// Scales floats in -1..1 to signed 16-bit PCM.
			intData[i] = (short)(dataSource[i] * rescaleFactor);
			Byte[] byteArr = BitConverter.GetBytes(intData[i]);
			byteArr.CopyTo(bytesData, i * 2);
		}
		fileStream.Write(bytesData, 0, bytesData.Length);
	}
	
	private void WriteHeader(Int64 length = 0) {
		//Header
		fileStream.Seek(0, SeekOrigin.Begin);
		//wav header
		byte[] riff = System.Text.Encoding.UTF8.GetBytes("RIFF");
		fileStream.Write(riff, 0, 4);
		
		// RIFF size excludes the "RIFF" tag and this size field itself, 8 bytes.
		byte[] chunkSize = BitConverter.GetBytes(length - 8);
		fileStream.Write(chunkSize, 0, 4);
		
		byte[] wave = System.Text.Encoding.UTF8.GetBytes("WAVE");
		fileStream.Write(wave, 0, 4);
		
		byte[] fmt = System.Text.Encoding.UTF8.GetBytes("fmt ");
		fileStream.Write(fmt, 0, 4);
		
		// 16 is the fmt chunk size for PCM, and audio format 1 is PCM.
		byte[] subChunk1 = BitConverter.GetBytes(16);
		fileStream.Write(subChunk1, 0, 4);
		
		UInt16 one = 1;
		
		byte[] audioFormat = BitConverter.GetBytes(one);
		fileStream.Write(audioFormat, 0, 2);
		
		// The header declares the clip's channels and 16 bits.
		byte[] numChannels = BitConverter.GetBytes((UInt16)channels);
		fileStream.Write(numChannels, 0, 2);
		
		byte[] sampleRate = BitConverter.GetBytes(pintOutputRate);
		fileStream.Write(sampleRate, 0, 4);
		
		// byteRate = rate × channels × 2 bytes, e.g. 44100 × 2 × 2 = 176400 for stereo.
		byte[] byteRate = BitConverter.GetBytes(pintOutputRate * channels * 2);
		fileStream.Write(byteRate, 0, 4);
		
		UInt16 blockAlign = (UInt16)(channels * 2);
		byte[] blockAlignBytes = BitConverter.GetBytes(blockAlign);
		fileStream.Write(blockAlignBytes, 0, 2);
		
		UInt16 bitsPerSample = 16;
		byte[] bitsPerSampleBytes = BitConverter.GetBytes(bitsPerSample);
		fileStream.Write(bitsPerSampleBytes, 0, 2);
		
		byte[] datastring = System.Text.Encoding.UTF8.GetBytes("data");
		fileStream.Write(datastring, 0, 4);
		
		// Data size is the file length minus the 44-byte header.
		byte[] subChunk2 = BitConverter.GetBytes(length - headerSize);
		fileStream.Write(subChunk2, 0, 4);
	}
	
	public float GetEstimatedWavSizeMB(AudioClip clip)
	{
		// 2 bytes per value with no header, e.g. 44100 × 2 × 2 / 1048576 ≈ 0.17 MB.
		return (clip.samples * clip.channels * 2) / 1024f / 1024f;
	}
}
