using UnityEngine;

/// <summary>
/// A row of the preset browser. A release without drag opens a category title (stroka) or picks
/// any other label (stolbecP). Rows destroy themselves when the list is to be rebuilt.
/// </summary>
public class Name_press_preset : MonoBehaviour {

	private bool drag;
	public static bool clic;
	public bool isclone;
	public bool special_mark;
	public static int one;
	private static string[] categories = { "Winds", "Electro", "Keyboards", "String", "Drums", "Voices", "Loop" };

	void OnPress (bool isDown)
	{
		if (!isDown)
		{
			if (!drag)
			{
				string text = GetComponentInChildren<UILabel>().text;
				int index = System.Array.IndexOf(categories, text);
				if (!special_mark && index != -1) {
					ScrollchildPreset.stroka = index;
				}
				else if (ScrollchildPreset.stroka == -1) {
					ScrollchildPreset.stolbecP = text;
				}
			}
			else
				drag = false;
		}
	}

	void OnDrag (Vector2 delta)
	{
		// Movement above 0.5 counts as a drag, so that release is not taken as a selection.
		drag = delta.magnitude > 0.5;
	}

	void Update()
	{
		if (ScrollchildPreset.stroka != -1 || ScrollchildPreset.stolbecP == "..")
		{
			Destroy(gameObject);
		}
	}
}
