using UnityEngine;
using UnityEngine.Audio;
/// <summary>
/// Only holds a mixer group assigned in the inspector; it has no behaviour.
/// </summary>
public class audiosave : MonoBehaviour{
	public AudioMixerGroup mixerGr;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

}
