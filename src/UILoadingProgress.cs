using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spinner whose TweenScale plays forward on show and in reverse on cancel; onShow fires when the
/// forward tween finishes.
/// </summary>
public class UILoadingProgress : MonoBehaviour
{
    public TweenRotation progress;
    public UIButton mBackgroud;

    public List<EventDelegate> onShow;
    public List<EventDelegate> onCancel;


	void Start ()
	{
	    // Anchors the background to the first UI root so it covers the screen.
	    mBackgroud.GetComponent<UIWidget>().SetAnchor(UIRoot.list[0].transform);

	    // Registers an empty back action so the back key is consumed while loading; OnCancel
	    // removes it.
	    BackButton.AddAction(() =>
	    {
	    });

        var t = GetComponent<TweenScale>();
        EventDelegate.Add(t.onFinished, () =>
        {
            EventDelegate.Execute(onShow);
        });
	}

	public void Close()
	{

	    OnCancel();
	}

	void OnCancel()
	{
	    var t = GetComponent<TweenScale>();
        var go = gameObject;

	    // The show handler is dropped and this one added before the reverse play, so the closing
	    // tween's end fires onCancel alone and then destroys the object.
	    t.onFinished.Clear();
	    EventDelegate.Add(t.onFinished, () =>
	    {
	        EventDelegate.Execute(onCancel);
	        Destroy(go);
	    });

	    BackButton.RemoveLastAction();
        t.PlayReverse();
    }
}
