using UnityEngine;

/// <summary>
/// A knob's value, 0..1 like a slider's.
/// </summary>
public class Knob : MonoBehaviour {
	private float mValue;

	public float value {
		get { return mValue; }
		set { mValue = Mathf.Clamp01 (value); }
	}
}
