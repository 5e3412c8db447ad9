using UnityEngine;
using AMEvents;

/// <summary>
/// On the "UI Root" object: shows the interstitial unless no-ads is bought or playback runs in
/// the recreation mode ("reccc").
/// </summary>
public class MainShowInterstitial : MonoBehaviour {
	public void CheckAndShowInterstitial () {
		if (PlayerPrefs.GetInt ("BuyPackage_2") != 1 && PlayerPrefs.GetInt ("reccc") != 1) {
			Ad.Interstitial.ShowInterstitial ();
		}
	}
}
