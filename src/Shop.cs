/*
 * Sets up in-app purchasing for three non-consumable packs, keeps ownership as PlayerPrefs flags
 * "BuyPackage_0" to "BuyPackage_2", and reflects them on the shop buttons, level locks and banner
 * ad. A purchase goes Buy, then a connectivity check coroutine, then InitiatePurchase; the store
 * answers through ProcessPurchase, which stores the flag, reruns CheckPurchase and raises
 * UnlockContent. Awake applies saved flags before the store initializes, so owned content shows
 * unlocked at once. The controller and isInitialized are static, and OnBuy and OnRestore let other
 * code start a purchase by index or a restore.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Purchasing;
using AnalytiAll;
using AMEvents;
using UnityEngine.UI;

public class Shop : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// Index i matches product index i; on each button, child 0 holds the price label (its child 1)
	/// and child 1 is shown once bought.
	/// </summary>
	public GameObject[] PurchasesButton;

	public delegate void ContainerUnlock();
	public static event ContainerUnlock UnlockContent;

	IAppleExtensions m_AppleExtensions;
	/// <summary>
	/// Stays null until OnInitialized runs.
	/// </summary>
	public static IStoreController m_Controller = null;

	private bool m_PurchaseInProgress;

	private Selectable m_InteractableSelectable;

	public static bool isInitialized = false;

	public bool ClearKey = false;

	public static System.Action<int> OnBuy;
	public static System.Action OnRestore;

	public bool isСonnected;

	private int m_SelectedItemIndex = -1;

	public GameObject NoWiFi;

	public GameObject[] locklvls;

	public GameObject discount;

	void Awake()
	{
		// Reset on every load; OnPurchaseFailed and CloseNoWiFi show an interstitial only while
		// this is 0.
		PlayerPrefs.SetInt("reccc", 0);
		// Wipes every saved key, including the reccc just set and all BuyPackage flags, so
		// CheckPurchase then sees nothing bought.
		if (ClearKey == true) {
			PlayerPrefs.DeleteAll ();
		}

		CheckPurchase ();
		ThisInitialization ();

		// StartScreen.NoAds sets this to 1; it is cleared after one use so a reload does not buy
		// again.
		if (PlayerPrefs.GetInt ("StartPurchase") == 1) {
				
			BuyNoAds ();
			PlayerPrefs.SetInt ("StartPurchase", 0);
		}
	}

	void ThisInitialization()
	{
		OnBuy += Buy;
		OnRestore += RestorePurchase;

		var module = StandardPurchasingModule.Instance ();
		module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
		var builder = ConfigurationBuilder.Instance (module);
        builder.AddProduct("Additional Effects", UnityEngine.Purchasing.ProductType.NonConsumable, new IDs()
        {
            { "fx_pack", "GooglePlay" },
        });
        builder.AddProduct("Additional Presets", UnityEngine.Purchasing.ProductType.NonConsumable, new IDs()
        {
            { "preset_pack", "GooglePlay" },
        });
        builder.AddProduct("Full Pack & No Ads", UnityEngine.Purchasing.ProductType.NonConsumable, new IDs()
        {
            { "full_pack", "GooglePlay" },
        });
		// Asynchronous: the result arrives in OnInitialized or OnInitializeFailed.
		UnityPurchasing.Initialize (this, builder);
	}

	void Start()
	{
		StartAMEvents ();
	}

	void StartAMEvents()
	{
		Ad.EnableCross (false);
		Ad.CrossClicked += BuyNoAds;
	}

	void Update()
	{
		if (isInitialized) {

			// Rewritten every frame once initialized; needs at least three products and three
			// buttons.
			PurchasesButton [0].transform.GetChild (0).GetChild (1).GetComponent<UILabel> ().text = m_Controller.products.all [0].metadata.localizedPriceString;
			PurchasesButton [1].transform.GetChild (0).GetChild (1).GetComponent<UILabel> ().text = m_Controller.products.all [1].metadata.localizedPriceString;
			PurchasesButton [2].transform.GetChild (0).GetChild (1).GetComponent<UILabel> ().text = m_Controller.products.all [2].metadata.localizedPriceString;
		}

	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		m_Controller = controller;
		m_AppleExtensions = extensions.GetExtension<IAppleExtensions> ();
		// Deferred purchases are only logged.
		m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);
		isInitialized = true;
	}

	public void BuyPackage_0()
	{
		OpenShop ();
		Buy (0);
	}

	public void BuyPackage_1()
	{
		OpenShop ();
		Buy (1);
	}

	public void BuyPackage_2()
	{
		Buy (2);
	}

	/// <summary>
	/// Reached from the ad cross button and from the StartPurchase flag; index 2 is the full pack.
	/// </summary>
	public void BuyNoAds()
	{
		Buy (2);
		OpenShop();
	}

	public void Buy(int idPurchase)
	{
		CheckInternetConnection ();
		StartCoroutine (Buying (idPurchase));
	}

	IEnumerator Buying(int id)
	{
		// Waits for this check so isСonnected reflects the current request before deciding.
		yield return StartCoroutine (ProcessCheckInternetConnection ());
		if (isСonnected) {
			if (isInitialized) {
				Debug.Log ("Buy package = " + id);
				if (m_PurchaseInProgress)
					yield return 0;
				m_Controller.InitiatePurchase (m_Controller.products.all [id]);
				// Cleared again by ProcessPurchase and OnPurchaseFailed.
				m_PurchaseInProgress = true;
			}
		} else {
			OpenNoWiFi ();
		}
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		m_PurchaseInProgress = false;
		// Finds the purchased product's index by id and records it as BuyPackage_i.
		for (int i = 0; i < m_Controller.products.all.Length; i++) {
			if (m_Controller.products.all [i].definition.id == e.purchasedProduct.definition.id) {
				PlayerPrefs.SetInt ("BuyPackage_" + i, 1);
				EventManager.ButtonClick ("BuyPackage_" + i);
			}
			CheckPurchase ();
		}
		if (UnlockContent != null) {
			UnlockContent ();
		}
		// Complete tells the store the purchase is fully handled.
		return PurchaseProcessingResult.Complete;
	}

	public void CheckPurchase()
	{
		// Owning both packs counts as owning the full pack: 1 + 1 = 2 sets BuyPackage_2.
		if (PlayerPrefs.GetInt ("BuyPackage_0") + PlayerPrefs.GetInt ("BuyPackage_1") == 2) {
			PlayerPrefs.SetInt ("BuyPackage_2", 1);
		}

		if (PlayerPrefs.GetInt ("BuyPackage_0") == 1) {

			PurchasesButton [0].transform.GetChild (0).gameObject.SetActive (false);
			PurchasesButton [0].transform.GetChild (1).gameObject.SetActive (true);

			PurchasesButton [0].gameObject.GetComponent<BoxCollider> ().enabled = false;

			// Pack 0 also removes every level lock overlay.
			for (int i = 0; i < locklvls.Length; i++) {
				
				locklvls [i].SetActive (false);
			}
		}
		if (PlayerPrefs.GetInt ("BuyPackage_1") == 1) {
			PurchasesButton [1].transform.GetChild (0).gameObject.SetActive (false);
			PurchasesButton [1].transform.GetChild (1).gameObject.SetActive (true);

			PurchasesButton [1].gameObject.GetComponent<BoxCollider> ().enabled = false;
		}
		// The full pack marks all three buttons bought, hides the discount, unlocks levels and
		// turns off the banner ad.
		if (PlayerPrefs.GetInt ("BuyPackage_2") == 1) {

			PurchasesButton [0].transform.GetChild (0).gameObject.SetActive (false);
			PurchasesButton [1].transform.GetChild (0).gameObject.SetActive (false);
			PurchasesButton [2].transform.GetChild (0).gameObject.SetActive (false);

			PurchasesButton [0].transform.GetChild (1).gameObject.SetActive (true);
			PurchasesButton [1].transform.GetChild (1).gameObject.SetActive (true);
			PurchasesButton [2].transform.GetChild (1).gameObject.SetActive (true);

			PurchasesButton [0].gameObject.GetComponent<BoxCollider> ().enabled = false;
			PurchasesButton [1].gameObject.GetComponent<BoxCollider> ().enabled = false;
			PurchasesButton [2].gameObject.GetComponent<BoxCollider> ().enabled = false;

			discount.SetActive (false);

			for (int i = 0; i < locklvls.Length; i++) {

				locklvls [i].SetActive (false);
			}
			Ad.Banner.DisableAd ();
		}
	}

	public void OnPurchaseFailed (Product item, PurchaseFailureReason r)
	{
		if (PlayerPrefs.GetInt ("reccc") == 0) {
			Ad.Interstitial.ShowInterstitial ();
		}
		m_PurchaseInProgress = false;
		// Stops any pending Buying or connection-check coroutines on this component.
		StopAllCoroutines ();
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		isInitialized = false;
		Debug.Log ("Billing failed to initialize!");
		OpenNoWiFi ();
		if (PlayerPrefs.GetInt ("StartPurchase") == 1) {
			OpenNoWiFi ();
		}
		switch (error) {
		case InitializationFailureReason.AppNotKnown:
			Debug.LogError ("Is your App correctly uploaded on the relevant publisher console?");
			break;
		case InitializationFailureReason.PurchasingUnavailable:
			Debug.Log ("Billing disabled!");
			break;
		case InitializationFailureReason.NoProductsAvailable:
			Debug.Log ("No products available for purchase!");
			break;
		}
	}

	/// <summary>
	/// Uses only the Apple extension; the outcome is just logged.
	/// </summary>
	public void RestorePurchase()
	{
		CheckInternetConnection ();
		if (isInitialized) {
			m_AppleExtensions.RestoreTransactions (OnTransactionsRestored);
		}
	}
	void OnTransactionsRestored(bool success)
	{
		Debug.Log("Transactions restored.");
	}
	void OnDeferred(Product item)
	{
		Debug.Log("Purchase deferred: " + item.definition.id);
	}

	public void CheckInternetConnection()
	{
		StartCoroutine (ProcessCheckInternetConnection ());
	}
	/// <summary>
	/// isСonnected ends true only when the request to the fixed address completes with no error;
	/// otherwise the NoWiFi panel opens.
	/// </summary>
	public IEnumerator ProcessCheckInternetConnection()
	{
		WWWForm form = new WWWForm ();
		WWW www = new WWW ("https://connection-check.example/admin/files/check_connection.html");

		StartCoroutine (WaitForRequest (www));
		yield return StartCoroutine (WaitForRequest (www));
		if (!isСonnected) {
			OpenNoWiFi ();
		}
	}

	public IEnumerator WaitForRequest(WWW www)
	{
		yield return www;
		isСonnected = www.error == null;
	}
	/// <summary>
	/// The shop is shown and hidden through panel alpha, so the object stays active and keeps
	/// updating.
	/// </summary>
	public void OpenShop()
	{
		gameObject.GetComponent<UIPanel> ().alpha = 1;
	}

	public void CloseShop()
	{
		gameObject.GetComponent<UIPanel> ().alpha = 0;
	}

	public void OpenNoWiFi()
	{
		NoWiFi.SetActive (true);
	}

	public void CloseNoWiFi()
	{
		if (PlayerPrefs.GetInt ("reccc") == 0) {
			Ad.Interstitial.ShowInterstitial ();
		}
		NoWiFi.SetActive(false);
	}
}
