using UnityEngine;

/// <summary>
/// The REC button: a click starts recording on its MicrophoneRecord, the next click stops it.
/// </summary>
public class RecButton : MonoBehaviour {
	public MicrophoneRecord microphoneRecord;
	public bool recbool;
	private bool micIn;

	void Start () {
		micIn = microphoneRecord.Init ();
	}

	void OnClick () {
		pressactive ();
	}

	public void pressactive () {
		if (!micIn) {
			return;
		}
		if (!recbool) {
			microphoneRecord.StartRecording ();
		} else {
			microphoneRecord.StopRecording ();
		}
		recbool = !recbool;
	}
}
