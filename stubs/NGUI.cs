// Stand-in for the NGUI interface kit: widgets, buttons, sliders, grids, tweeners and the event camera; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback ();
	readonly Callback callback;

	public EventDelegate (Callback call) { callback = call; }
	public bool isValid { get { return callback != null; } }

	/// <summary>
	/// Adds the callback even when the list already holds it, where NGUI returns the existing entry
	/// instead.
	/// </summary>
	public static EventDelegate Add (List<EventDelegate> list, Callback callback)
	{
		var del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}

	public static void Execute (List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (var del in list.ToArray()) if (del.isValid) del.callback();
	}

	public static bool IsValid (List<EventDelegate> list)
	{
		return list != null && list.Exists(d => d != null && d.isValid);
	}
}

public class UIRect : MonoBehaviour
{
	public class AnchorPoint
	{
		public Transform target;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();

	// Anchors the sides to the target.
	public void SetAnchor (Transform t)
	{
		leftAnchor = new AnchorPoint { target = t };
		rightAnchor = new AnchorPoint { target = t };
	}
}

public class UIWidget : UIRect
{
	public int width = 100;
	public float alpha = 1f;
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UILabel : UIWidget
{
	public string text;
}

public class UIPanel : UIRect
{
	public float alpha = 1f;
	public float width = 100f;
}

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public Color defaultColor = Color.white;
	public Color hover = Color.white;
	public Color pressed = Color.white;
	public Color disabledColor = Color.white;

	/// <summary>
	/// Runs the list even when the button is disabled, while NGUI's UIButton ignores clicks on a
	/// disabled button.
	/// </summary>
	void OnClick () { EventDelegate.Execute(onClick); }
}

public class UISlider : MonoBehaviour
{
	float mValue;
	public Transform thumb;
	/// <summary>
	/// Only stores the value clamped to 0..1; NGUI's slider also moves the thumb and fires
	/// onChange.
	/// </summary>
	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

// Lays the active children out in a column, one cell apart.
public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	public void Reposition ()
	{
		int row = 0;
		foreach (Transform child in transform)
			if (child.gameObject.activeSelf) child.localPosition = new Vector3(0, -cellHeight * row++, 0);
	}
}

// Nothing scrolls without a renderer: the content just goes back to its start.
public class UIScrollView : MonoBehaviour
{
	public void ResetPosition () { transform.localPosition = Vector3.zero; }
	public void UpdatePosition () { }
}

public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();
	/// <summary>
	/// Joins the list in Awake and leaves it in OnDestroy, where NGUI uses OnEnable and OnDisable.
	/// </summary>
	void Awake () { list.Add(this); }
	void OnDestroy () { list.Remove(this); }
}

// Moves its value from 'from' to 'to' over 'duration' while enabled, in the direction last played.
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	float factor;
	float direction = 1f;

	public void PlayForward () { Play(1f); }
	public void PlayReverse () { Play(-1f); }
	void Play (float dir) { direction = dir; enabled = true; }

	public void ResetToBeginning ()
	{
		factor = direction < 0 ? 1f : 0f;
		Sample(factor);
	}

	void Update ()
	{
		factor = Mathf.Clamp01(factor + direction * Time.deltaTime / duration);
		Sample(factor);
		if (factor == (direction > 0 ? 1f : 0f)) {
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}

	protected abstract void Sample (float f);
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 0f;
	protected override void Sample (float f)
	{
		float a = from + (to - from) * f;
		var panel = GetComponent<UIPanel>();
		if (panel) panel.alpha = a;
		var widget = GetComponent<UIWidget>();
		if (widget) widget.alpha = a;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;
	protected override void Sample (float f) { transform.localScale = from + (to - from) * f; }
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	protected override void Sample (float f) { transform.localPosition = from + (to - from) * f; }
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public Vector3 value;
	/// <summary>
	/// Only the value field changes; NGUI's TweenRotation turns the transform.
	/// </summary>
	protected override void Sample (float f) { value = from + (to - from) * f; }
}

public static class NGUITools
{
	public static GameObject AddChild (GameObject parent, GameObject prefab)
	{
		var go = Object.Instantiate(prefab);
		go.name = prefab.name;
		go.transform.SetParent(parent.transform);
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	public static T AddMissingComponent<T> (GameObject go) where T : Component
	{
		var comp = go.GetComponent<T>();
		return comp != null ? comp : go.AddComponent<T>();
	}
}

public static class Localization
{
	public static string language = "EN";
}

// The event camera: the host hands it presses, clicks, drags and hovers for an object.
public class UICamera : MonoBehaviour
{
	public static void Notify (GameObject go, string funcName, object obj)
	{
		if (go) go.SendMessage(funcName, obj);
	}
}
