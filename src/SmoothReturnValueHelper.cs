/*
 * Stores whether its object is held down, from press events.
 */
using UnityEngine;

public class SmoothReturnValueHelper : MonoBehaviour {
	public bool isPressed;

	void OnPress(bool down) {
		this.isPressed = down;
	}
}
