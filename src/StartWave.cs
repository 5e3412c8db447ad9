/*
 * At start, activates Wave_1 and enables its WaveRenderer and LineRenderer components.
 */
using UnityEngine;

public class StartWave : MonoBehaviour {
	public GameObject Wave_1;
	// Use this for initialization
	void Start () {
		Wave_1.SetActive (true);
		Wave_1.GetComponent<WaveRenderer> ().enabled = true;
		Wave_1.GetComponent<LineRenderer> ().enabled = true;


	}
}
