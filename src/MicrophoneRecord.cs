using UnityEngine;

public class MicrophoneRecord : MonoBehaviour {
	private AudioClip clip = null;
	public bool recording = false;
	private bool micIn = false;
	private string deviceName;
	//max recording time (in seconds)
	public int MAX_REC_TIME = 120;
	private float recordingTime = 0; //elapsed recording time (in seconds)

	//init microphone record
	//returns true if device have mic
	public bool Init() {
		micIn = false;
		recording = false;
		if(Microphone.devices.Length > 0) {
			micIn = true;
			// Always records from the first listed device.
			deviceName = Microphone.devices[0];
			Debug.Log(deviceName);
		}
		else {
			micIn = false;
			Debug.Log("Microphone not Connected");
		}
		return micIn;
	}

	void Start () {
		recording = false;
	}
	
	void Update () {
		if(recording) {
			// Elapsed time is counted per frame; TrimClip uses it to size the kept audio.
			recordingTime += Time.deltaTime;
		}
		
	}

	//cut record
	void TrimClip() {
		/// Create a new shorter audio clip and name it appropriately
		/// (the device stops at the clip's end, so no more than the clip is kept)
		int length = (int)((clip.samples / clip.length) * Mathf.Min(recordingTime, clip.length));
		
		/// Create a temporary buffer for the samples//////////
		float[] data = new float[length];
		
		/// Get the data from the original clip////////////
		clip.GetData(data, 0);
		
		/// Create the new shorter clip////////////////
		this.clip = AudioClip.Create("RecordedSound", data.Length, 1, 44100, false, false);
		
		/// Put the data in the new clip//////////
		clip.SetData(data, 0);
		
		SaveClip ();
	}


	//write clip to file
	void SaveClip() {
		GetComponent<SavWav>().Save(clip, string.Empty);
	}

	//start microphone record
	public void StartRecording() {
	
		recording = true;
		// The clip does not loop and is sized for MAX_REC_TIME seconds at 44100 Hz, e.g. 120 ×
		// 44100 = 5292000 samples.
		clip = Microphone.Start(deviceName, false, MAX_REC_TIME, 44100);
		recordingTime = 0;
		
	}

	//stop recording microphone
	public void StopRecording() {
		if(recording) {
			recording = false;
			
			Microphone.End(deviceName);
		
			// The trim keeps samples per second × elapsed seconds, e.g. 44100 × 3.5 = 154350
			// samples.
			TrimClip();
		}
	}
	
	
}
