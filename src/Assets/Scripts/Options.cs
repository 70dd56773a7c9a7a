/*
 * Runs the options screen. It shows the version number, mirrors the dual-stick setting on its
 * toggle button, and handles exit, full data reset and dual-stick switching, with the back button
 * treated as exit.
 */
using UnityEngine;
using System.Collections;

public class Options : MonoBehaviour {

	public Camera GUI_Camera;
	
	public tk2dTextMesh Version_Number;
	
	public Report_Button Dualsticks;
	
	System.Collections.IEnumerator Start () {
		
		int current_version = 0;
		DATA.GET("current_version", out current_version);
		
		// The version text is the saved current_version, a dot, and PlayerInfo.BUILD.
		Version_Number.text = current_version.ToString() + "." + PlayerInfo.BUILD;
		Version_Number.Commit();
		
		if(PlayerInfo.DUALSTICKS){
			Dualsticks.Toggle(true);
		}
		
		yield return null;
	}
	
	void Button_Pressed(string button_name){
		switch(button_name){
		case "exit":
			Sound.m.Play("MenuSelect",false);
			Application.LoadLevelAsync("MainMenu");
			break;
			
		case "reset":
			Sound.m.Play("MenuSelect",false);
			
			// Every other GameObject is destroyed at once. This object is destroyed at the end of
			// the frame, so the rest of this case still runs.
			foreach(GameObject go in FindObjectsOfType(typeof(GameObject))) 
			{ 
				if (go != gameObject) 
				{ 
					DestroyImmediate(go); 
				}
			}
			
			Destroy(gameObject);
			
			// Saved data is reset before the splash scene loads.
			DATA.RESET();
			Application.LoadLevelAsync("SplashScreens");
			break;
		case "dualsticks":
			// The saved value is the opposite of the current flag: 0 when dual sticks were on, 1
			// when they were off. The flag is then flipped to match and saved.
			if(PlayerInfo.DUALSTICKS){
				DATA.SET("DUALSTICKS",0);
			}else{
				DATA.SET("DUALSTICKS",1);
			}
			
			PlayerInfo.DUALSTICKS =! PlayerInfo.DUALSTICKS;
			
			DATA.SaveData();
			
			break;
		default:
			
			break;
		}
	}
	
	void Update(){
		if(GameUtil.BackButtonPressed()){
			Button_Pressed("exit");
		}
	}
}
