using UnityEngine;

public class playRec : MonoBehaviour {
	public GameObject playerRec;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Starts playback of the recording and logs the click to analytics.
	/// </summary>
	void OnPress(){
		playerRec.GetComponent<PlayerRec> ().playrec ();
		AnalytiAll.EventManager.ButtonClick ("PlayRecord");
	}

}
