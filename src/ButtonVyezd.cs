using UnityEngine;

public class ButtonVyezd : MonoBehaviour {
	public Vyezd vyezd;
	private bool isIn;

	/// <summary>
	/// isIn starts false, so the first click calls StartZaezd and the next calls StartVyezd.
	/// </summary>
	void OnClick(){
		if (isIn) {
			isIn = !isIn;
			vyezd.StartVyezd();
			GetComponent<UISprite> ().spriteName = "left_button";
		}
		else {
			isIn = !isIn;
			vyezd.StartZaezd();
			GetComponent<UISprite> ().spriteName = "right_button";
		}

	}

	void Update(){
		if (Input.GetKeyDown (KeyCode.Return) || Input.GetKeyDown("return"))
		{
			OnClick ();
		}
	}
}
