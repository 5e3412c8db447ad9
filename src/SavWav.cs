/*
 * Exports an AudioClip to a 16-bit PCM WAV file in the app's persistent data folder. Save builds
 * the path and starts a coroutine. The coroutine writes a placeholder header, streams the clip in
 * chunks and rewrites the header once the file length is known. Progress and completion are shown
 * on two child labels of SaveOn.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using System.Text;


public class SavWav : MonoBehaviour {
	
	
	UILabel StatusLabel;
	UILabel PathLabel;
	
	public UIWidget SaveOn;
	


	/// <summary>
	/// Matches the bytes WriteHeader emits: three 4-byte RIFF fields, 24 fmt bytes and 8 data-chunk
	/// bytes.
	/// </summary>
	const int headerSize = 44;

	const int bufferSize = 1024*2;
	int pintOutputRate;
	int channels;
	FileStream fileStream;
	

	void Start () {	
		
		// SaveOn's first child must hold the status label and its second the path label.
		StatusLabel =  SaveOn.transform.GetChild(0).GetComponent<UILabel>();
		PathLabel =  SaveOn.transform.GetChild(1).GetComponent<UILabel>();
			
	
	}
	
	public void Save(AudioClip clip, string path) {


		PathLabel.text= Path.GetFileNameWithoutExtension( path)+"\nProgress: "+0+"%";
	

		try 
        {
		// A name without ".wav" gets "rec_" plus a month-day-year_hour-minute-second stamp and the
		// extension appended.
		if (!path.ToLower().EndsWith(".wav")){
			path = path +  System.DateTime.Now.ToString("rec_MM-dd-yy_HH-mm-ss")+".wav";}
               
        path = Path.Combine (Application.persistentDataPath,  path);
		Debug.Log (path);

    	StartCoroutine(SaveAudioFileRoutine(clip, path));
         
		   }
        catch 
        {
			
        }


	}

	IEnumerator  SaveAudioFileRoutine(AudioClip clip, string path) {			

		// Kept in fields because WriteHeader reads them for both header writes.
		pintOutputRate = clip.frequency;
		channels = clip.channels;

 

			
			try {
				this.fileStream = new FileStream(path, FileMode.Create);	
				// The zero-length header reserves the first 44 bytes so that sample data starts
				// after them.
				WriteHeader(0);
			} catch (System.IO.IOException e) {
				Debug.LogException(e);
				yield break;
			}	
			
			 
			int position = 0;
			// Counts interleaved values, so 44100 stereo samples give 88200.
			int total = clip.samples * clip.channels;
			try {
			while (position < total) {	
				
				float[] buffer;
				
				// The final chunk holds only what remains; with total 5000 the reads are 2048,
				// 2048 and 904.
				if (position > total-bufferSize) {
					buffer = new float[total - position];
				} else {
					buffer = new float[bufferSize];
				}
				
				// GetData takes its offset in sample frames, hence position divided by channels.
				clip.GetData(buffer, position/clip.channels);
				
				ConvertAndWrite(buffer);
				position += bufferSize;
				// The label updates and the coroutine yields a frame only on these steps; with
				// total 204800 and position 4096, 1000·4096/204800 is 20, which passes.
				if((int)(1000f*position/ total) % 20==0){
					PathLabel.text= Path.GetFileNameWithoutExtension( path)+"\nProgress: "+Mathf.Clamp( 100f*(40960+position)/ total, 0f, 100f).ToString("0")+"%";
					yield return null;}
				
			}
			long streamLength = this.fileStream.Length;
			this.fileStream.Position = 0;
			
			// The second header carries the real sizes now that the stream length is known;
			// WriteHeader seeks back to the start itself.
			WriteHeader(streamLength);
			} finally {
				// Closed even when a write throws.
				if (this.fileStream != null) this.fileStream.Close();
			}

		SaveComplete (path);
		yield return null;
	
	}

	public void SaveComplete(string path){


		Debug.Log ("Export to wav completed!");
		StatusLabel.text = ("Done! Saved to App Folder");

	}

	// A save stopped part-way still holds its file.
	void OnDestroy () {
		if (this.fileStream != null) this.fileStream.Close();
	}
	
	/// <summary>
	/// Each float is scaled by 32767 and stored as two bytes, so 0.5 becomes 16383.
	/// </summary>
	void ConvertAndWrite(float[] dataSource) {
		Int16[] intData = new Int16[dataSource.Length*2];
		//converting in 2 steps : float[] to Int16[], //then		
		//Int16[] to Byte[]
		Byte[] bytesData = new Byte[dataSource.Length * 2];
		int rescaleFactor = 32767;
		for(int i = 0; i<dataSource.Length; i++) {
			intData[i] = (short) (dataSource[i] * rescaleFactor);
			Byte[] byteArr = BitConverter.GetBytes(intData[i]);
			byteArr.CopyTo(bytesData, i * 2);
		
			
		}
		this.fileStream.Write(bytesData, 0, bytesData.Length);
	}
	
	void WriteHeader(long length = 0) {
		this.fileStream.Seek(0, SeekOrigin.Begin);
		

		// RIFF header
		Byte[] riff = System.Text.Encoding.UTF8.GetBytes("RIFF");
		this.fileStream.Write(riff, 0, 4);
		
		// RIFF size is file length minus 8; for an 88244-byte file this gives 88236, and the data
		// size written below is 88200.
		Byte[] chunkSize = BitConverter.GetBytes(length - 8);
		this.fileStream.Write(chunkSize, 0, 4);
		Byte[] wave = System.Text.Encoding.UTF8.GetBytes("WAVE");
		this.fileStream.Write(wave, 0, 4);
		
		

		Byte[] fmt = System.Text.Encoding.UTF8.GetBytes("fmt ");
		this.fileStream.Write(fmt, 0, 4);
		
		Byte[] subChunk1 = BitConverter.GetBytes(16);
		this.fileStream.Write(subChunk1, 0, 4);
		// The header declares PCM (format 1), the clip's channels and 16 bits per sample.
		UInt16 one = 1;
		
		Byte[] audioFormat = BitConverter.GetBytes(one);
		this.fileStream.Write(audioFormat, 0, 2);
		
		Byte[] numChannels = BitConverter.GetBytes((UInt16)channels);
		this.fileStream.Write(numChannels, 0, 2);
		
		Byte[] sampleRate = BitConverter.GetBytes(pintOutputRate);
		this.fileStream.Write(sampleRate, 0, 4);
		
		// Byte rate is rate × channels × 2 bytes, so 44100 Hz mono gives 88200.
		Byte[] byteRate = BitConverter.GetBytes(pintOutputRate * channels * 2);
		
		this.fileStream.Write(byteRate, 0, 4);
		
		// Bytes per sample frame, so stereo gives 4.
		UInt16 blockAlign = (ushort) (channels * 2);
		Byte[] blockAlignBytes = BitConverter.GetBytes(blockAlign);
		this.fileStream.Write(blockAlignBytes, 0, 2);
		
		UInt16 bitsPerSample = 16;
		
		Byte[] bitsPerSampleBytes = BitConverter.GetBytes(bitsPerSample);
		this.fileStream.Write(bitsPerSampleBytes, 0, 2);
		
		Byte[] datastring = System.Text.Encoding.UTF8.GetBytes("data");
		this.fileStream.Write(datastring, 0, 4);
		
		Byte[] subChunk2 = BitConverter.GetBytes(length - headerSize);
		this.fileStream.Write(subChunk2, 0, 4);
	}
	
	public float GetEstimatedWavSizeMB(AudioClip clip) {
		// Counts data bytes only, without the 44-byte header: 2646000 stereo samples give 10584000
		// bytes, about 10.09 MB.
		return clip.samples * clip.channels * 2 / 1024f / 1024f ;
	}
}
