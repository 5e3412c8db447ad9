using UnityEngine;

/// <summary>
/// Sits on the main camera; PlayerRec calls Zero at the end of a track.
/// </summary>
public class Main : MonoBehaviour {
	public void Zero () {
		PlayerPrefs.SetInt ("play", 0);
	}
}
