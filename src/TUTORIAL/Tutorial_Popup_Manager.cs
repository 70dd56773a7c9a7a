/*
 * Owns a set of tutorial popups and offers three ways to show them: DelayedTrigger shows all and
 * closes them after a delay, ForceTrigger shows all until Die is called, and Trigger shows them
 * one at a time, advancing on each new touch. Each path ends with this object destroyed.
 */
using UnityEngine;
using System.Collections;

public class Tutorial_Popup_Manager : MonoBehaviour {
	
	//*** THIS SHOULD BE PUT ON A GO OBJECT TO BE REFERENCED BY SCRIPTS ***//
	

	public Camera m_Camera; //GUI CAMERA
	public GameObject[] Tutorial_Popups;
	
	bool TOUCHED;

	[HideInInspector]
	public bool TRIGGERED;

	void Start() {
		for(int i = 0; i < Tutorial_Popups.Length;i++) {
			Tutorial_Popups[i].SetActiveRecursively(false);	
		}
	}
	
	public void DelayedTrigger(float time) {
		for(int i = 0; i < Tutorial_Popups.Length;i++) {
			Tutorial_Popups[i].SetActiveRecursively(true);
			Tutorial_Popups[i].GetComponent<Tutorial_Popup>().Setup(m_Camera);
		}
		// Overrides the pause each popup's Setup just set, so the game keeps running while these
		// popups show.
		PlayerInfo.PAUSED = false;
		Invoke("DelayTriggered", time);
	}
	
	public void DelayTriggered() {
		for(int i = 0; i < Tutorial_Popups.Length;i++) {
			Tutorial_Popups[i].GetComponent<Tutorial_Popup>().Close();
		}
		Destroy(gameObject);
	}
	
	public void ForceTrigger(bool paused) {
		for(int i = 0; i < Tutorial_Popups.Length;i++) {
			Tutorial_Popups[i].SetActiveRecursively(true);
			Tutorial_Popups[i].GetComponent<Tutorial_Popup>().Setup(m_Camera);
		}
		PlayerInfo.PAUSED = paused;
	}
	
	public void Die() {
		// Removes the object at once rather than at the end of the frame.
		DestroyImmediate(gameObject);
	}
	
	
	
	public void Trigger () {
		TRIGGERED = true;
		StartCoroutine(Triggered());
	}
	
	IEnumerator Triggered() {
		for (int i = 0; i < Tutorial_Popups.Length; i++) {
			Tutorial_Popups[i].SetActiveRecursively(true);
			Tutorial_Popups[i].GetComponent<Tutorial_Popup>().Setup(m_Camera);
			// TOUCHED is cleared before each popup shows; only a touch that begins after that,
			// read by Update from the first touch, advances to the next one.
			TOUCHED = false;
			yield return new WaitForSeconds(0.1f);
			while (!TOUCHED) {
				yield return null;
			}
			Tutorial_Popups[i].GetComponent<Tutorial_Popup>().Close();
			Destroy(Tutorial_Popups[i]);
		}
		Destroy(gameObject);
	}
	
	void Update() {
		if (!TRIGGERED) {
			return;
		}
		int count = Input.touchCount;
		if (count == 0) {
			return;
		}
		Touch touch = Input.GetTouch(0);
		switch (touch.phase) {
			case TouchPhase.Began:
				TOUCHED = true;
				break;
			case TouchPhase.Canceled:
				break;
			case TouchPhase.Ended:
				break;
			case TouchPhase.Moved:
				break;
			case TouchPhase.Stationary:
				break;
			default:
				break;
		}
	}
}
