using UnityEngine;

/// <summary>
/// Holds the text-input state: while Enabled, keyboard shortcuts are muted until x presses
/// reach max_of_press.
/// </summary>
public class InputField : MonoBehaviour {
	public static bool Enabled;
	public static int x;
	public static int max_of_press = 1;
}
