using UnityEngine;

/// <summary>
/// Holds the mix list's selection state: the chosen row (-1 = none) and column label.
/// </summary>
public class MIX : MonoBehaviour {
	public static int stroka = -1;
	public static string stolbec;
	public static bool clic;
	public static bool clap;
}
