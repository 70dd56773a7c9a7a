/*
 * Runs the hunting tutorial as one coroutine: each stage shows a Tutorial_Popup_Manager with
 * ForceTrigger, polls the GatorHunting_Controller every frame until the player does the step, then
 * removes the popup with Die. Stages go from nearing a trap spot, entering it, opening bait choice
 * and picking bait, to finding, shooting and tapping a gator, ending with two timed hints. The
 * public flags record progress; being public, setting one elsewhere also ends its wait.
 */
using UnityEngine;
using System.Collections;

public class Tutorial_Hunt : MonoBehaviour {

	public Camera GUI_Camera;

	public GatorHunting_Controller Gator_Hunting_Controller;

	public Tutorial_Popup_Manager Initial_Popup;
	public Tutorial_Popup_Manager Find_A_Trap_Location;
	public Tutorial_Popup_Manager Go_To_Trap_Location;
	public Tutorial_Popup_Manager Tap_On_Symbol;
	public Tutorial_Popup_Manager Select_A_Trap;
	public Tutorial_Popup_Manager Find_More_Locations;
	public Tutorial_Popup_Manager Follow_Arrow;
	public Tutorial_Popup_Manager Shoot_Gator;
	public Tutorial_Popup_Manager Tap_Gator;
	public Tutorial_Popup_Manager More_Traps;
	public Tutorial_Popup_Manager More_Gators;

	
	public bool FOUND_TRAP_LOCATION;
	public bool ENTERED_TRAP_AREA;
	public bool TAPPED_SYMBOL;
	public bool SELECTED_TRAP;
	public bool ARROW_POPUP;
	public bool GATOR_ON_SCREEN;
	public bool GATOR_DEAD;
	public bool TAP_GATOR;

	/// <summary>
	/// Falls back to the object named GUI Camera and hands it to every popup manager, which passes
	/// it on to its popups' scroll texts.
	/// </summary>
	void Awake() {
		if (GUI_Camera == null) {
			var cam = GameObject.Find("GUI Camera");
			if(cam != null) {
				GUI_Camera = cam.GetComponent<Camera>();
			}
			else {
				Debug.Log("COULD NOT FIND CAMERA");
			}
		}
		if(GUI_Camera != null) {
			Initial_Popup.m_Camera = GUI_Camera;
			Find_A_Trap_Location.m_Camera = GUI_Camera;
			Go_To_Trap_Location.m_Camera = GUI_Camera;
			Tap_On_Symbol.m_Camera = GUI_Camera;
			Select_A_Trap.m_Camera = GUI_Camera;
			Find_More_Locations.m_Camera = GUI_Camera;
			Follow_Arrow.m_Camera = GUI_Camera;
			Shoot_Gator.m_Camera = GUI_Camera;
			Tap_Gator.m_Camera = GUI_Camera;
			More_Traps.m_Camera = GUI_Camera;
			More_Gators.m_Camera = GUI_Camera;
		}
	}

	IEnumerator Start () {
		while(LoadingScreen.ENABLED) {
			yield return null;
		}
		



		//INTRODUCTION AND INSTRUCTIONS ARROW
		Initial_Popup.DelayedTrigger(6.0f);
		// Initial_Popup closes itself after 6 s, so the next hint appears while it is still up for
		// about 3 s.
		yield return new WaitForSeconds(3.0f);
		
		Find_A_Trap_Location.ForceTrigger(false);
		while(!FOUND_TRAP_LOCATION) {
			foreach(GameObject trap in Gator_Hunting_Controller.trapTriggers) {
				// Horizontal squared distance: y is dropped and 6.5 is squared to 42.25 to avoid a
				// square root; any trap within 6.5 units counts.
				var look = trap.transform.position - Gator_Hunting_Controller.playerBoat.gameObject.transform.position;
				look.y = 0;
				var distance = look.sqrMagnitude;	
				
				if(distance < 6.5f * 6.5f) {
					FOUND_TRAP_LOCATION = true;
				}
			}
			yield return null;
		}
		Find_A_Trap_Location.Die();

		Go_To_Trap_Location.ForceTrigger(false);
		while(!ENTERED_TRAP_AREA) {
			foreach(GameObject trap in Gator_Hunting_Controller.trapTriggers) {
				var look = trap.transform.position - Gator_Hunting_Controller.playerBoat.gameObject.transform.position;
				look.y = 0;
				var distance = look.sqrMagnitude;	
				
				// Same test with a 3-unit radius (9 when squared) marks the boat as inside a trap
				// area.
				if(distance < 3.0f * 3.0f) {
					ENTERED_TRAP_AREA = true;
				}
			}
			yield return null;
		}
		Go_To_Trap_Location.Die();

		
		Tap_On_Symbol.ForceTrigger(false);
		// This stage ends once the controller's state becomes ChoosingBait.
		while(Gator_Hunting_Controller.m_GameState != GameState.ChoosingBait) {
			yield return null;
		}
		Tap_On_Symbol.Die();

		
		Select_A_Trap.ForceTrigger(false);
		while(!SELECTED_TRAP) {
			// Waits for a tapped object with a tk2dSprite and a non-empty bait list; any sprite
			// whose id differs from firstBaitID counts as a selection.
			if(Gator_Hunting_Controller.tapObj != null) {
				var spr = Gator_Hunting_Controller.tapObj.GetComponent<tk2dSprite>();
				if(spr == null) {
					yield return null;
					continue;
				}
				if(Gator_Hunting_Controller.baitSprites.Length == 0) {
					Debug.Log("Is zero");
					yield return null;
					continue;
				}
				Debug.Log("Got an object");
				if(spr.spriteId - Gator_Hunting_Controller.firstBaitID != 0) {
					Debug.Log(" Is tap object");
					SELECTED_TRAP = true;
										
				}
				else {
					Debug.Log(" Is nottap object");
				}
			}

			yield return null;
		}
		Select_A_Trap.Die();

		//WAIT LONGER
		Find_More_Locations.ForceTrigger(false);
		yield return new WaitForSeconds(5.0f);
		Find_More_Locations.Die();

		//SHOW THE ARROW!
		while(!ARROW_POPUP && !GATOR_ON_SCREEN) {
			// Checks gators caught in the player's traps: one at 6.5 or more units away brings up
			// the arrow hint, one within 3 units skips it; between the two radii the loop keeps
			// waiting.
			foreach (trapGator trap in Gator_Hunting_Controller.traps) {
				if(trap.gatorType == gatorTypes.none) continue;
				if(trap.trapState != trapStatesEnum.myGator) continue;

				var look = trap.mainObj.transform.position - Gator_Hunting_Controller.playerBoat.gameObject.transform.position;
				look.y = 0;

				var distance = look.sqrMagnitude;	
				if(distance >= 6.5f * 6.5f) {
					ARROW_POPUP = true;
				}
				else if(distance < 3.0f * 3.0f) {
					GATOR_ON_SCREEN = true;
				}
			}
			yield return null;
		}

		if(ARROW_POPUP) {
			Follow_Arrow.ForceTrigger(false);
			while(!GATOR_ON_SCREEN) {
				// This loop checks for nulls and ignores trapState, so any trap with a gator
				// within 3 units ends it.
				foreach (trapGator trap in Gator_Hunting_Controller.traps) {
					if(trap.gatorType == gatorTypes.none) continue;
			
					if(Gator_Hunting_Controller.playerBoat != null && trap.mainObj != null) {
						var look = trap.mainObj.transform.position - Gator_Hunting_Controller.playerBoat.gameObject.transform.position;
						look.y = 0;
				
						var distance = look.sqrMagnitude;	
						if(distance < 3.0f * 3.0f) {
							GATOR_ON_SCREEN = true;
						}
					}
				}
				yield return null;
			}
			Follow_Arrow.Die();
		}
		
		//SHOOT THE GATOR POPUP
		Shoot_Gator.ForceTrigger(false);
		while(!GATOR_DEAD) {			
			// Ends when any caught gator's gatorScript reports the died state.
			foreach (trapGator trap in Gator_Hunting_Controller.traps) {
				if(trap.gatorType == gatorTypes.none) continue;
				if(trap.trapState != trapStatesEnum.myGator) continue;
				
				var gatr = trap.mainObj.GetComponent<gatorScript>();
				if(gatr == null) continue;
				
				if(gatr.state == gatorScript.gatorStates.died) {
					GATOR_DEAD = true;
				}
			}
			yield return null;
		}
		Shoot_Gator.Die();
		
		//TAP THE GATOR
		Tap_Gator.ForceTrigger(false);
		// Ends when the tapped object is the spriteArrow of any trap.
		while(!TAP_GATOR) {
			if(Gator_Hunting_Controller.tapObj == null) {
				yield return null;
			}
			else {
				var spr = Gator_Hunting_Controller.tapObj.GetComponent<tk2dSprite>();
				if(spr == null) {
					yield return null;
				}
				else {
					
					foreach (trapGator trap in Gator_Hunting_Controller.traps) {
						if(Gator_Hunting_Controller.tapObj == trap.spriteArrow) {
							TAP_GATOR = true;	
						}
					}
					yield return null;
				}
			}
		}
		Tap_Gator.Die();
		
		//MORE TRAPS
		More_Traps.ForceTrigger(false);
		// Each of the last two hints stays up for 3 s before Die removes it.
		yield return new WaitForSeconds(3.0f);
		More_Traps.Die();

		//MORE GATORS
		More_Gators.ForceTrigger(false);
		yield return new WaitForSeconds(3.0f);
		More_Gators.Die();


	}
}
