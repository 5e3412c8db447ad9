/*
 * Shows a startup countdown, then an interstitial and scene 2; an owner of the full pack skips
 * straight to scene 2. The ad cross button leaves early and sets StartPurchase so Shop starts the
 * purchase.
 */
using System.Collections;
using UnityEngine;
using AMEvents;

public class StartScreen : MonoBehaviour
{
	public UILabel textWait;
	private int num = 11;

	public GameObject FakeBlack;

	void Awake()
	{
		if (PlayerPrefs.GetInt ("BuyPackage_2") == 0) {
			// FakeBlack stays visible only for owners of the full pack.
			FakeBlack.SetActive (false);
		} else if (PlayerPrefs.GetInt ("BuyPackage_2") == 1) {
			FakeBlack.SetActive (true);
		}
	}

	void Start()
	{
		PlayerPrefs.SetInt ("StartPurchase", 0);

		if (PlayerPrefs.GetInt ("BuyPackage_2") == 1)
		{
			Application.LoadLevel(2);

		} else if (textWait != null) {

			StartCoroutine (FakeTimer ());
		}

		Ad.EnableCross (false);
		Ad.CrossClicked += NoAds;
	}

	/// <summary>
	/// num starts at 11, so the label counts 10 down to 1, one step per second; at 1 the ad shows
	/// and scene 2 loads.
	/// </summary>
	IEnumerator FakeTimer()
	{
		yield return new WaitForSeconds(1.0f);
		num--;
		textWait.text = "Application will be launched in " + num;

		if (num == 1) {
			Ad.Interstitial.ShowInterstitial ();
			Application.LoadLevel (2);
			Ad.CrossClicked -= NoAds;
		} else {
			StartCoroutine (FakeTimer ());
		}
	}

	public void NoAds()
	{
		PlayerPrefs.SetInt ("StartPurchase", 1);

		if (textWait != null) {
			StopAllCoroutines ();
		}
		Application.LoadLevel(2);
		Ad.CrossClicked -= NoAds;
	}
}
