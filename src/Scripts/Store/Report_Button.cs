/*
 * Shows an on or off object: a plain button shows on while pressed and off on exit or release, and
 * a toggle flips on release. A release after a press on it sends Button_Pressed with the object's
 * name to it and its parents.
 */
using UnityEngine;

public class Report_Button : MonoBehaviour {
	public GameObject on;
	public GameObject off;
	public bool toggle = false;

	bool PRESSED = false;
	bool DOWN = false;

	public void ENABLE(bool enable){
		gameObject.SetActiveRecursively(enable);
		if(enable) Toggle(PRESSED);
	}

	public void Toggle(bool pressed){
		PRESSED = pressed;
		if(on != null) on.active = pressed;
		if(off != null) off.active = !pressed;
	}

	void OnCursorDown(int cursor){
		DOWN = true;
		if(!toggle) Toggle(true);
	}

	void OnCursorExit(int cursor){
		DOWN = false;
		if(!toggle) Toggle(false);
	}

	void OnCursorUp(int cursor){
		if(!DOWN) return;
		DOWN = false;
		Toggle(toggle && !PRESSED);
		SendMessageUpwards("Button_Pressed", gameObject.name, SendMessageOptions.DontRequireReceiver);
	}
}
