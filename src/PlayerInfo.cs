/*
 * Holds the player's profile, currencies, equipment, current level stats, loaded game tables and
 * global flags as static fields that any code can read. NewPlayer resets the profile to a starting
 * state and writes each value through DATA.SET, then calls DATA.SaveData once at the end.
 * StoreItems and Starting_Values must be filled in before NewPlayer runs, because it reads from
 * both.
 */
using System.Collections.Generic;
using UnityEngine;

public static class PlayerInfo
{
	public static PlayerInformation m;
	
	#region Player
	public static string BUILD = "0";


	public static baitEquipped[] baitSlots = new baitEquipped[6];
	public static int SwampBucks = 0;
	public static int CajunCoins = 0;
	public static int Level = 1;
	public static int Experience = 0;
	public static float[] boatStats;
	public static string CampConfig = string.Empty;
	public static int Tutorial_Level = 0;
	public static int MAX_TUTORIAL = 6;
	
	public static int CurrentCharacterIndex = 0;
	public static int CurrentBoatIndex = 0;
	
	public static List<string> PlayerEquippedItems;
	public static List<string> CharacterNames;
	public static List<string> PlayerOwnedCharacters;
	public static Dictionary<string, string> PlayerOwnedItems;
	public static List<caughtGator> caughtGators;
	#endregion
	
	#region Stats/Score
	#region Current Level
	public static LevelType Level_Type = LevelType.GatorHunting;
	public static string CurrentPlayLevel = string.Empty;
	#endregion
	
	public static int    GatorProfits = 0;
	public static string BestTime     = string.Empty;
	public static string BiggestGatorLength = string.Empty;
	public static string BiggestGatorWeight = string.Empty;

	#region Last Level Stats
	public static int    MyPlace      = 0;
	public static int[]  Scores       = new int[4];
	#endregion
	
	public static string leaderBoardKey;
	
	//swampers
	public static int SwamperExperience = 0;
	#endregion
	
	public static Dictionary<int, int> kerning_values;
	
	/// <summary>
	/// Values are joined by '|', and the leading '|' makes the first entry empty. It becomes the
	/// new player's only owned character.
	/// </summary>
	public static string DefaultCharacterConfig = "|swamppeople|male|skinwhite|nohat|jeans_blue|tank_black|head1";
	
	#region Stores
	public static int Last_Store_Tab = 0;
	public static int Last_Store_Item = -1;
	#endregion
	public static Dictionary<int,List<StoreItem>> StoreItems;
	public static Dictionary<string, string>      Starting_Values;
	public static Dictionary<int, CharacterOption[]> CharacterOptions;
	public static Dictionary<string, LevelDetails> LevelRequirements;
	public static Dictionary<int,int>	ExperienceTable;
	public static Dictionary<string, Dictionary<string, string>> GatorInfo;
	public static Dictionary<string, int> Camp_Buildings;
	
	public static  bool    lowEndDevice         = false;
	
	public static bool     PAUSED               = false;
	public static bool     GameCenterConnected  = false;
	public static bool     CHEATING             = false;

	public static bool     DUALSTICKS           = false;

	public static string selected_level_string = "YourCamp";
	

	/// <summary>
	/// Each field is set in memory first and then written through DATA.SET under the same name, so
	/// both stay in step until the final DATA.SaveData.
	/// </summary>
	public static void NewPlayer()
	{
		KONTAGENT.Tutorial_Begins();

		Debug.Log("starting new player");

		Level = 1;
		DATA.SET ("Level", Level);
		Debug.Log("Set level");

		DATA.SET("music_level", "0.25");
		DATA.SET("sound_level", "1.0");
		Debug.Log("Set audio levels");
		
		CharacterNames = new List<string>();
		PlayerOwnedCharacters = new List<string>();
		// CharacterNames and PlayerOwnedCharacters are parallel lists. Index 0 holds the default
		// name and configuration, and CurrentCharacterIndex 0 selects it.
		CharacterNames.Add("YOUR NAME HERE");
		PlayerOwnedCharacters.Add(DefaultCharacterConfig);
		DATA.SET("PlayerOwnedCharacters", UTILITY.STRING_ARRAY_TO_STRING(PlayerOwnedCharacters.ToArray()));
		DATA.SET("CharacterNames", UTILITY.STRING_ARRAY_TO_STRING(CharacterNames.ToArray()));
		Debug.Log("Set character");
		
		CurrentCharacterIndex = 0;
		DATA.SET("CurrentCharacterIndex", CurrentCharacterIndex);
		Debug.Log("Set index");
		
		// Picks the last entry in StoreItems[0]. This throws if key 0 is missing, and an empty
		// list gives -1.
		CurrentBoatIndex = StoreItems[0].Count - 1;
		DATA.SET("CurrentBoatIndex", CurrentBoatIndex);
		Debug.Log("Set botindex");
		
		// Eleven strings, read by position. The fifth holds six comma-separated values, with -1 in
		// all but the first.
		PlayerEquippedItems = new List<string>();
		PlayerEquippedItems.Add("0");
		PlayerEquippedItems.Add("3");
		PlayerEquippedItems.Add("0");
		PlayerEquippedItems.Add("0");
		PlayerEquippedItems.Add("0,-1,-1,-1,-1,-1");
		PlayerEquippedItems.Add("0");
		PlayerEquippedItems.Add("0");
		PlayerEquippedItems.Add("0");
		PlayerEquippedItems.Add("0");
		PlayerEquippedItems.Add("0");
		PlayerEquippedItems.Add("0");
		DATA.SET("PlayerEquippedItems", UTILITY.STRING_ARRAY_TO_STRING(PlayerEquippedItems.ToArray()));
		Debug.Log("Set equippeditems");
		
		CajunCoins = 0;
		DATA.SET("CajunCoins", CajunCoins);
		
		// Throws if Starting_Values has no "Starting Swamp Bucks" entry.
		SwampBucks = UTILITY.STRING_TO_INT(Starting_Values["Starting Swamp Bucks"]);
		DATA.SET("SwampBucks", SwampBucks);
		Debug.Log("Set swampbucks");
		
		PlayerOwnedItems = new Dictionary<string,string>();
		
		// Each entry maps an item id to a value string; the first holds five comma-separated
		// values.
		PlayerOwnedItems.Add("816da1e9-53c1-49e7-8b34-117a821c113c", "0,0,0,0,0");
		PlayerOwnedItems.Add("99bbab32-b76d-40fc-a935-8651d7c6bf40", "1");
		PlayerOwnedItems.Add("3d695053-f363-48f7-ba94-862c00b85fc4", "1");
		PlayerOwnedItems.Add("9b8c38c4-1fdf-4f0e-96dc-faa18db1d436", "1");
		PlayerOwnedItems.Add("47f1e9fa-5ac8-4700-b70d-24a9d3b68946", "1");
		PlayerOwnedItems.Add("3fd92732-f26f-46ec-b2ff-ffad9bdef9b0", "99");
		PlayerOwnedItems.Add("b5cfc2db-a360-4ade-a366-c00785ca6415", "1");
		
		Debug.Log("created owned items");
		
		string playerOwnedItems = string.Empty;
		// Written as "id:value|" pairs in the dictionary's enumeration order, so the result always
		// ends with '|'.
		foreach( KeyValuePair<string, string> pair in PlayerOwnedItems)
		{
			playerOwnedItems += pair.Key + ":" + pair.Value + "|";
		}

		DATA.SET("PlayerOwnedItems", playerOwnedItems);
		
		Debug.Log("About to save data");	
		// Called only after every DATA.SET above has run.
		DATA.SaveData();

		Debug.Log("Finished save data");
	}
}
