using UnityEngine;

/// <summary>
/// Holds the chosen preset path, "Category/Item/".
/// </summary>
public class Key : MonoBehaviour {
	public static string style;
}
