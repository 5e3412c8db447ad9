/*
 * Runs the onClick delegates when OnClick is called, if EventDelegate.IsValid accepts them.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyButton : MonoBehaviour {
   
    public List<EventDelegate> onClick = new List<EventDelegate>();

	private void OnClick () {
        if (EventDelegate.IsValid(onClick))
        {
            EventDelegate.Execute(onClick);
        }
	}
	
}
