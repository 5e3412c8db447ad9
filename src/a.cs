using UnityEngine;

/// <summary>
/// Records the screen size once at start and never updates it.
/// </summary>
public class a : MonoBehaviour {
	public float lastScreenWidth;
	public float lastScreenHeight;
	// Use this for initialization
	void Start () {
		lastScreenWidth = Screen.width;
		lastScreenHeight = Screen.height;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
