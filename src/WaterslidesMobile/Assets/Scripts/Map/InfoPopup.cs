using System;
using UnityEngine;

public class InfoPopup : MonoBehaviour
{
	public TheMap themap;
	public GameObject panel;
	public tk2dTextMesh info_title_text;
	public tk2dTextMesh enter_button_text;
	public ScrollText info_body_text;
	public ScrollText swamp_bucks_text;
	public ScrollText experiance_text;
	public Transform ProgressionWindow;
	
	private bool ProgressionOpen = true;
	
	private bool SPECIAL = false;
	private bool SPECIAL_POPUP = true;
	private bool SPECIAL_NOTENOUGH = true;
	
	public Transform m_PlaySpecial_Play;
	public Transform m_PlaySpecial_NotEnough;
	
	public void Popup(string level_name, int level_icon)
	{
		info_title_text.text = PlayerInfo.LevelRequirements[level_name].DisplayName.ToUpper();
		info_title_text.Commit();
		SPECIAL = false;
		if( level_icon == 2 ) enter_button_text.text = "ENTER HUNT";
		else if( level_icon == 1 ) enter_button_text.text = "ENTER RACE";
		else if( level_icon == 4 ) { enter_button_text.text = "ENTER HUNT"; SPECIAL = true; }
		else if( level_icon == 3 ) { enter_button_text.text = "ENTER RACE"; SPECIAL = true; }
		else enter_button_text.text = "ENTER CAMP";
		
		enter_button_text.Commit();
		
		transform.Translate(new Vector3(-500f, 0, 0));
		ProgressionWindow.Translate(new Vector3(500f, 0, 0));
		
		if(SPECIAL_POPUP) { m_PlaySpecial_Play.Translate(new Vector3(500f, 0, 0)); SPECIAL_POPUP = false; }
		if(SPECIAL_NOTENOUGH) { m_PlaySpecial_NotEnough.Translate(new Vector3(500f, 0, 0)); SPECIAL_NOTENOUGH = false; }
		
		ProgressionOpen = false;
		
		info_body_text.Setup(PlayerInfo.LevelRequirements[level_name].Description);
		
		if (PlayerInfo.LevelRequirements[level_name].EXP_place_1 > 0)
		{
			experiance_text.gameObject.active = true;
			experiance_text.Setup(PlayerInfo.LevelRequirements[level_name].EXP_place_1.ToString());
		}
		else
			experiance_text.gameObject.active = false;
		
		if(PlayerInfo.LevelRequirements[level_name].SwampBucks_place_1 > 0)
		{		
			swamp_bucks_text.gameObject.active = true;
			swamp_bucks_text.Setup(PlayerInfo.LevelRequirements[level_name].SwampBucks_place_1.ToString());
		}	
		else
			swamp_bucks_text.gameObject.active = false;	
		
	}
	
	public void Button_Pressed(string button_name)
	{
		Debug.Log("got button " + SPECIAL_POPUP + " " + SPECIAL_NOTENOUGH);
		if( button_name == "enter_button")
		{
			if(SPECIAL)
			{
				if(SPECIAL_POPUP || SPECIAL_NOTENOUGH) return;
				SPECIAL_POPUP = true;
				m_PlaySpecial_Play.Translate(new Vector3(-500f, 0, 0));
				themap.POPUP = true;	
			}
			else
			{
				info_body_text.Close();
				experiance_text.Close();
				swamp_bucks_text.Close();
		
				themap.FinalLevelSelect();
			}
		}
		else if(button_name == "yes_pay")
		{
			Debug.Log("Got yes pay");
			m_PlaySpecial_Play.Translate(new Vector3(500f, 0, 0));
			SPECIAL_POPUP = false;
			if(PlayerInfo.CajunCoins >= 10)
			{
				PlayerInfo.CajunCoins -= 10;
				DATA.SET("CajunCoins", PlayerInfo.CajunCoins);
				DATA.SaveData();
				
				themap.POPUP = false;
				info_body_text.Close();
				experiance_text.Close();
				swamp_bucks_text.Close();
		
				themap.FinalLevelSelect();
			}
			else
			{
				themap.POPUP = true;
				SPECIAL_NOTENOUGH = true;
				m_PlaySpecial_NotEnough.Translate(new Vector3(-500f, 0, 0));

			}
		}
		else if(button_name == "no_pay")
		{
			SPECIAL_POPUP = false;
			Debug.Log("Got no pay");
			m_PlaySpecial_Play.Translate(new Vector3(500f, 0, 0));
		}
		else if(button_name == "tostore")
		{
			SPECIAL_NOTENOUGH = false;
			m_PlaySpecial_NotEnough.Translate(new Vector3(500f, 0, 0));
			
			Destroy(themap.TheGameManager);
			themap.POPUP = false;
			transform.Translate(new Vector3(500f, 0, 0));
			
			if(!ProgressionOpen)
			{
				ProgressionOpen = true;
				ProgressionWindow.Translate(new Vector3(-500f, 0, 0));
			}
			
			info_body_text.Close();
			experiance_text.Close();
			swamp_bucks_text.Close();
			
			PlayerInfo.Last_Store_Tab = 6;
			LoadingScreen.m.LoadingBegins("Store", false);
		}		
		else if(button_name == "no")
		{
			SPECIAL_NOTENOUGH = false;
			themap.POPUP = false;
			m_PlaySpecial_NotEnough.Translate(new Vector3(500f, 0, 0));
		}
		else if( button_name == "exit_button" )
		{
			if(SPECIAL_POPUP) { m_PlaySpecial_Play.Translate(new Vector3(500f, 0, 0));  SPECIAL_POPUP = false; }
			if(SPECIAL_NOTENOUGH) { m_PlaySpecial_NotEnough.Translate(new Vector3(500f, 0, 0)); SPECIAL_NOTENOUGH = false; }
			
			themap.POPUP = false;
			transform.Translate(new Vector3(500f, 0, 0));
			
			if(!ProgressionOpen)
			{
				ProgressionOpen = true;
				ProgressionWindow.Translate(new Vector3(-500f, 0, 0));
			}
			
			info_body_text.Close();
			experiance_text.Close();
			swamp_bucks_text.Close();
		}
		else if( button_name == "leaderboards_button" )
		{
			#if UNITY_IPHONE
			
			
			if( GameCenterBinding.isGameCenterAvailable() && PlayerInfo.GameCenterConnected == false)
			{
				// these events can happen at any time so listen for them globally
				GameCenterManager.playerAuthenticated += playerAuthenticated;
				GameCenterManager.playerFailedToAuthenticate += playerFailedToAuthenticate;
				
				GameCenterBinding.authenticateLocalPlayer();
			}
			else
			{
		
				themap.POPUP = false;
				transform.Translate(new Vector3(500f, 0, 0));
				Debug.Log("===== SHOW LEADERBOARD :=" + PlayerInfo.selected_level_string);
					
				if( GameCenterBinding.isPlayerAuthenticated() )
				{
					Debug.Log("Showing apple Leaderboard");
					if (PlayerInfo.selected_level_string != String.Empty)
					{
						string str = PlayerInfo.selected_level_string;
						str = str.Replace("'", string.Empty);
						GameCenterBinding.showLeaderboardWithTimeScopeAndCategory(GameCenterLeaderboardTimeScope.GameCenterLeaderboardTimeScopeAllTime, str);
					}
					else
						GameCenterBinding.showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope.GameCenterLeaderboardTimeScopeAllTime);
				}
				else
				{
					Debug.Log("NOT Showing apple Leaderboard, player not authenticated");
				}	
				
				info_body_text.Close();
				experiance_text.Close();
				swamp_bucks_text.Close();
			}
		
		#endif

		}
		else
			Debug.Log("Odd button press");
	}
	
	void playerAuthenticated()
	{
		PlayerInfo.GameCenterConnected = true;
		Debug.Log( "playerAuthenticated" );
		
		// remove the listeners
		GameCenterManager.playerAuthenticated -= playerAuthenticated;
		GameCenterManager.playerFailedToAuthenticate -= playerFailedToAuthenticate;
		
		//Get info for leaderboard
		Button_Pressed("leaderboards_button");
		
	}
	
	
	void playerFailedToAuthenticate( string error )
	{
		PlayerInfo.GameCenterConnected = false;
		Debug.Log( "playerFailedToAuthenticate: " + error );
		
		// remove the listeners
		GameCenterManager.playerAuthenticated -= playerAuthenticated;
		GameCenterManager.playerFailedToAuthenticate -= playerFailedToAuthenticate;
	}
	
	

}
