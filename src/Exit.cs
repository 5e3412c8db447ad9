/*
 * Quits the application when the Escape key is pressed.
 */
using UnityEngine;
public class Exit : MonoBehaviour {


	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape) || Input.GetKeyDown("escape")) {
			Application.Quit();
		}


			
		}

}
