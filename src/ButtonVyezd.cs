using UnityEngine;

public class ButtonVyezd : MonoBehaviour {
	public Vyezd vyezd;
	private bool fi;

	/// <summary>
	/// fi starts false, so the first click calls StartZaezd and the next calls StartVyezd.
	/// </summary>
	void OnClick(){
		if (fi) {
			fi = !fi;
			vyezd.StartVyezd();
			GetComponent<UISprite> ().spriteName = "left_button";
		}
		else {
			fi = !fi;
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
