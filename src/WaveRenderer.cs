using UnityEngine;

/// <summary>
/// Draws the last samples of what plays, on one channel (0 left, 1 right), as the points of the
/// LineRenderer beside it: x spread evenly from 0 to 1, y the sample.
/// </summary>
public class WaveRenderer : MonoBehaviour {
	public int channel;
	float[] samples = new float[256];
	LineRenderer line;

	void Start () {
		line = GetComponent<LineRenderer> ();
		line.positionCount = samples.Length;
	}

	void Update () {
		AudioListener.GetOutputData (samples, channel);
		for (int i = 0; i < samples.Length; i++) {
			line.SetPosition (i, new Vector3 (i / (float)(samples.Length - 1), samples [i], 0));
		}
	}
}
