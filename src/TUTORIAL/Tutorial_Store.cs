/*
 * Drives the store tutorial as a chain: Start shows the trap-tab hint unless the saved level is
 * past MAX_TUTORIAL, and each tap or buy callback removes the current hint and shows the next.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;


public class Tutorial_Store : MonoBehaviour {

	public Tutorial_Popup_Manager Trap_Tab;
	public Tutorial_Popup_Manager Tap_Trap_Icon;
	public Tutorial_Popup_Manager Buy_Trap;
	public Tutorial_Popup_Manager Done;

	// Use this for initialization
	IEnumerator Start () {
		DATA.GET("Tutorial_Level", out PlayerInfo.Tutorial_Level);
		if(PlayerInfo.Tutorial_Level > PlayerInfo.MAX_TUTORIAL) {
			yield break;	
		}
		while(LoadingScreen.ENABLED) {
			yield return null;
		}
		Trap_Tab.ForceTrigger(false);
	}
	
	public void Tapped_Trap_Tab() {
		Trap_Tab.Die();
		Tap_Trap_Icon.ForceTrigger(false);
	}
	
	public void Tapped_Trap_Icon() {
		Tap_Trap_Icon.Die();	
		Buy_Trap.ForceTrigger(false);
	}

	public void Bought_Trap() {
		Buy_Trap.Die();
		StartCoroutine(Finished());
	}
	
	IEnumerator Finished() {
		Done.Trigger();
	
		// Unity reports a destroyed object as null, so this waits for Done's Trigger sequence to
		// destroy it; the level is then set past MAX_TUTORIAL and saved, so Start skips the
		// tutorial afterwards.
		while(Done != null) {
			yield return null;
		}

		PlayerInfo.Tutorial_Level = PlayerInfo.MAX_TUTORIAL + 1;
		Debug.Log("DONE " + PlayerInfo.Tutorial_Level);
		DATA.SET("Tutorial_Level", PlayerInfo.Tutorial_Level);
		DATA.SaveData();

		KONTAGENT.Tutorial_Finished();
	}
}
