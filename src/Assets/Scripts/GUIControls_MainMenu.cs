/*
 * Runs the main menu: it closes any active loading screen when the scene wakes, maps button names
 * to menu sounds and scene loads, and quits the application when the platform back button is
 * pressed.
 */
using UnityEngine;

public class GUIControls_MainMenu : MonoBehaviour {
	
	void Awake(){
		// LoadingScreen.m may not exist when this scene is opened directly, so it is checked
		// before it is used.
		if(LoadingScreen.m!=null)
			LoadingScreen.m.LoadingFinished();
	}
	
	public void Button_Pressed(string button_name){
		switch(button_name){

		case "Play":
			Sound.m.Play("MenuSelect", false);
		
				// Tutorial levels are played while Tutorial_Level is at most MAX_TUTORIAL; after
				// that, Play goes to YourCamp.
				if(PlayerInfo.Tutorial_Level <= PlayerInfo.MAX_TUTORIAL){
					LoadingScreen.m.LoadingBegins("Tutorial",true);
				}else{
					LoadingScreen.m.LoadingBegins("YourCamp",true);
				}

			
			break;
			
			
		case "Options":
			Sound.m.Play("MenuSelect", false);
			LoadingScreen.m.LoadingBegins("Options",false);
			break;
			
		case "About":
			Sound.m.Play("MenuSelect", false);
			LoadingScreen.m.LoadingBegins("About",false);
			break;
			
			
		
			
		
			
		case "facebooktwo":
			
			// This case loads the scene directly, with no menu sound and no loading screen.
			Application.LoadLevel("SocialNetworkingtestScene");
			
		
			break;
			
		
			
		

		case "facebook":
			Debug.Log("FACEBOOK");
			Sound.m.Play("MenuSelect", false);
			SocialNetworkListener.m.PostScore();
			break;
		default:
			break;
		}
	}
	
	void Update(){
		if(GameUtil.BackButtonPressed()){
			Application.Quit();
		}
	}
	
}
