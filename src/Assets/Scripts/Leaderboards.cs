/*
 * Shows the Game Center all-time leaderboard on start, then drives the in-scene overall/friends
 * tabs and the exit button by touch. Update ray-casts the first touch through GUI_Camera,
 * remembers which button the press began on in hit_name, and passes it to TouchedButton when that
 * press is released over a collider. Button_Toggle switches button visuals and, for the two tabs,
 * clears ScrollText and starts LoadData, which fills the text after a fixed delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class Leaderboards : MonoBehaviour {
	
	public Camera GUI_Camera;
	
	public Button_Info[] button_info;
	public ScrollText Leaderboard_Text;
	
	public tk2dTextMesh Loading_Text;
	
	/// <summary>
	/// OVERALL and FRIENDS mark the selected tab. At most one is true, so picking the selected tab
	/// again does nothing.
	/// </summary>
	bool OVERALL = false;
	bool FRIENDS = false;
	
	/// <summary>
	/// Stores the button key of the current press. It is empty when no press is being tracked.
	/// </summary>
	string hit_name = string.Empty;

	System.Collections.IEnumerator Start () {
		
		Debug.Log("===== SHOW LEADERBOARD :=" + PlayerInfo.selected_level_string );
		
		if(GameCenterBinding.isPlayerAuthenticated()){
		
			Debug.Log("Showing apple Leaderboard");
			
			// The category is the selected level's name with every apostrophe removed. When no
			// level is selected, the board is opened without a category.
			if(PlayerInfo.selected_level_string!=string.Empty){
				
				string levName = PlayerInfo.selected_level_string;
				levName = levName.Replace("'", string.Empty );
			
				GameCenterBinding.showLeaderboardWithTimeScopeAndCategory(GameCenterLeaderboardTimeScope.AllTime, levName );
				
			}else{
			
				GameCenterBinding.showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope.AllTime);
				
			}
			
		}else{
		
			Debug.Log("NOT Showing apple Leaderboard, player not authenticated");
			
		}
		yield return null;
	}
	
	public void Update () {
		// Only the first touch is read, and nothing happens in a frame with no touches.
		if (Input.touchCount == 0){
			return;
		}
		
		Touch touch = Input.GetTouch(0);
		
		
	    RaycastHit hit = new RaycastHit();
		Ray ray = GUI_Camera.ScreenPointToRay(touch.position);

		// The ray reaches 1024 units. A release over empty space falls to the else branch and
		// fires no button.
		if (Physics.Raycast(ray, out hit, 1024f)){
			switch(touch.phase){
			case TouchPhase.Began:
		        // The button key is the collider name up to its first underscore, so "overall_on"
		        // gives "overall".
		        hit_name = hit.transform.name.Split('_')[0];
				Button_Toggle(hit_name);
				break;
			case TouchPhase.Canceled:
			case TouchPhase.Ended:
				if(!string.IsNullOrEmpty(hit_name)){
					TouchedButton(hit_name);
				}
				break;
			case TouchPhase.Moved:
				if(!string.IsNullOrEmpty(hit_name)){
			        // Sliding onto another collider restores the pressed button's look and drops
			        // the press. Sliding onto empty space keeps it.
			        if(hit.transform.name.Split('_')[0] != hit_name){
						Button_Toggle(hit_name);
						hit_name = string.Empty;
					}
				}
				break;
			}
		}else{
			switch(touch.phase){
			case TouchPhase.Began:
				hit_name = string.Empty;
				break;
			case TouchPhase.Canceled:
			case TouchPhase.Ended:
				break;
			case TouchPhase.Moved:
				break;
			}
		}
		
	}
	
	private void TouchedButton(string button_name){
	
		
		
		// This first toggle undoes the pressed look set when the touch began.
		Button_Toggle(button_name);
		
		switch(button_name){
		case "exit":
			Sound.m.Play("MenuSelect",false);
			LoadingScreen.ENABLED = false;
			Destroy(gameObject);
			break;
		default:
			// Other buttons are toggled a second time. For tabs that are already selected,
			// Button_Toggle changes nothing.
			Button_Toggle(button_name);
			break;
		}
		
	}
	
	private void Button_Toggle(string button_name){
	
	Debug.Log("Toggle a button: " + button_name );
	
		// Only the first button_info entry with a matching name is changed, because of the break
		// after the switch.
		foreach(Button_Info button in button_info){
		
			if(button_name == button.name){
			
				switch(button_name){
				case "overall":
				
					// Each tab acts only when it is not already selected. It swaps its own on/off
					// objects, clears the text, shows the loading label, resets the other buttons
					// and starts loading its data.
					if(!OVERALL){
						OVERALL = true;
						FRIENDS = false;
						button.on.active  =! button.on.active;
						button.off.active =! button.off.active;
						
						Leaderboard_Text.Close();
						Loading_Text.gameObject.active = true;
						
						TurnAllOtherButtonsOff("overall");
						
						StartCoroutine(LoadData("overall"));
						
					}
					break;
				case "friends":
					if(!FRIENDS){
						
						OVERALL = false;
						FRIENDS = true;
						button.on.active  =! button.on.active; 
						button.off.active =! button.off.active;
						
						Leaderboard_Text.Close();
						Loading_Text.gameObject.active = true;
						TurnAllOtherButtonsOff("friends");
						
						StartCoroutine(LoadData("friends"));
					}
					break;
				default:
					// Ordinary buttons flip pressed and show the on or off object to match.
					button.pressed =! button.pressed;
					button.on.active  = button.pressed;
					button.off.active =!button.pressed;
					break;
				}
				break;
			}
			
		}
		
	}
	
	private void TurnAllOtherButtonsOff(string button_name){
		
		// Every other button shows its off object. Their pressed flags are not changed.
		foreach(Button_Info button in button_info){
			
			if(button_name != button.name)
			{
			
				button.on.active  = false;
				button.off.active = true;
			}
		}
		
	}
	
	
	
	private System.Collections.IEnumerator LoadData(string connection_data)
	{
		// The loading label stays visible for three seconds before the fixed text replaces it.
		yield return new WaitForSeconds(3);
		
		Loading_Text.gameObject.active = false;
		
		if(connection_data == "overall")
		{
			// The four strings fill the rank, name, time and score columns, one line per entry.
			Leaderboard_Text.Setup("1\n2\n3"
				, "Alex Moreno\nSam Lastname \n"
				,"00:00\n00:00\n2:15"
				,"53345345\n234324\n43234");
		}
		else
		{
			Leaderboard_Text.Setup("1\n2\n3\n4\n5"
				,"Alex\nSam \n"
				,"0:00\n0:00\n2:15"
				,"53345345\n234324\n43234");
		}
	}
}
