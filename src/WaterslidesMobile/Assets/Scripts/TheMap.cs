/*
 * Drives the level map screen. Update raycasts the first touch through GUI_Camera against layer 10
 * and sends OnMouseDown, OnMouseUp and OnMouseExit to the buttons it hits. A drag that starts off
 * every button pans instead, moving the character controller by the world-space delta while no
 * popup is open. POPUP is shared with InfoPopup, CampButton and LevelSelector and blocks panning
 * and their clicks. MOVED and Unlocked_Level tell LevelSelector to refresh its markers.
 * Button_Pressed handles the unlock purchase, store, camp and help buttons, and the selection
 * methods hand off to InfoPopup or LoadingScreen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TheMap : MonoBehaviour
{
	public CharacterController m_CharacterController;
	public GameObject TheGameManager;
	public InfoPopup Info_Popup;
	public Transform Camp_Popup;
	
	public HelpPopup Help_Popup;
		
	public Transform m_Unlock_Button;
	public Transform m_Unlock_Popup;
	public Transform m_Unlock_NotEnough;
	
	/// <summary>
	/// Set while a level, camp or help popup is open; Update skips panning, and CampButton and
	/// LevelSelector ignore clicks, while it is true.
	/// </summary>
	public bool POPUP;
	
	private bool CAMP_SELECT;
	
	private Vector3 previous_position;
	/// <summary>
	/// True on frames the map was panned, and also after an unlock purchase or when Help closes a
	/// level popup; LevelSelector reads it to reset locked labels and apply Unlocked_Level.
	/// </summary>
	public bool MOVED = false;
	
	
	public string selected_level_name = "YourCamp";
	private int selected_level_icon;
	/// <summary>
	/// Level just bought with coins; the matching LevelSelector clears it after unlocking its
	/// marker.
	/// </summary>
	public string Unlocked_Level = string.Empty;

	/// <summary>
	/// Loads TheMap_Small additively, then after one frame closes the help and info popups and
	/// hides the leaderboards button.
	/// </summary>
	private IEnumerator Start ()
	{
		Resources.UnloadUnusedAssets();
		String levelname = "TheMap_Small";
		Application.LoadLevelAdditiveAsync(levelname);
		yield return null;
		Help_Popup.Close();
		Info_Popup.Button_Pressed("exit_button");
		GameObject.Find("Button_leaderboards").SetActiveRecursively(false);
	}
	
	void Update()
	{
		// Input is ignored while the loading screen is up.
		if(LoadingScreen.ENABLED) return;
		
		float deltax = 0.0f;
		float deltay = 0.0f;
		if(Input.touchCount != 0)
		{
			Touch t = Input.GetTouch(0);
			
			RaycastHit hit = new RaycastHit();
			
			touch_position = t.position;
			Ray r = GUI_Camera.ScreenPointToRay(t.position);
			if( Physics.Raycast(r, out hit, Mathf.Infinity, 1<<10) )
			{
				switch(t.phase)
				{
				case TouchPhase.Began:
					// hit_name remembers the button the press began on; a null or empty hit_name
					// means the touch is a pan.
					hit_name = hit.transform.name;
					hit_transform = hit.transform;
					hit.transform.gameObject.SendMessage("OnMouseDown");
					break;
				case TouchPhase.Canceled:
				case TouchPhase.Ended:
					// The release goes to whatever is under the finger now, but only if the press
					// began on a button and hasn't been cancelled by sliding off.
					if(!string.IsNullOrEmpty(hit_name))
						hit.transform.gameObject.SendMessage("OnMouseUp");
					break;
				case TouchPhase.Moved:
					if(!string.IsNullOrEmpty(hit_name))
					{
						// Sliding onto a different button cancels the press: the original button
						// gets OnMouseExit, and panning starts from the next Moved frame.
						if(hit.transform.name != hit_name)
						{
							hit_transform.gameObject.SendMessage("OnMouseExit");
							hit_name = string.Empty;
						}
					}
					else
					{
						// Previous minus current world position: a finger moving 1 world unit
						// right gives deltax = -1, which is passed to Move.
						deltax = GUI_Camera.ScreenToWorldPoint(previous_position).x - GUI_Camera.ScreenToWorldPoint(touch_position).x;
						deltay = GUI_Camera.ScreenToWorldPoint(previous_position).y - GUI_Camera.ScreenToWorldPoint(touch_position).y;
					}
					break;
				default:
					break;
				}
			}
			else
			{
				switch(t.phase)
				{
				case TouchPhase.Began:
					// A press that starts off every button pans from its first Moved frame.
					hit_name = string.Empty;
					break;
				case TouchPhase.Canceled:
				case TouchPhase.Ended:
					break;
				case TouchPhase.Moved:
					if(!string.IsNullOrEmpty(hit_name))
					{
						hit_transform.gameObject.SendMessage("OnMouseExit");
						hit_name = string.Empty;
					}
					else
					{
						deltax = GUI_Camera.ScreenToWorldPoint(previous_position).x - GUI_Camera.ScreenToWorldPoint(touch_position).x;
						deltay = GUI_Camera.ScreenToWorldPoint(previous_position).y - GUI_Camera.ScreenToWorldPoint(touch_position).y;
					}
					break;
				default:
					break;
				}
			}
			
			touch_position = t.position;
		}
		
		if(!POPUP)
		{
			
			if(deltax != 0 || deltay != 0)
			{
				MOVED = true;
				m_CharacterController.Move(new Vector3(deltax, deltay, 0));
		
			
				// Panning parks the unlock button and popup out of view at local x = 100.
				m_Unlock_Button.localPosition =  new Vector3(100f, 0 , 0);
				m_Unlock_Popup.localPosition =  new Vector3(100f, 0 , 0);		
			}
			else
			{
				MOVED = false;	
			}
			
			
		}
		
		// Copied every frame, so the first Moved frame measures from the Began position, and no
		// distance carries over from an earlier touch.
		previous_position = touch_position;
		
		// The platform back button acts as the Camp button.
		if(GameUtil.BackButtonPressed()) Button_Pressed("Camp");
	}
	
	private string hit_name;
	private Transform hit_transform;
	private Vector3 touch_position;
	public Camera GUI_Camera;
	
	/// <summary>
	/// Stores the choice, also in PlayerInfo.selected_level_string, which InfoPopup uses for the
	/// leaderboard, then opens the info popup.
	/// </summary>
	public void LevelSelect(string level_name, int level_icon)
	{
		Debug.Log("LEVEL SELECT " + level_name);
		selected_level_icon = level_icon;
		selected_level_name = level_name;
		PlayerInfo.selected_level_string = selected_level_name;
		POPUP = true;
		Info_Popup.Popup(selected_level_name, selected_level_icon);
	}
	
	/// <summary>
	/// The camp popup is shown by sliding it 500 units left; its No and Yes buttons slide it back.
	/// </summary>
	public void CampSelect()
	{
		POPUP = true;
		CAMP_SELECT = true;
		selected_level_name = "YourCamp";
		Camp_Popup.Translate(new Vector3(-500f, 0, 0));
	}
	
	/// <summary>
	/// Reached from InfoPopup's enter or pay buttons; it is ignored while the loading screen is up.
	/// </summary>
	public void FinalLevelSelect()
	{
		if(LoadingScreen.ENABLED) return;
		POPUP = false;
		LoadingScreen.m.LoadingBegins(selected_level_name, true);

	}

	public void Button_Pressed(string button_name)
	{
		if(LoadingScreen.ENABLED) return;
		
		if(!POPUP)	//This is a Press whilst not in a level popup
		{
			if( button_name == "unlock")
			{
				Debug.Log("UNLOCKING");
				// Places the unlock popup at a fixed offset from the unlock button, which
				// LevelSelector moved next to the locked marker, then parks the button out of
				// view.
				m_Unlock_Popup.position = m_Unlock_Button.position + new Vector3(0.2807217f, -0.399794f, 0f);
				m_Unlock_Button.localPosition = new Vector3(100f, 0f, 0f);
			}		
			else if( button_name == "yes")
			{
				// Unlocking costs 20 Cajun Coins; a level that is already owned only closes the
				// popup and nothing is charged.
				if( PlayerInfo.CajunCoins >= 20)
				{
					if(PlayerInfo.PlayerOwnedItems.ContainsKey(selected_level_name))
					{
						m_Unlock_Popup.localPosition = new Vector3(100f, 0f, 0f);
						return;
					}
					
					PlayerInfo.PlayerOwnedItems.Add(selected_level_name, "1");
					string passed = string.Empty;
					
					// Owned items are saved as one string of key:value pairs, each ending in a
					// pipe; two entries A and B give A:1|B:1| in enumeration order.
					foreach(KeyValuePair<string, string> i in PlayerInfo.PlayerOwnedItems)
					{
						passed += i.Key + ":" + i.Value + "|";
					}
					
					DATA.SET("PlayerOwnedItems", passed);	
					// Unlocked_Level together with MOVED = true lets the matching LevelSelector
					// restore its marker on its next Update.
					Unlocked_Level = selected_level_name;
					MOVED = true;
					m_Unlock_Popup.localPosition = new Vector3(100f, 0f, 0f);
					PlayerInfo.CajunCoins -= 20;
					DATA.SET("CajunCoins", PlayerInfo.CajunCoins);
					DATA.SaveData();
					
				}
				else
				{
					// With too few coins, the not-enough panel takes the unlock popup's place.
					m_Unlock_NotEnough.localPosition = m_Unlock_Popup.localPosition;
					m_Unlock_Popup.localPosition = new Vector3(100f, 0f, 0f);
				}
			}
			else if( button_name == "no")
			{
				m_Unlock_Popup.localPosition = new Vector3(100f, 0f, 0f);
				m_Unlock_NotEnough.localPosition = new Vector3(100f, 0f, 0f);
			} else if(button_name == "tostore")
			{
				// Destroys the game manager object and closes the level popup before loading the
				// store.
				Destroy(TheGameManager);
				PlayerInfo.Last_Store_Tab = 6;
				Info_Popup.Button_Pressed("exit_button");
				LoadingScreen.m.LoadingBegins("Store", false);
			}
		}
		else if( POPUP ) //This is a button press whilst in a level popup
		{
			if( button_name == "Close")
			{
				POPUP = false;
				Help_Popup.Close();
			}
			else if( button_name == "No") 
			{
				POPUP = false;
				Camp_Popup.Translate(new Vector3(500f, 0, 0));
			}
			else if( button_name == "Yes")
			{
				POPUP = false;
				Camp_Popup.Translate(new Vector3(500f, 0, 0));
				if(selected_level_name == "YourCamp")
				{
					Destroy(TheGameManager);
				}
				Info_Popup.Button_Pressed("exit_button");
				LoadingScreen.m.LoadingBegins(selected_level_name, true);
			}			
		}
		
		// Camp and Help are handled whether or not a popup is open.
		if( button_name == "Camp")
		{
			Destroy(TheGameManager);
			Info_Popup.Button_Pressed("exit_button");
			Help_Popup.Close();
			LoadingScreen.m.LoadingBegins("YourCamp", true);
		}
		else if( button_name == "Help")
		{
			// Help closes an open level popup first, and slides the camp popup back if CampSelect
			// had set CAMP_SELECT.
			if(POPUP)
			{
				Info_Popup.Button_Pressed("exit_button");
				MOVED = true;
			}
			if(CAMP_SELECT)
			{
				CAMP_SELECT = false;
				Camp_Popup.Translate(new Vector3(500f, 0, 0));
			}
			Help_Popup.Open();
			// POPUP stays set while help is showing; its Close button clears it.
			POPUP = true;
		}
	}
}
