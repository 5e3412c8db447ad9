using UnityEngine;
// This script must be attached to a UI slider
[RequireComponent(typeof(UISlider))]
public class SmoothReturnValue : MonoBehaviour {
	public float smooth = 0.9f;
	public float defaultValue;
	
	UISlider ui_slider;
	bool isPressed;
	SmoothReturnValueHelper helper; // Helper to determine if the thumb has been pressed
	
	// Use this for initialization
	void Start () {
		ui_slider = GetComponent<UISlider>();
		// The thumb receives its own presses, so a helper on it reports them.
		helper = NGUITools.AddMissingComponent<SmoothReturnValueHelper>(ui_slider.thumb.gameObject);
	}
	
	void OnPress(bool down) {
		isPressed = down;
		Debug.Log ("clickkkkkkkkk1233");

	}
	
	/// <summary>
	/// Eases toward defaultValue each frame while released. With smooth 0.9, 10% of the gap closes
	/// per frame, and after 22 frames about 10% is left.
	/// </summary>
	void Update() {
		bool pressed = (isPressed || helper.isPressed);
		if(!pressed) {
			ui_slider.value = (smooth * ui_slider.value) + ((1f - smooth) * defaultValue);
		}
	}
}
