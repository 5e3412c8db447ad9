/*
 * Calls StartZaezd on vyezd when pressed and does nothing on release.
 */
using UnityEngine;

public class ButtonZaezd : MonoBehaviour {
	public Vyezd vyezd;

	void OnPress(bool isDown){
		if (!isDown) {
			
			
		}
		else {
			vyezd.StartZaezd();
		}
	}
}
