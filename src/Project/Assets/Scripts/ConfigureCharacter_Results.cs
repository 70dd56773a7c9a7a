/*
 * Shows the end-of-level results screen. Start waits for the character generator, builds the
 * player's character with the equipped gun, and fills in the stats panel for the level type while
 * destroying the other panels. It then credits and saves the run's profits and starts
 * ExperienceGained, which feeds SwamperExperience into Experience over several frames and levels
 * up as it goes. While that counting runs, BUSYCOUNTING makes Button_Pressed ignore input. The
 * navigation buttons call ResetGatorInfo to clear the run's results before loading the next scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ConfigureCharacter_Results : MonoBehaviour {
	public Camera GUI_Camera_one;
	public Camera GUI_Camera_two;
	public GameObject Option_Prefab;
	public GameObject Not_Owned_Prefab;
	public GameObject Tab_Prefab;
	public Transform CharacterPosition;
	private GameObject character;
	private CharacterGenerator generator;
	public ScaleHealth experiance_bar;
	public ScrollText GatorProfits_Text;
	public ScrollText SwamperExperience_Text;
	public GameObject HuntingOnly;
	public ScrollText GatorsCaught_Text;
	public ScrollText BiggestGatorLength_Text;
	public ScrollText BiggestGatorWeight_Text;
	public GameObject RacingOnly;
	public ScrollText BestTime_text;
	public GameObject TutorialOnly;
	public ScrollText Tutorial_GatorsCaught_Text;
	public ScrollText Tutorial_BiggestGatorLength_Text;
	public ScrollText Tutorial_BiggestGatorWeight_Text;
	private GameObject my_Gun_GameObject;
	private Vector3 touch_position;
	private string Current_Animation_Name = "gun_idle";

	public tk2dTextMesh m_Level_Text;
	/// <summary>
	/// Starts at -1 so the first Update sees a difference from any real level and writes the label.
	/// </summary>
	private int m_Level = -1;
	/// <summary>
	/// True only while ExperienceGained is counting; Button_Pressed returns early while it is set.
	/// </summary>
	private bool BUSYCOUNTING;
	public GameObject LevelGained;


	IEnumerator Start(){
		// Captured before any waiting; it is reported later as a 1-based place (MyPlace+1).
		int MyPlace = PlayerInfo.MyPlace;
		while(!CharacterGenerator.ReadyToUse){
			yield return null;
		}
		

		
		// An index within the owned list picks that character; otherwise the default config is
		// used for both arguments.
		if(PlayerInfo.CurrentCharacterIndex <= (PlayerInfo.PlayerOwnedCharacters.Count-1)){
			generator= CharacterGenerator.CreateWithConfig("cc-",PlayerInfo.PlayerOwnedCharacters[PlayerInfo.CurrentCharacterIndex],PlayerInfo.DefaultCharacterConfig);
		}else{
			generator= CharacterGenerator.CreateWithConfig("cc-",PlayerInfo.DefaultCharacterConfig,PlayerInfo.DefaultCharacterConfig);
		}
		
		// UpdateConfig has to finish first, because EquipGun searches the generated character for
		// its hand bone.
		yield return StartCoroutine(UpdateConfig());
		EquipGun();
		
		// The panels are filled only after the loading screen has fully closed.
		if(LoadingScreen.m != null){
			LoadingScreen.m.LoadingFinished();
			while(LoadingScreen.ENABLED){
				yield return null;
			}
		}
		
		RacingOnly.transform.Find("Button_Leaderboard").gameObject.SetActiveRecursively(false);	
		HuntingOnly.transform.Find("Button_Leaderboard").gameObject.SetActiveRecursively(false);	
		
		// Exactly one panel survives: Tutorial keeps TutorialOnly, GatorHunting keeps HuntingOnly,
		// and every other level type is treated as racing.
		if(PlayerInfo.Level_Type ==LevelType.Tutorial){
			// TUTORIAL
			
			Tutorial_GatorsCaught_Text.Setup(PlayerInfo.caughtGators.Count.ToString());
			Tutorial_BiggestGatorLength_Text.Setup(PlayerInfo.BiggestGatorLength);
			Tutorial_BiggestGatorWeight_Text.Setup(PlayerInfo.BiggestGatorWeight);
			
			Destroy(HuntingOnly);
			Destroy(RacingOnly);
		}else{
			Destroy(TutorialOnly);
			if(PlayerInfo.Level_Type ==LevelType.GatorHunting){
				// HUNTING
				Debug.Log("caught "+PlayerInfo.caughtGators.Count.ToString());
				GatorsCaught_Text.Setup(PlayerInfo.caughtGators.Count.ToString());
				BiggestGatorLength_Text.Setup(PlayerInfo.BiggestGatorLength);
				BiggestGatorWeight_Text.Setup(PlayerInfo.BiggestGatorWeight);
				Destroy(RacingOnly);
			}else{
				// RACING
				BestTime_text.Setup(PlayerInfo.BestTime);
				Destroy(HuntingOnly);
			}
		}
		
		// Profits are credited and saved here, so zeroing GatorProfits in ResetGatorInfo later
		// loses nothing.
		PlayerInfo.SwampBucks += PlayerInfo.GatorProfits; 
		DATA.SET("SwampBucks",PlayerInfo.SwampBucks);
		
		string profit_string = PlayerInfo.GatorProfits == 0 ? "0" : string.Empty;
		int profits = PlayerInfo.GatorProfits;
		int decimal_place = 1;
		// Digits are peeled off from the least significant end, with a comma added after every
		// third digit while more remain. For 12345: 5, 4, then 3 completes a group and 12 remains,
		// giving ",345"; then 2 and finally 1, giving "12,345". Zero gives "0".
		while(profits > 0){
			if(profits > 9){
				int temp_profits = (profits - ((profits/10)*10));
				profit_string = temp_profits + profit_string;
				profits -= temp_profits;
				profits /= 10;
				if(decimal_place == 3){
					if(profits > 0){
						profit_string = "," + profit_string;
					}
					decimal_place = 1;
				}else{
					decimal_place++;
				}
			}else{
				profit_string = profits + profit_string;
				profits = 0;
			}
		}
		
		GatorProfits_Text.Setup("$" + profit_string);
		// A level missing from the table, such as one past the last entry, shows 0 experience;
		// ExperienceGained then only empties the bar.
		if(!PlayerInfo.ExperienceTable.ContainsKey(PlayerInfo.Level)){
			SwamperExperience_Text.Setup("0");
		}else{
			SwamperExperience_Text.Setup(PlayerInfo.SwamperExperience.ToString());
		}
		// This is not awaited, so the analytics call below runs while the bar is still animating.
		StartCoroutine(ExperienceGained());
		
		// "_"[0] is the underscore char; only names with at least two parts are reported, using
		// the first two parts.
		string[] level_name_info = PlayerInfo.CurrentPlayLevel.Split("_"[0]);
		if(level_name_info.Length < 2){
			yield break;
		}
		KONTAGENT.Complete_Level(level_name_info[0],level_name_info[1],PlayerInfo.GatorProfits,PlayerInfo.caughtGators.Count,MyPlace+1);
	}
	public void Update(){
		// Only redraws when the level changes, which happens during the experience count-up.
		if(m_Level != PlayerInfo.Level){
			m_Level = PlayerInfo.Level;
			m_Level_Text.text = m_Level.ToString();
			m_Level_Text.Commit();
		}
		
	}
	void Button_Pressed(string button_name){
		if(LoadingScreen.ENABLED){
			return;	
		}
		
		if(BUSYCOUNTING){
			return;	
		}
		switch(button_name){
			
			case "facebook":
				Debug.Log("FACEBOOK");
				Sound.m.Play("MenuSelect");
				SocialNetworkListener.m.PostScore();
			break;
			
			case "tocamp":
				Sound.m.Play("MenuSelect");
				ResetGatorInfo();
				LoadingScreen.m.LoadingBegins("YourCamp",true);
				break;
			case "tomap":
				Sound.m.Play("MenuSelect");
				ResetGatorInfo();
				LoadingScreen.m.LoadingBegins("TheMap",true);
				break;
			
			case "playagain":
				Sound.m.Play("MenuSelect");
				// The level name is kept because ResetGatorInfo clears CurrentPlayLevel before the
				// load.
				string temp_name_holder = PlayerInfo.CurrentPlayLevel;
				ResetGatorInfo();
				LoadingScreen.m.LoadingBegins(temp_name_holder,true);
			break;
			
			case "continue":
				Sound.m.Play("MenuSelect");
				ResetGatorInfo();
				// Moves on to the next tutorial step and saves it before loading the Tutorial
				// scene.
				PlayerInfo.Tutorial_Level +=1;
				DATA.SET("Tutorial_Level",PlayerInfo.Tutorial_Level);
				LoadingScreen.m.LoadingBegins("Tutorial",true);
			break;
			
			case "leaderboard":
				Sound.m.Play("MenuSelect");
				Debug.Log("===== SHOW LEADERBOARD :="+PlayerInfo.CurrentPlayLevel);
				
				if(GameCenterBinding.isPlayerAuthenticated()){
					Debug.Log("Showing apple Leaderboard");
					if(PlayerInfo.CurrentPlayLevel != string.Empty){
						string t = PlayerInfo.CurrentPlayLevel;
						// Apostrophes are removed from the level name to form the leaderboard
						// category.
						t = t.Replace("'",string.Empty);
							GameCenterBinding.showLeaderboardWithTimeScopeAndCategory( GameCenterLeaderboardTimeScope.AllTime, t ); 
					}else{
						GameCenterBinding.showLeaderboardWithTimeScope( GameCenterLeaderboardTimeScope.AllTime );
					}
				}else{
						Debug.Log("NOT Showing apple Leaderboard, player not authenticated");
				}
				
			break;
		}
	}
	/// <summary>
	/// Uses the same branching as Start, so it closes only the scroll texts whose panel was not
	/// destroyed.
	/// </summary>
	private void ResetGatorInfo(){
		PlayerInfo.CurrentPlayLevel = string.Empty;
		PlayerInfo.GatorProfits = 0;
		PlayerInfo.caughtGators = new List<caughtGator>();
		PlayerInfo.BiggestGatorLength = "0ft";
		PlayerInfo.BiggestGatorWeight = "0lbs";
		PlayerInfo.BestTime = "Timetest";
		PlayerInfo.SwamperExperience = 0;
		PlayerInfo.Scores = new int[4];
		if(PlayerInfo.Level_Type == LevelType.Tutorial){
			Tutorial_GatorsCaught_Text.Close();
			Tutorial_BiggestGatorLength_Text.Close();
			Tutorial_BiggestGatorWeight_Text.Close();
		}else{
			if(PlayerInfo.Level_Type ==LevelType.GatorHunting){
				GatorsCaught_Text.Close();
				BiggestGatorLength_Text.Close();
				BiggestGatorWeight_Text.Close();
			}else{
				BestTime_text.Close();
			}
		}
		
		GatorProfits_Text.Close();
		SwamperExperience_Text.Close();
	}

	/// <summary>
	/// Replaces any earlier character with a fresh one under CharacterPosition at identity local
	/// transform, then loops the current animation if the clip exists.
	/// </summary>
	private IEnumerator UpdateConfig(){
		// wait until config changes
		while (!generator.ConfigReady){
				yield return null;
		}
			
		if (character != null)
		Destroy(character);
			character = generator.Generate();
			character.transform.parent = CharacterPosition;
			character.transform.localPosition = Vector3.zero;
			character.transform.localEulerAngles = Vector3.zero;
			character.transform.localScale =  Vector3.one;
			character.name+="(Clone)";
		if(character.animation.GetClip(Current_Animation_Name) == null){
			Debug.Log("Animation not present "+Current_Animation_Name);	
		}else{
			// PLAY THE CURRENT ANIMATION
			character.animation[Current_Animation_Name].wrapMode = WrapMode.Loop;
			character.animation.Play(Current_Animation_Name);
		}
	}
	/// <summary>
	/// Each frame adds up to a tenth of the current level's table value. For example, with a table
	/// of 1000, 900 experience and 250 gained: +100 reaches 1000, so the player levels up with 0
	/// left over; then +100 and +50 end at 150. The step size is recalculated from the new level's
	/// table.
	/// </summary>
	public IEnumerator ExperienceGained(){
		if(!PlayerInfo.ExperienceTable.ContainsKey(PlayerInfo.Level)){
			Debug.Log("Does not contain "+PlayerInfo.Level);
			experiance_bar.SetHealth(0);
			yield break;
		}
		int experience_table = PlayerInfo.ExperienceTable[PlayerInfo.Level];
		BUSYCOUNTING = true;
		int temp_experiance = PlayerInfo.SwamperExperience;
		while(temp_experiance > 0){
			// This is recalculated on every pass, so after a level-up the steps follow the new
			// level's size.
			int threshold = (int)(PlayerInfo.ExperienceTable[PlayerInfo.Level]/10f);
			if(temp_experiance > threshold){
				PlayerInfo.Experience += threshold;
				temp_experiance -= threshold;
			}else{
				PlayerInfo.Experience += temp_experiance;
				temp_experiance = 0;
			}
			experiance_bar.SetHealth((float)PlayerInfo.Experience/(float)PlayerInfo.ExperienceTable[PlayerInfo.Level]);
			if(PlayerInfo.Experience >= experience_table){
				// EXPERIENCE OVER LEVEL MAX NEXT LEVEL
				PlayerInfo.Experience -= experience_table;
				PlayerInfo.Level++;
				DATA.SET("Level",PlayerInfo.Level);
				// Each level-up grants coins from the configured starting value and saves Level
				// and CajunCoins right away.
				PlayerInfo.CajunCoins += UTILITY.STRING_TO_INT(PlayerInfo.Starting_Values["Cajun Coins Per Levelup"]);
				DATA.SET("CajunCoins",PlayerInfo.CajunCoins);
				if(!PlayerInfo.ExperienceTable.ContainsKey(PlayerInfo.Level)){
					Debug.Log("Does not contain "+PlayerInfo.Level);
					PlayerInfo.Experience = 0;
					experiance_bar.SetHealth(0);
					// No table entry for the new level means the cap has been reached; Experience
					// is zeroed and the rest of the gain is dropped.
					break;
				}
				experience_table = PlayerInfo.ExperienceTable[PlayerInfo.Level];
				LevelGained.SetActiveRecursively(true);
			}
			yield return null;
		}
		// Experience is saved only once, after counting ends; this is also when the buttons
		// unlock.
		DATA.SET("Experience",PlayerInfo.Experience);
		DATA.SaveData();
		BUSYCOUNTING = false;
	}
	private void EquipGun(){
		if(my_Gun_GameObject != null){
			Destroy(my_Gun_GameObject);	
		}
		// Skipping the gun on a missing bone leaves the character shown without a weapon.
		Transform gun_hand = GameUtil.FindChildTransform(character.transform,"Bip01 R Finger0");
		if(gun_hand == null){
			Debug.Log("cant find shooter's hand \'Bip01 R Hand\'");
			return;	
		}
		
		// Equipped slot 5 counts from the end of store category 3. For example, with 6 guns a
		// stored value of 0 selects index 5, the last one.
		int EQUIPPED_GUN_INDEX = (PlayerInfo.StoreItems[3].Count-1) - UTILITY.STRING_TO_INT(PlayerInfo.PlayerEquippedItems[5]);
		string GunModel = string.Empty; 
		if(PlayerInfo.StoreItems[3][EQUIPPED_GUN_INDEX].stats.ContainsKey("Prefab")){
			GunModel = PlayerInfo.StoreItems[3][EQUIPPED_GUN_INDEX].stats["Prefab"];
		}
		if(string.IsNullOrEmpty(GunModel)){
			Debug.Log("No Prefab Name");
			return;	
		}
		GameObject new_gun = Resources.Load("guns/"+GunModel) as GameObject;
		if(new_gun == null){
			Debug.Log("No gun found! guns/"+GunModel);
			return;	
		}
		
		Debug.Log("Equipping! "+GunModel);
		
	
			// The gun is spawned at the hand, parented to it, and then given a fixed local pose
			// and unit scale.
			my_Gun_GameObject = Instantiate(new_gun,gun_hand.position,Quaternion.identity) as GameObject;
			Transform my_Gun = my_Gun_GameObject.transform; 
			my_Gun.parent = gun_hand;
		
		my_Gun.localRotation = Quaternion.Euler(72.42245f, 221.1505f, 197.6669f);
		my_Gun.localPosition = new Vector3(0.0202531f, 0.01491742f, 0.02374462f);
		
		my_Gun.localScale = new Vector3(1,1,1);
	}
	
}
