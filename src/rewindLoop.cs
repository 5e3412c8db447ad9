/*
 * Forwards each press or release to UpDateStatus on TimeLine, choosing the action by this object's
 * name.
 */
using UnityEngine;

public class rewindLoop : MonoBehaviour {
	public GameObject TimeLine;
	// Use this for initialization
	void Start () {
		
	}


	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Press and release both call the rewind and stop toggles, so each press-release pair turns
	/// the mode on and back off.
	/// </summary>
	void OnPress(bool press){
		if (gameObject.name == "rewind_next") {
			TimeLine.GetComponent<UpDateStatus>().RewindUpWorke();
		}
		if (gameObject.name == "rewind_ago") {
			TimeLine.GetComponent<UpDateStatus>().RewindDownWorke();		
		}
		if (gameObject.name == "stop") {
			TimeLine.GetComponent<UpDateStatus>().stoprec();		
		}
		if (gameObject.name == "TimeLineRec (1)") {
			Debug.Log ("TL");
			TimeLine.GetComponent<UpDateStatus>().TimeLineNow(press);		
		}




	}

	


}
