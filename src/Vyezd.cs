using UnityEngine;

/// <summary>
/// Slides its panel out (forward) and back (reverse) with the TweenPosition on its object.
/// </summary>
public class Vyezd : MonoBehaviour {
	public void StartVyezd () {
		GetComponent<TweenPosition> ().PlayForward ();
	}

	public void StartZaezd () {
		GetComponent<TweenPosition> ().PlayReverse ();
	}
}
