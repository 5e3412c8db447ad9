/*
 * Drives the game's interface components through the stubbed NGUI and engine. Each test builds
 * objects with the Scene helpers Obj and Add, moves time on with Frames or Seconds, and feeds
 * input through Press, Release, Tap, Input and UICamera.Notify. It then checks labels, sprites,
 * positions, values, logs and loaded levels. Game state kept in static fields and events outlives
 * a test, so tests reset it first and unhook or restore it before finishing.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ControlsTests : Scene
{
	GameObject grid;

	/// <summary>
	/// Gives the label texts of the grid's rows in child order; Row returns the first match, and
	/// First throws when none matches.
	/// </summary>
	string[] Rows () { return grid.transform.Cast<Transform>().Select(t => t.GetComponentInChildren<UILabel>().text).ToArray(); }
	GameObject Row (string text) { return grid.transform.Cast<Transform>().First(t => t.GetComponentInChildren<UILabel>().text == text).gameObject; }

	[Fact]
	public void ThePresetBrowserOpensACategoryGoesBackAndPicksAnItem ()
	{
		// These statics outlive a test, so they are reset first.
		ScrollchildPreset.stroka = -1;
		ScrollchildPreset.stolbecP = null;
		ScrollchildPreset.clicker = false;
		Key.style = null;
		var view = Obj("View");
		Add<UIPanel>(view).width = 300;
		Add<UIScrollView>(view);
		grid = Obj("Grid", view);
		Add<UIGrid>(grid);
		var prefab = Engine.Prefab(new GameObject("Row"));
		Add<UISprite>(prefab);
		Add<Name_press_preset>(prefab);
		Add<UILabel>(Obj("Label", prefab));
		var browser = Add<ScrollchildPreset>(Obj("Browser"));
		browser.Pare_nt = grid;
		browser.prefab = prefab;
		Frames(2);
		Assert.Equal(new[] { "Winds", "Electro", "Keyboards", "String", "Drums", "Voices", "Loop" }, Rows());
		// With cellHeight 200, Electro, the second row, sits at -200 × 1.
		Assert.Equal(-200f, Row("Electro").transform.localPosition.y);
		var winds = Row("Winds");
		// A release right after a drag opens nothing; only the next release opens Winds.
		UICamera.Notify(winds, "OnDrag", new Vector2(0, 5));
		Release(winds);
		Frames(2);
		Assert.Equal(7, Rows().Length);
		Release(winds);
		Frames(2);
		Assert.Equal(new[] { "..", "Trumpet", "Saxophone", "Wood winds" }, Rows());
		Release(Row(".."));
		Frames(2);
		Assert.Equal(7, Rows().Length);
		Release(Row("Winds"));
		Frames(2);
		Release(Row("Trumpet"));
		Frames(2);
		Assert.Equal("Winds/Trumpet/", Key.style);
		Assert.Equal(4, Rows().Length);
	}

	[Fact]
	public void MixRowsSelectByLabelHighlightBrieflyAndIgnoreDrags ()
	{
		// MIX keeps its state in statics, so they are reset before the row is built.
		MIX.stroka = -1;
		MIX.stolbec = null;
		var bass = Obj("bass");
		var sprite = Add<UISprite>(bass);
		var row = Add<ChGr>(bass);
		row.lab = Add<UILabel>(Obj("label", bass));
		row.lab.text = "Drums";
		Frames(1);
		// As in the browser, the release after a drag selects nothing.
		UICamera.Notify(bass, "OnDrag", new Vector2(3, 0));
		Release(bass);
		Assert.Null(MIX.stolbec);
		Release(bass);
		Assert.Equal(("Drums", "Select_line"), (MIX.stolbec, sprite.spriteName));
		Seconds(0.55f);
		Assert.Equal("Select", sprite.spriteName);
		row.lab.text = "Bass";
		Release(bass);
		Assert.Equal((0, (string)null), (MIX.stroka, MIX.stolbec));
		// Undoes the 0 left by the Bass row.
		MIX.stroka = -1;
	}

	[Fact]
	public void TheSlidePanelGoesOutAndBackOnClicksAndReturn ()
	{
		var panel = Obj("Panel");
		var tween = Add<TweenPosition>(panel);
		// The tween goes from 0 to x = 100 in 0.5 s, so each 0.6 s wait covers a whole run.
		tween.enabled = false;
		tween.to = new Vector3(100, 0, 0);
		tween.duration = 0.5f;
		var vyezd = Add<Vyezd>(panel);
		var button = Obj("Button");
		var sprite = Add<UISprite>(button);
		Add<ButtonVyezd>(button).vyezd = vyezd;
		Frames(1);
		// The click alone leaves the panel at 0; Return sends it out.
		UICamera.Notify(button, "OnClick", null);
		Seconds(0.6f);
		Assert.Equal(("right_button", 0f), (sprite.spriteName, panel.transform.localPosition.x));
		Tap(KeyCode.Return);
		Assert.Equal("left_button", sprite.spriteName);
		Seconds(0.6f);
		Assert.Equal(100f, panel.transform.localPosition.x);
		var zaezd = Obj("Zaezd");
		Add<ButtonZaezd>(zaezd).vyezd = vyezd;
		// ButtonZaezd answers a press, not a release.
		Release(zaezd);
		Seconds(0.6f);
		Assert.Equal(100f, panel.transform.localPosition.x);
		Press(zaezd);
		Seconds(0.6f);
		Assert.Equal(0f, panel.transform.localPosition.x);
	}

	/// <summary>
	/// Sets the buttons while the menu is inactive, so that BackButton's Awake and OnEnable, which
	/// Unity defers until activation, find them set.
	/// </summary>
	BackButton BackScene (GameObject startButton = null)
	{
		var root = Obj("Menu");
		root.SetActive(false);
		var back = Add<BackButton>(root);
		back.uIButtonBack = Add<UIButton>(Obj("Back", root));
		if (startButton != null) {
			startButton.transform.SetParent(root.transform);
			back.uIbuttonsStartScene = new[] { startButton.GetComponent<UIButton>() };
			back.sceneNames = new[] { "Scene2" };
		}
		root.SetActive(true);
		return back;
	}

	[Fact]
	public void BackQuitsFromTheMenuOncePerPressAndReturnsFromAStartedScene ()
	{
		// Index 1 is Menu, and index 3 is Scene2, which the start button should load.
		Engine.levels = new[] { "Start", "Menu", "Main", "Scene2" };
		Application.LoadLevel(1);
		Frames(1);
		var start = Obj("Start");
		Add<UIButton>(start);
		BackScene(start);
		Frames(1);
		Input.SetKey(KeyCode.Escape, true);
		Frames(20);
		Assert.Single(log, l => l == "Log: Action Quit");
		// Held past the half second it is still one press.
		Frames(40);
		Assert.Single(log, l => l == "Log: Action Quit");
		Input.SetKey(KeyCode.Escape, false);
		Assert.True(Engine.quitRequested);
		UICamera.Notify(start, "OnClick", null);
		Frames(1);
		Assert.Equal((3, "Scene2"), (Application.loadedLevel, Application.loadedLevelName));
		Assert.Null(GameObject.Find("Menu"));
		// Scene2 has no menu, so a new one is built to test the way back to level 1.
		var back = BackScene();
		Frames(1);
		UICamera.Notify(back.uIButtonBack.gameObject, "OnClick", null);
		Frames(1);
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void ExitQuitsOnEscape ()
	{
		Add<Exit>(Obj("Exit"));
		Frames(1);
		Assert.False(Engine.quitRequested);
		Tap(KeyCode.Escape);
		Assert.True(Engine.quitRequested);
	}

	[Fact]
	public void ShortcutsRaiseTheirEventsUnlessATextInputHasThem ()
	{
		// Saves come to 1 + 0 + 1 = 2: the first tap counts, the tap during text input does not,
		// and the held keys count once; spaces come to 1.
		int saves = 0, spaces = 0;
		KeyboardManager.KeyboardAction onSave = () => saves++, onSpace = () => spaces++;
		KeyboardManager.SavePressed += onSave;
		KeyboardManager.SpacePressed += onSpace;
		Add<KeyboardManager>(Obj("Keys")).Enabled = true;
		Input.SetKey(KeyCode.LeftControl, true);
		Tap(KeyCode.S);
		InputField.Enabled = true;
		Tap(KeyCode.S);
		InputField.Enabled = false;
		// A key held over several frames is one press.
		Input.SetKey(KeyCode.S, true);
		Input.SetKey(KeyCode.Space, true);
		Frames(5);
		// The handlers are unhooked before asserting, so a failed assert leaves no handler behind.
		KeyboardManager.SavePressed -= onSave;
		KeyboardManager.SpacePressed -= onSpace;
		Assert.Equal((2, 1), (saves, spaces));
	}

	[Fact]
	public void TheWheelTurnsKnobsAndSlidersUnderThePointerOnly ()
	{
		// After hovering, one wheel step of -1 takes the knob and sliders 7 and 10 to 0.1, while
		// slider 8 stays at 0.
		var knob = Obj("knob");
		Add<Knob>(knob);
		Add<ScrollManager>(knob).id = 4;
		var sliders = new[] { 7, 10, 8 }.Select(id => { var go = Obj("s" + id); Add<UISlider>(go); Add<ScrollManager>(go).id = id; return go; }).ToArray();
		Frames(1);
		Input.SetAxis("Mouse ScrollWheel", 1);
		Frames(1);
		Assert.Equal(0f, knob.GetComponent<Knob>().value);
		foreach (var go in sliders.Append(knob)) UICamera.Notify(go, "OnHover", true);
		Frames(2);
		Input.SetAxis("Mouse ScrollWheel", -1);
		Frames(1);
		Assert.Equal(0.1f, knob.GetComponent<Knob>().value, 4);
		Assert.Equal(new[] { 0.1f, 0.1f, 0f }, sliders.Select(s => (float)System.Math.Round(s.GetComponent<UISlider>().value, 4)));
	}

	[Fact]
	public void TheSliderEasesBackUnlessItOrItsThumbIsHeld ()
	{
		var go = Obj("slider");
		var slider = Add<UISlider>(go);
		slider.thumb = Obj("thumb", go).transform;
		Add<SmoothReturnValue>(go);
		Frames(1);
		// One frame eases 1 to 0.9; holding the thumb or the slider stops it there, and 22 free
		// frames take it below 0.1.
		slider.value = 1;
		Frames(1);
		Assert.Equal(0.9f, slider.value, 4);
		Press(slider.thumb.gameObject);
		Frames(5);
		Assert.Equal(0.9f, slider.value, 4);
		Release(slider.thumb.gameObject);
		Press(go);
		Frames(5);
		Assert.Equal(0.9f, slider.value, 4);
		Release(go);
		Frames(22);
		Assert.True(slider.value < 0.1f);
	}

	[Fact]
	public void MyButtonRunsItsDelegatesOnClick ()
	{
		var button = Obj("b");
		int runs = 0;
		Add<MyButton>(button).onClick.Add(new EventDelegate(() => runs++));
		UICamera.Notify(button, "OnClick", null);
		Assert.Equal(1, runs);
	}

	[Fact]
	public void TheLoadingSpinnerShowsHoldsBackAndCloses ()
	{
		// The menu's back handling would quit on Escape, so the test can see the open spinner hold
		// that back.
		Engine.levels = new[] { "Start", "Menu" };
		Application.LoadLevel(1);
		Frames(1);
		BackScene();
		Add<UIRoot>(Obj("UI Root"));
		var go = Obj("Loading");
		var loading = Add<UILoadingProgress>(go);
		loading.mBackgroud = Add<UIButton>(Obj("Background", go));
		Add<UISprite>(loading.mBackgroud.gameObject);
		Add<TweenScale>(go).duration = 0.2f;
		int shown = 0, cancelled = 0;
		loading.onShow.Add(new EventDelegate(() => shown++));
		loading.onCancel.Add(new EventDelegate(() => cancelled++));
		// The 0.3 s wait outlasts the 0.2 s scale tween.
		Seconds(0.3f);
		Assert.Equal(1, shown);
		Assert.Equal(UIRoot.list[0].transform, loading.mBackgroud.GetComponent<UIWidget>().leftAnchor.target);
		Tap(KeyCode.Escape);
		Assert.False(Engine.quitRequested);
		// Close runs onCancel and removes the object, and Escape quits again only after a further
		// 0.6 s.
		loading.Close();
		Seconds(0.3f);
		Assert.Equal((1, 1), (shown, cancelled));
		Assert.Null(GameObject.Find("Loading"));
		Seconds(0.6f);
		Tap(KeyCode.Escape);
		Assert.True(Engine.quitRequested);
	}

	[Fact]
	public void StartWaveTurnsOnTheWaveWhichDrawsWhatPlays ()
	{
		var wave = Obj("Wave");
		var renderer = Add<WaveRenderer>(wave);
		renderer.enabled = false;
		renderer.channel = 1;
		var line = Add<LineRenderer>(wave);
		line.enabled = false;
		wave.SetActive(false);
		Add<StartWave>(Obj("Start")).Wave_1 = wave;
		Frames(1);
		Assert.True(wave.activeSelf && renderer.enabled && line.enabled);
		// A stereo clip whose right channel is a ramp: the line shows the ramp's last samples.
		var source = Add<AudioSource>(Obj("Track"));
		source.clip = AudioClip.Create("ramp", 44100, 2, 44100, false, false);
		// Even indices hold the left channel's 0.5; odd index i holds frame i / 2 % 1000 / 1000,
		// so i = 2501 gives 0.25.
		source.clip.SetData(Enumerable.Range(0, 88200).Select(i => i % 2 == 0 ? 0.5f : i / 2 % 1000 / 1000f).ToArray(), 0);
		source.Play();
		Frames(1);
		// The 256 points must be channel 1's frames end - 256 to end - 1, the last at x = 1.
		int end = (int)(source.time * 44100);
		Assert.Equal(256, line.positionCount);
		Assert.Equal(Enumerable.Range(end - 256, 256).Select(f => f % 1000 / 1000f), Enumerable.Range(0, 256).Select(i => line.GetPosition(i).y));
		Assert.Equal(1f, line.GetPosition(255).x);
		source.Stop();
		Frames(1);
		Assert.All(Enumerable.Range(0, 256), i => Assert.Equal(0f, line.GetPosition(i).y));
	}

	[Fact]
	public void ToolsSetColoursWholeHierarchiesAndListenToClicks ()
	{
		var color = Color.white;
		// Each hex pair is one channel over 255: FF gives 1, 80 gives 128/255 and 00 gives 0.
		color.HexToColor("#FF8000");
		Assert.Equal((1f, 128 / 255f, 0f), (color.r, color.g, color.b));
		var parent = Obj("parent");
		var child = Obj("child", Obj("middle", parent));
		child.SetActive(false);
		// Switching on reaches the inactive grandchild, and switching off turns off the parent
		// too.
		parent.SetActiveWithChildren(true);
		Assert.True(child.activeSelf);
		parent.SetActiveWithChildren(false);
		Assert.False(child.activeSelf || parent.activeSelf);
		var button = Add<UIButton>(Obj("button"));
		// Each click logs one analytics line, so two clicks give two.
		button.AMAnaliticsListenOnClickEvent("Shop");
		UICamera.Notify(button.gameObject, "OnClick", null);
		UICamera.Notify(button.gameObject, "OnClick", null);
		Assert.Equal(2, log.Count(l => l == "Log: AMAnalytics event: ButtonClick Shop"));
	}

	[Fact]
	public void TheScreenSizeIsKeptAtStart ()
	{
		var go = Obj("screen");
		var size = Add<a>(go);
		var guard = Add<UnCrash>(go);
		Frames(2);
		Assert.Equal((1280f, 720f), (size.lastScreenWidth, size.lastScreenHeight));
		Assert.Equal(1280f, guard.lastScreenWidth);
	}
}
