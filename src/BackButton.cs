using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Back Button class - for all android devices, easy to add scripts and functions to the list
/// 
/// </summary>
public class BackButton : MonoBehaviour
{
	private const int menuScene = 1;
    private const bool logEvents = true;
	public UIButton uIButtonBack;
	public UIButton[] uIbuttonsStartScene;
	public string[] sceneNames;

	static bool wasCalled = false;
    static List<Action> onBackPressed = null;
	public delegate void Action ();

	void Awake ()
	{
		// Only the menu scene resets the list and seeds it with a quit action, so that action
		// stays at the bottom and back from the menu exits the app.
		if (Application.loadedLevel == menuScene) {
			if (onBackPressed == null)
				onBackPressed = new List<Action> ();
			else {
				onBackPressed.Clear ();
			}
            AddAction(delegate { Debug.Log("Action Quit"); Application.Quit(); });
		}
		if (uIButtonBack) {
			EventDelegate.Add (uIButtonBack.onClick, delegate {
				ExecuteBackAction ();
			});
		}
		// Only pairs present in both arrays are wired; extra entries in the longer array are
		// ignored.
		for (int i = 0; i < Mathf.Min(uIbuttonsStartScene.Length, sceneNames.Length); i++) {
			// The captured copy gives each click handler its own index; the loop variable itself
			// is shared by every closure.
			int temp = i;
			if (uIbuttonsStartScene[temp] != null && sceneNames[temp] != string.Empty) {
				EventDelegate.Add (uIbuttonsStartScene[temp].onClick, delegate {
					StartScene (sceneNames[temp]);
				});
			}
		}
        // The flag is static, so it is cleared here to let a freshly loaded scene accept Escape at
        // once.
        wasCalled = false;
	}

	/// <summary>
	/// Adds an action to the end of list 
	/// </summary>
	/// <param name="action">Action.</param>
	public static void AddAction (Action action)
	{
        try
        {
            onBackPressed.Add(action);
			if(logEvents) Debug.Log("Added, total actions: " + onBackPressed.Count);
        }
        catch (NullReferenceException)
        {
            Debug.LogWarning("Check back button script. Exception has occurred when trying to add action to list");
        }
	}

	/// <summary>
	/// Removes the last action in list.
	/// </summary>
	public static void RemoveLastAction ()
	{
        try
        {
            // On an empty list this throws ArgumentOutOfRangeException, which is caught and logged
            // below.
            onBackPressed.RemoveAt(onBackPressed.Count - 1);
			if(logEvents) Debug.Log("Removed, total actions: " + onBackPressed.Count);
        }
        catch (NullReferenceException)
        {
            Debug.LogWarning("MAD TEMPLATE WARNING: Check back button script. Exception has occurred when trying to remove action from list");
        }
        catch (ArgumentOutOfRangeException)
        {
            Debug.LogWarning("MAD TEMPLATE WARNING: Back button list argument becomes zero or less");
        }
	}

	/// <summary>
	/// Executes the back action - so execute the last action in the list
	/// </summary>
	public void ExecuteBackAction ()
	{
        try
        {
			if(logEvents) Debug.Log ("Back pressed, action index = " + (onBackPressed.Count - 1));
			// The flag is set before the action runs and cleared 0.5 s later, so Escape pressed
			// again within that time fires no second action.
			wasCalled = true;
            onBackPressed [onBackPressed.Count - 1] ();
			Invoke("SetWasCalledFalse", 0.5f);
        }
        catch (NullReferenceException)
        {
            Debug.LogWarning("MAD TEMPLATE WARNING: Check back button script. Exception has occurred when trying to execute back action to list");
            // With no list at all, back quits the app.
            Application.Quit();
        }
	}

	/// <summary>
	/// Starts the scene - add scene name
	/// </summary>
	/// <param name="scene_name">Scene_name.</param>
	public static void StartScene (string scene_name)
	{
		// The current level is captured before loading, so the pushed action returns here, pops
		// itself and reloads this scene.
		int currentLevel = Application.loadedLevel;
        AddAction(delegate { RemoveLastAction(); Application.LoadLevel(currentLevel); });
        Application.LoadLevel(scene_name);
    }
	
    /// <summary>
    /// Update action on back 
    /// </summary>
	void Update ()
	{
		// GetKeyDown is true only in the frame the key goes down, so a held key is one press.
		if (Input.GetKeyDown (KeyCode.Escape) && !wasCalled)
		{
			ExecuteBackAction ();
		}
	}

	private void SetWasCalledFalse ()
	{
		wasCalled = false;
	}
}
