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
	/// Steps the recording player on press and on release; the click is logged once, on press.
	/// </summary>
	void OnPress(bool isDown){
		playerRec.GetComponent<PlayerRec> ().playrec ();
		if (isDown) AnalytiAll.EventManager.ButtonClick ("PlayRecord");
	}

}
