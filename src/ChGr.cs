/*
 * A list entry that, on a tap that is not a drag, writes its label into the shared MIX selection.
 * Bass, Lead and Pad pick a row; any other label becomes the column while no row is chosen. It
 * then shows the line-selected sprite and half a second later the plain selected sprite. Each
 * frame it removes itself when the MIX flags say the list should close.
 */
using UnityEngine;

public class ChGr : MonoBehaviour {

	/// <summary>
	/// Set by OnDrag when a move exceeds 0.5; a release after a drag only clears it and selects
	/// nothing.
	/// </summary>
	private bool drag;
	public static bool clic=false;
	private bool pressed;
	/// <summary>
	/// -1 means the timer is idle; Update counts only while time is above -0.1.
	/// </summary>
	private float time=-1f;
	public UILabel lab;
	public bool isclone;
	public static int one;

	void OnPress (bool isDown)
	{
		if (!isDown)
		{
			if (!drag)
			{
				time=0;
				MIX.stolbec=null;
				// With time already at 0.5, the next Update switches the sprite at once instead of
				// after half a second.
				if (lab.text==string.Empty){time=0.5f;}
				if (lab.text=="Bass"){MIX.stroka=0;}
				if (lab.text=="Lead"){MIX.stroka=1;}
				if (lab.text=="Pad"){MIX.stroka=2;}
				// Only a label other than Bass, Lead or Pad, with no row already chosen, is stored
				// as the column.
				if(MIX.stroka==-1){
					MIX.stolbec=lab.text;
				}
				gameObject.GetComponent<UISprite>().spriteName="Select_line";
				OnDragOut();
			}
			else
				drag = false;
		}
		else
		{
			OnDragOver();
		}
	}

	void OnDrag (Vector2 delta)
	{
		if (delta.magnitude > 0.5)
		{
			drag = true;
		}
		else
			drag = false;
	}

	void OnDragOver ()
	{
		Press();
	}

	void OnDragOut ()
	{
		Unpress();
	}
	void Press ()
	{
		if (!pressed) {
			
			pressed = true;
		}
	}
	
	void Unpress ()
	{
		if (pressed) {
			
			pressed = false;
		}
	}


	void Update()
	{

		if (time>-0.1){
			time+=Time.deltaTime;
		if (time>=0.5f){
			gameObject.GetComponent<UISprite>().spriteName="Select";
			time=-1;
		}
		}
		


		if(MIX.clic==true && isclone==true){
			// Destroy is called one times, so when one is 0 the object is never removed.
			for (int i=0;i<one;i++){
				Destroy(gameObject);
		}}
		if (MIX.stroka!=-1 || MIX.stolbec=="..")
		{
			for (int i=0;i<one;i++){
				Destroy(gameObject);
			}
		}
		if (MIX.clap==false  && isclone==true){
			for (int i=0;i<one;i++){
				Destroy(gameObject);
			}
		}
	}
}
