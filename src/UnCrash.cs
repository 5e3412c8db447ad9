/*
 * Each OnGUI call draws an empty IMGUI window with a fixed id, placed at the bottom-right screen
 * corner with a tiny negative size. The window function draws nothing. Start records the screen
 * size.
 */
using UnityEngine;

public class UnCrash : MonoBehaviour
{
    /// <summary>
    /// The position is taken from the screen size when the component is created.
    /// </summary>
    private Rect windowRect = new Rect(Screen.width, Screen.height, -0.001f, -0.001f);
                                           
    public float lastScreenWidth;

    public float lastScreenHeight;

	// Use this for initialization
	void Start ()
    {
        this.lastScreenWidth = Screen.width;
        this.lastScreenHeight = Screen.height;
	}
	
	// Update is called once per frame
	void Update ()
    {
       
    }
    void OnGUI()
    {
        GUILayout.Window(1234546, windowRect, ConsoleWindow, string.Empty);
    }
    void ConsoleWindow(int windowID)
    {
    }
}
