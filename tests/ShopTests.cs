/*
 * Runs xUnit tests of the shop, the start screen, the interstitial button and the language parser
 * on the Scene harness, building each object tree inactive and wiring it before activation. A
 * prefix creator registered with WebRequest steers the connection check's host to a local
 * HttpListener when connected, or leaves the request's address as it is when not. Tests share
 * static state, such as Shop.isInitialized, the Ad counters, PlayerPrefs and
 * Localization.language, which the scene helpers reset. A test calls Connected before ShopScene so
 * that the shop's check sees the wanted state.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using AMEvents;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests : Scene
{
	// Where the connection check's host points: a local server, or nowhere (null).
	static string checkTarget;
	static HttpListener checkServer;
	/// <summary>
	/// RegisterPrefix returns false if the prefix is already taken, so Connected asserts this
	/// field, which also forces the type's static initializer to have run.
	/// </summary>
	static readonly bool registered = WebRequest.RegisterPrefix("https://connection-check.example/",
		new Creator());

	class Creator : IWebRequestCreate
	{
		public WebRequest Create (Uri uri) { return WebRequest.CreateDefault(checkTarget == null ? uri : new Uri(checkTarget + uri.PathAndQuery.TrimStart('/'))); }
	}

	static void Connected (bool connected)
	{
		Assert.True(registered);
		// The listener starts once, on the first connected call, and later calls reuse it; a
		// disconnected call never starts one.
		if (connected && checkServer == null) {
			// Port 0 lets the OS pick a free port, and the probe is stopped so that the
			// HttpListener can bind it.
			var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			checkServer = new HttpListener();
			checkServer.Prefixes.Add("http://127.0.0.1:" + port + "/");
			checkServer.Start();
			checkServer.BeginGetContext(Answer, null);
		}
		// The listener has only the one prefix added above.
		checkTarget = connected ? checkServer.Prefixes.First() : null;
	}

	static void Answer (IAsyncResult result)
	{
		var context = checkServer.EndGetContext(result);
		// Accepting the next request is queued before this one is answered, so later checks are
		// not refused.
		checkServer.BeginGetContext(Answer, null);
		context.Response.StatusCode = 200;
		context.Response.Close(new byte[] { 0x6f, 0x6b }, false);
	}

	Shop shop;
	GameObject[] buttons;

	// The shop panel with its three product buttons, locks, discount and NoWiFi window.
	Shop ShopScene (Action<Shop> before = null)
	{
		// These statics outlive a test, so each scene starts uninitialized, with no interstitials
		// counted and banners on.
		Shop.isInitialized = false;
		Ad.Interstitial.shown = 0;
		Ad.Banner.disabled = false;
		var root = Obj("Shop");
		// Kept inactive so the Shop's Awake waits until every field below and the before callback
		// are set.
		root.SetActive(false);
		Add<UIPanel>(root).alpha = 0;
		shop = Add<Shop>(root);
		// Each button has child 0 "Buy" with Name and Price labels and child 1 "Bought", hidden at
		// first; Bought reads these indexes.
		buttons = Enumerable.Range(0, 3).Select(i => {
			var b = Obj("Product" + i, root);
			Add<BoxCollider>(b);
			var locked = Obj("Buy", b);
			Add<UILabel>(Obj("Name", locked));
			Add<UILabel>(Obj("Price", locked));
			Obj("Bought", b).SetActive(false);
			return b;
		}).ToArray();
		shop.PurchasesButton = buttons;
		shop.NoWiFi = Obj("NoWiFi", root);
		shop.NoWiFi.SetActive(false);
		shop.locklvls = new[] { Obj("Lock1", root), Obj("Lock2", root) };
		shop.discount = Obj("Discount", root);
		if (before != null) before(shop);
		root.SetActive(true);
		// One frame lets Start run, where the store starts up.
		Frames(1);
		return shop;
	}

	/// <summary>
	/// True only when all three hold: the Buy child is hidden, the Bought child is shown and the
	/// collider is off.
	/// </summary>
	bool Bought (int i) { return !buttons[i].transform.GetChild(0).gameObject.activeSelf && buttons[i].transform.GetChild(1).gameObject.activeSelf && !buttons[i].GetComponent<BoxCollider>().enabled; }

	[Fact]
	public void TheShopListsItsProductsWithTheStoresPrices ()
	{
		ShopScene();
		Assert.True(Shop.isInitialized);
		Assert.Equal(new[] { "Additional Effects", "Additional Presets", "Full Pack & No Ads" }, Shop.m_Controller.products.all.Select(p => p.definition.id));
		Assert.All(buttons, b => Assert.Equal("$0.99", b.transform.GetChild(0).GetChild(1).GetComponent<UILabel>().text));
		Assert.False(Ad.crossEnabled);
	}

	[Fact]
	public void BuyingWhileConnectedReachesTheStoreWhichAnswersUnpaid ()
	{
		Connected(true);
		ShopScene();
		shop.BuyPackage_0();
		// The panel shows at once, before the store answers.
		Assert.Equal(1f, shop.GetComponent<UIPanel>().alpha);
		Frames(3);
		Assert.Contains("Log: Buy package = 0", log);
		Assert.Equal(1, Ad.Interstitial.shown);
		Assert.False(shop.NoWiFi.activeSelf);
		// The store answers unpaid, so the pack stays unbought even though the buy was logged and
		// an ad was shown.
		Assert.Equal(0, PlayerPrefs.GetInt("BuyPackage_0"));
		Assert.False(Bought(0));
	}

	[Fact]
	public void BuyingWithoutAConnectionOpensNoWiFi ()
	{
		Connected(false);
		ShopScene();
		shop.BuyPackage_1();
		Frames(3);
		Assert.True(shop.NoWiFi.activeSelf);
		// With no connection the purchase never reaches the store.
		Assert.DoesNotContain("Log: Buy package = 1", log);
		shop.CloseNoWiFi();
		Assert.False(shop.NoWiFi.activeSelf);
		Assert.Equal(1, Ad.Interstitial.shown);
	}

	[Fact]
	public void APaidPurchaseUnlocksItsPackAndBothPacksTheFullOne ()
	{
		int unlocks = 0;
		// UnlockContent is static, so the handler is removed right after the payment to keep it
		// out of other tests.
		Shop.ContainerUnlock onUnlock = () => unlocks++;
		Shop.UnlockContent += onUnlock;
		ShopScene();
		UnityPurchasing.PayForTest("Additional Effects");
		Shop.UnlockContent -= onUnlock;
		Assert.Equal((1, 1), (PlayerPrefs.GetInt("BuyPackage_0"), unlocks));
		Assert.Contains("Log: AnalytiAll event: ButtonClick BuyPackage_0", log);
		Assert.True(Bought(0));
		Assert.False(Bought(1));
		Assert.All(shop.locklvls, l => Assert.False(l.activeSelf));
		// With one pack paid, the locks are gone and the discount is offered.
		Assert.True(shop.discount.activeSelf);
		UnityPurchasing.PayForTest("Additional Presets");
		// Paying for the second pack also sets BuyPackage_2, the full pack, which hides the
		// discount and disables banners.
		Assert.Equal(1, PlayerPrefs.GetInt("BuyPackage_2"));
		Assert.True(Bought(1) && Bought(2));
		Assert.False(shop.discount.activeSelf);
		Assert.True(Ad.Banner.disabled);
	}

	[Fact]
	public void AStartPurchaseAtAwakeBuysTheNoAdsPack ()
	{
		Connected(true);
		// The flag is set in the callback so the Shop's Awake sees it; the purchase then runs and
		// clears the flag.
		ShopScene(s => PlayerPrefs.SetInt("StartPurchase", 1));
		Frames(2);
		Assert.Contains("Log: Buy package = 2", log);
		Assert.Equal(0, PlayerPrefs.GetInt("StartPurchase"));
		Assert.Equal(1f, shop.GetComponent<UIPanel>().alpha);
	}

	[Fact]
	public void ClearKeyClearsThePreferences ()
	{
		PlayerPrefs.SetInt("BuyPackage_0", 1);
		// ClearKey must be set before activation, where it wipes the key stored just above.
		ShopScene(s => s.ClearKey = true);
		Assert.False(PlayerPrefs.HasKey("BuyPackage_0"));
		Assert.False(Bought(0));
	}

	[Fact]
	public void RestoreAsksTheStoreAndThePanelOpensAndCloses ()
	{
		Connected(true);
		ShopScene();
		Shop.OnRestore();
		Assert.Contains("Log: Store: restore asked, nothing to restore", log);
		Assert.Contains("Log: Transactions restored.", log);
		shop.OpenShop();
		Assert.Equal(1f, shop.GetComponent<UIPanel>().alpha);
		shop.CloseShop();
		Assert.Equal(0f, shop.GetComponent<UIPanel>().alpha);
	}

	StartScreen StartScene ()
	{
		// Index 2 is "Main", the level the start screen loads.
		Engine.levels = new[] { "Start", "Menu", "Main" };
		Ad.Interstitial.shown = 0;
		var root = Obj("Start");
		root.SetActive(false);
		var screen = Add<StartScreen>(root);
		screen.textWait = Add<UILabel>(Obj("Wait", root));
		screen.FakeBlack = Obj("FakeBlack", root);
		root.SetActive(true);
		return screen;
	}

	[Fact]
	public void TheStartScreenCountsDownThenShowsAnAdAndLoadsTheApp ()
	{
		var screen = StartScene();
		Assert.False(screen.FakeBlack.activeSelf);
		// About a second in, the label reads 10; eight seconds later it reads 2, and one more
		// second shows one interstitial and loads level 2.
		Seconds(1.05f);
		Assert.Equal("Application will be launched in 10", screen.textWait.text);
		Seconds(8f);
		Assert.Equal("Application will be launched in 2", screen.textWait.text);
		Assert.Equal(0, Application.loadedLevel);
		Seconds(1f);
		Assert.Equal((1, 2), (Ad.Interstitial.shown, Application.loadedLevel));
	}

	[Fact]
	public void NoAdsOnTheStartScreenAsksForThePurchaseAndLoadsTheApp ()
	{
		var screen = StartScene();
		Frames(1);
		screen.NoAds();
		Frames(1);
		// NoAds leaves StartPurchase at 1 for the shop's Awake and loads level 2 without an
		// interstitial.
		Assert.Equal((1, 2, 0), (PlayerPrefs.GetInt("StartPurchase"), Application.loadedLevel, Ad.Interstitial.shown));
	}

	[Fact]
	public void ABoughtNoAdsPackSkipsTheCountdown ()
	{
		PlayerPrefs.SetInt("BuyPackage_2", 1);
		var screen = StartScene();
		// A bought full pack shows FakeBlack at once and loads level 2 on the first frame with no
		// ad.
		Assert.True(screen.FakeBlack.activeSelf);
		Frames(1);
		Assert.Equal((2, 0), (Application.loadedLevel, Ad.Interstitial.shown));
	}

	[Fact]
	public void APressShowsAnInterstitialOnlyWhenTheCheckAllows ()
	{
		Ad.Interstitial.shown = 0;
		Add<MainShowInterstitial>(Obj("UI Root"));
		var button = Obj("Button");
		Add<ShowInterstitial>(button);
		// Only this first press shows an ad; a set "reccc" or a bought full pack blocks the later
		// two.
		Press(button);
		Release(button);
		PlayerPrefs.SetInt("reccc", 1);
		Press(button);
		PlayerPrefs.SetInt("reccc", 0);
		PlayerPrefs.SetInt("BuyPackage_2", 1);
		Press(button);
		Assert.Equal(1, Ad.Interstitial.shown);
	}

	// Runs the parser with config files holding these languages (null: no files).
	string Language (string[] available, string[] build, SystemLanguage system = SystemLanguage.English)
	{
		// Null arrays write nothing, so files from an earlier call in the same test stay; a test
		// deletes one to reach the no-config case. Available {"EN","DE"} writes
		// {"availableLanguages":["EN","DE"]}.
		AMConfigsParser.AMParseJsonConfig.folder = dir;
		if (available != null) {
			File.WriteAllText(Path.Combine(dir, "AMProjectInfo.json"), "{\"availableLanguages\":[\"" + string.Join("\",\"", available) + "\"]}");
			File.WriteAllText(Path.Combine(dir, "AMBuildParams.json"), "{\"language\":[\"" + string.Join("\",\"", build) + "\"]}");
		}
		Application.systemLanguage = system;
		// "--" marks "not set", so a result of "--" means the parser left the language alone.
		Localization.language = "--";
		Add<Parser>(Obj("Parser"));
		Frames(1);
		// The folder and system language go back to the shipped defaults so later parsers read the
		// real configs.
		AMConfigsParser.AMParseJsonConfig.folder = Path.Combine(AppContext.BaseDirectory, "Configs");
		Application.systemLanguage = SystemLanguage.English;
		return Localization.language;
	}

	[Fact]
	public void TheShippedConfigSetsEnglish ()
	{
		Localization.language = "--";
		Add<Parser>(Obj("Parser"));
		Frames(1);
		Assert.Equal("EN", Localization.language);
	}

	[Fact]
	public void TheParserPicksTheBuildLanguageOrTheSystemsOrEnglish ()
	{
		Assert.Equal("DE", Language(new[] { "EN", "DE" }, new[] { "DE" }));
		Assert.Equal("RU", Language(new[] { "EN", "RU" }, new[] { "EN", "RU" }, SystemLanguage.Russian));
		Assert.Equal("EN", Language(new[] { "EN", "RU" }, new[] { "EN", "RU" }, SystemLanguage.Unknown));
		// A system language outside the build, and a build language the system list lacks.
		Assert.Equal("EN", Language(new[] { "EN", "RU" }, new[] { "EN", "RU" }, SystemLanguage.German));
		// A build language missing from the system list is still picked when it is the only one
		// and is available.
		Assert.Equal("NL", Language(new[] { "EN", "NL" }, new[] { "NL" }));
	}

	[Fact]
	public void TheParserDropsAnUnavailableLanguageAndWarnsWithoutConfigs ()
	{
		// FR is dropped with an error because the project lacks it, and EN, the one left, is
		// chosen.
		Assert.Equal("EN", Language(new[] { "EN" }, new[] { "FR", "EN" }, SystemLanguage.French));
		Assert.Contains("Error: MAD TEMPLATE WARNING: Language FR is not avaliable for this project", log);
		Assert.Equal("--", Language(new[] { "EN" }, new[] { "FR" }));
		Assert.Contains("Warning: MAD TEMPLATE WARNING: No avaliable languages found!", log);
		File.Delete(Path.Combine(dir, "AMProjectInfo.json"));
		// With neither file present the language stays unset and a warning is logged.
		Assert.Equal("--", Language(null, null));
		Assert.Contains("Warning: MAD TEMPLATE WARNING: Parser could not found config files or AMConfigParser script. Localization isn't set!", log);
	}
}
