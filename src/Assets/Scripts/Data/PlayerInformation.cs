using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

public class SubCategory
{
	public string Name = null;
	public string UniqueID = null;
	public Dictionary<string,Dictionary<string,string>> m_Dict = null;
	public SubCategory()
	{
		m_Dict = new Dictionary<string, Dictionary<string, string>>();
	}
}

public class PlayerInformation : MonoBehaviour {
	public TextAsset GameDataXmlFile = null;
	public TextAsset FontDataFile = null;
	public GameObject m_Popup_Prefab = null;
	public GUISkin m_Skin = null;
	public Font small_font = null;
	public Font medium_font = null;
	public Font medium480_font = null;
	public Font large_font = null;
	public string BUILD = "0";

	public Dictionary<string, List<SubCategory>> m_Dict = null;
	private void OnDrawGizmos()
	{
		if(!LOADED_BOATS)
		{
			LOADED_BOATS = true;
			List<string> paths = new List<string>();
			string[] files = Directory.GetFiles(Application.dataPath + "/Resources/boats/");
			foreach(string file in files)
			{
				string[] tokens = file.Split(new char[] { '/' });
				string[] tokens2 = tokens[tokens.Length-1].Split(new char[] { '.' });
				string filename = tokens2[0];
				if(paths.Contains(filename))
					continue;
				paths.Add(filename);
			}
			boat_prefabs = paths.ToArray();
		}
	}
	public int Num_Hats = 5;
	public int Num_Pants = 9;
	public int Num_Shirts = 9;
	[HideInInspector]
	public string[] boat_prefabs = null;
	public bool LOADED_BOATS = false;
	private void Awake()
	{
		if(PlayerInfo.m !=null)
		{
			Destroy(gameObject);
			return;
		}
		else
		{
			PlayerInfo.m = this;
			PlayerInfo.BUILD = BUILD;
			DontDestroyOnLoad(gameObject);

			LoadPlayerInfo();

			LoadSaveData();

			DecideFontSize();

			Debug.Log("Device Name: " + SystemInfo.graphicsDeviceName);
			Debug.Log("Device Vendor: " + SystemInfo.graphicsDeviceVendor);
			Debug.Log("Device Model: " + SystemInfo.deviceModel);
			Debug.Log("Pixel Fillrate: " + SystemInfo.graphicsPixelFillrate);
			Debug.Log("System Memory: " + SystemInfo.systemMemorySize);
			Debug.Log("Graphics Memory: " + SystemInfo.graphicsMemorySize);
			Debug.Log("Total System Memory: " + System.GC.GetTotalMemory(false));
			
			PlayerInfo.lowEndDevice = SystemInfo.systemMemorySize <= 512;
			GameUtil.smallTexOn = PlayerInfo.lowEndDevice;

#if !UNITY_EDITOR
			string base64EncodedPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

			IABAndroid.init(base64EncodedPublicKey);
#endif
			GameUtil.DeviceClearNotifications();
		}
	}
	
	public void productListReceived( List<StoreKitProduct> productList )
	{
		Debug.Log( "total productsReceived: " + productList.Count );
		
		// print the products to the console
		foreach( StoreKitProduct product in productList )
		{
			Debug.Log( product.ToString() + "\n" );
		}
		
		// remove listeners
		StoreKitManager.productListReceived -= productListReceived; 
		StoreKitManager.productListRequestFailed -= productListRequestFailed;
	}
	
	
	public void productListRequestFailed( string error )
	{
		Debug.Log( "productListRequestFailed: " + error );
		
		// remove listeners
		StoreKitManager.productListReceived -= productListReceived; 
		StoreKitManager.productListRequestFailed -= productListRequestFailed;
	}
	
	void LoadSaveData()
	{
		int current_version = 0;
		DATA.GET("current_version", out current_version);
		
		DATA.GET("Level",out PlayerInfo.Level);
		if(PlayerInfo.Level < 1)
		{
			PlayerInfo.NewPlayer();
		}
		DATA.GET("SwampBucks",out PlayerInfo.SwampBucks);
		DATA.GET("CajunCoins",out PlayerInfo.CajunCoins);
		DATA.GET("Experience",out PlayerInfo.Experience);
		DATA.GET("CampConfig",out PlayerInfo.CampConfig);
		DATA.GET("Tutorial_Level",out PlayerInfo.Tutorial_Level);
		int cheating = 0;
		DATA.GET("CHEATING", out cheating);
		PlayerInfo.CHEATING = false;
		int dualsticks = 0;
		DATA.GET("DUALSTICKS", out dualsticks);
		PlayerInfo.DUALSTICKS = (dualsticks != 0);
		
		string[] str_arr;
		string str = string.Empty;
		
		DATA.GET("PlayerEquippedItems",out str);
		str_arr = UTILITY.STRING_TO_STRING_ARRAY(str);
		{
			PlayerInfo.PlayerEquippedItems = new List<string>(str_arr);
		}
		
		
		DATA.GET("CurrentCharacterIndex",out PlayerInfo.CurrentCharacterIndex);
		
		DATA.GET("CurrentBoatIndex",out PlayerInfo.CurrentBoatIndex);
		
		DATA.GET("PlayerOwnedCharacters",out str);
		str_arr = UTILITY.STRING_TO_STRING_ARRAY(str);
		{
			PlayerInfo.PlayerOwnedCharacters = new List<string>(str_arr);
		}
		
		DATA.GET("CharacterNames",out str);
		str_arr = UTILITY.STRING_TO_STRING_ARRAY(str);
		{
			PlayerInfo.CharacterNames = new List<string>(str_arr);
		}
		
		DATA.GET("PlayerOwnedItems",out str);
		PlayerInfo.PlayerOwnedItems = new Dictionary<string, string>();	
		string[] bundle = str.Split(new char[]{'|'});
		foreach(string itemlist in bundle)
		{
			if(string.IsNullOrEmpty(itemlist))
				continue;
			
			string[] tokens = itemlist.Split(new char[]{':'});
			if(string.IsNullOrEmpty(tokens[0]))
				continue;

			if(string.IsNullOrEmpty(tokens[1]))
				continue;

			PlayerInfo.PlayerOwnedItems.Add(tokens[0],tokens[1]);
		}
		
		
		bool done = false;
		while(!done)
		{
			switch(current_version)
			{
				case 0:
					Debug.Log("Upgrading from 0 to 1");
					break;
				case 1:
					Debug.Log("Upgrading from 1 to 2");
					DATA.SET("Camp_Buildings","House:0|Shop:0|Dock:0");
					PlayerInfo.PlayerOwnedItems.Add("631b0dfc-f456-4b5d-bb32-10ce59672215","1");
					PlayerInfo.PlayerOwnedItems.Add("9f3703ae-aa36-45e0-968d-1aff8280a2ca","1");
					
					string new_string = string.Empty;
					foreach(KeyValuePair<string,string> kvp in PlayerInfo.PlayerOwnedItems)
					{
						new_string += kvp.Key + ":" + kvp.Value + "|";
					}
					DATA.SET("PlayerOwnedItems",new_string);
					break;
				default:
					done = true;
					break;
			}
			if(!done)
				current_version += 1;
		}
		DATA.SET("current_version", current_version);
		
		
		string camp_bulding_str = string.Empty;
		DATA.GET("Camp_Buildings",out camp_bulding_str);
		PlayerInfo.Camp_Buildings = new Dictionary<string, int>();	
		string[] individual_bundles = camp_bulding_str.Split(new char[]{'|'});
		foreach(string id in individual_bundles)
		{
			if(string.IsNullOrEmpty(id))
				continue;
			
			string[] token_stream = id.Split(new char[]{':'});
			if(string.IsNullOrEmpty(token_stream[0]))
				continue;

			if(string.IsNullOrEmpty(token_stream[1]))
				continue;

			PlayerInfo.Camp_Buildings.Add(token_stream[0],UTILITY.STRING_TO_INT(token_stream[1]));
		}
	}
	
	void DecideFontSize()
	{
		if(Screen.height <= 320)
		{
			m_Skin.font = small_font;
		}
		else if(Screen.height <= 480)
		{
			m_Skin.font = medium480_font;
		}
		else if(Screen.height <= 768)
		{
			m_Skin.font = medium_font;
		}
		else
		{
			m_Skin.font = large_font;
		}
	}
	
	void playerAuthenticated()
	{
		PlayerInfo.GameCenterConnected = true;
		Debug.Log( "playerAuthenticated" );
			
		// remove listeners
		GameCenterManager.playerAuthenticated -= playerAuthenticated;
		GameCenterManager.playerFailedToAuthenticate -= playerFailedToAuthenticate;
	}
	
	
	void playerFailedToAuthenticate( string error )
	{
		PlayerInfo.GameCenterConnected = false;
		Debug.Log( "playerFailedToAuthenticate: " + error );
			
		// remove listeners
		GameCenterManager.playerAuthenticated -= playerAuthenticated;
		GameCenterManager.playerFailedToAuthenticate -= playerFailedToAuthenticate;
	}
	
	
	void LoadPlayerInfo()
	{
		// load in letter kerning data
		PlayerInfo.kerning_values = new Dictionary<int, int>();
		string[] tokens;
		int _id = 0;
		int _val = 0;
		string[] strings = FontDataFile.text.Split(new string[]{"char id="},System.StringSplitOptions.None);
		foreach(string str in strings)
		{
			tokens = str.Split(new string[]{"width="},System.StringSplitOptions.None);
			if(tokens.Length < 2)
				continue;
				
			int.TryParse(tokens[0].Split(' ')[0],out _id);	
			int.TryParse(tokens[1].Split(' ')[0],out _val);	
			PlayerInfo.kerning_values.Add(_id, _val);
		}
		
		
		
		// load in game data
		m_Dict = new Dictionary<string, List<SubCategory>>();
		
		if(GameDataXmlFile == null)
		{
			Debug.LogError("Game Data XML file not assigned.  Assign GameDataXmlFile in the Unity editor.");
			return;
		}
		CrafterExportData dataObject;
		try
		{
			System.IO.MemoryStream stream = new MemoryStream(GameDataXmlFile.bytes);
			
			XmlSerializer deserializer = new XmlSerializer(typeof(CrafterExportData));
			dataObject = (CrafterExportData)deserializer.Deserialize(stream);
		}
		catch(System.Exception ex)
		{
			Debug.LogError(ex);
			return;
		}
		
		foreach(MainCategoryDataItems _mainCat in dataObject.WorldData)
		{
			foreach(MainCategoryData _mainCatData in _mainCat.MainCategoryItems)
			{
				SubCategory cat = new SubCategory();
				cat.UniqueID = _mainCatData.UniqueID;
				cat.Name = _mainCatData.Name;

				
				foreach(SubCategoryData _subCatData in _mainCatData.SubCategoryItems)
				{
					Dictionary<string, string> tempLayout = new Dictionary<string, string>();

					foreach(LayoutItemData _layItem in _subCatData.Items)
					{
						if(tempLayout.ContainsKey(_layItem.LayoutItemName) == true)
						{
							Debug.LogWarning("DUP ITEM: " + _layItem.LayoutItemName + " " + _layItem.Data);
							continue;
						}

						tempLayout.Add(_layItem.LayoutItemName, _layItem.Data);
					}
						
					cat.m_Dict.Add(_subCatData.Name, tempLayout);
				}

				if(m_Dict.ContainsKey(_mainCat.Name) == false)
					m_Dict.Add(_mainCat.Name, new List<SubCategory>{cat});
				else
					m_Dict[_mainCat.Name].Add(cat);
			}
		}
		


		
		// -------------------------------------
		// --------- LevelAccess_details -------
		
		PlayerInfo.LevelRequirements	= new Dictionary<string, LevelDetails>();	
		int i = 0;
		LevelDetails details = new LevelDetails();
		foreach(SubCategory cat in m_Dict["LevelAccess_details"])
		{		
			details.DisplayName = cat.m_Dict["General"]["Display Name"];
			details.Description = cat.m_Dict["General"]["Description"];
			int.TryParse(cat.m_Dict["General"]["Required Level"],out i);
			details.RequiredLevel = i;
			int.TryParse(cat.m_Dict["General"]["EXP place 1"],out i);
			details.EXP_place_1 = i;
			int.TryParse(cat.m_Dict["General"]["EXP place 2"],out i);
			details.EXP_place_2 = i;
			int.TryParse(cat.m_Dict["General"]["EXP place 3"],out i);
			details.EXP_place_3 = i;
			int.TryParse(cat.m_Dict["General"]["EXP place 4"],out i);
			details.EXP_place_4 = i;
			
			int.TryParse(cat.m_Dict["General"]["SwampBucks place 1"],out i);
			details.SwampBucks_place_1 = i;
			int.TryParse(cat.m_Dict["General"]["SwampBucks place 2"],out i);
			details.SwampBucks_place_2 = i;
			int.TryParse(cat.m_Dict["General"]["SwampBucks place 3"],out i);
			details.SwampBucks_place_3 = i;
			int.TryParse(cat.m_Dict["General"]["SwampBucks place 4"],out i);
			details.SwampBucks_place_4 = i;
			PlayerInfo.LevelRequirements.Add(cat.m_Dict["General"]["Unity Level"] , details);
		}
		
		
		PlayerInfo.StoreItems = new Dictionary<int, List<StoreItem>>();
		int key = 0;
		foreach(KeyValuePair<string, Dictionary<string, string>> kvp in m_Dict["Group_StoreItems"][0].m_Dict)
		{
			PlayerInfo.StoreItems.Add(key , new List<StoreItem>());
		
			if(m_Dict.ContainsKey("StoreItems_"+kvp.Key)==true)
			{
				foreach(SubCategory cat in m_Dict["StoreItems_"+kvp.Key])
				{
					StoreItem item = new StoreItem();
							
					item.Name = cat.m_Dict["General"]["Display Name"];
					item.Desc = cat.m_Dict["General"]["Description"];
					item.ToolID = cat.m_Dict["General"]["Guid"];
					item.ToolTip = cat.m_Dict["General"]["Tooltip"];
					item.icon = cat.m_Dict["General"]["Icon"];
					if(cat.m_Dict["General"].ContainsKey("Configure Icon"))
						item.configureicon = cat.m_Dict["General"]["Configure Icon"];
					else
						item.configureicon = "0";

					int.TryParse(cat.m_Dict["General"]["Quantity"],out item.Quantity);
					int.TryParse(cat.m_Dict["General"]["Level Requirement"],out item.RequiredLevel);
					int.TryParse(cat.m_Dict["General"]["Cajun Coins Cost"],out item.CajunCoin_Cost);
					int.TryParse(cat.m_Dict["General"]["Swamp Bucks Cost"],out item.SwampBuck_Cost);
					int.TryParse(cat.m_Dict["General"]["Cajun Coins Granted"],out item.CajunCoins_Granted);
					int.TryParse(cat.m_Dict["General"]["Swamp Bucks Granted"],out item.SwampBucks_Granted);
					
					if(cat.m_Dict["General"].ContainsKey("Display In Store"))
						item.DisplayInStore	= (cat.m_Dict["General"]["Display In Store"] == "True"?true:false);
					else
						item.DisplayInStore	= true;
					
					item.stats = new Dictionary<string, string>();
					foreach(KeyValuePair<string, string> stat in cat.m_Dict[cat.m_Dict["General"]["Type"]])
					{
						if(item.stats.ContainsKey(stat.Key) == false)
							item.stats.Add(stat.Key, stat.Value);
					}
						
					item.effects = new Dictionary<string, Dictionary<string, string>>();
					if(m_Dict.ContainsKey("Effect_"+item.ToolID)==true)
					{
						foreach(SubCategory effect in m_Dict["Effect_"+item.ToolID])
						{
							foreach(KeyValuePair<string, Dictionary<string, string>> effectLoop in effect.m_Dict)
							{
								if(effectLoop.Key == "General")
									continue;
									
								if(item.effects.ContainsKey(effectLoop.Key) == false)
								{
									item.effects.Add(effectLoop.Key, effectLoop.Value);
								}
								else
								{
									Debug.Log("Duplicate key? + " + effectLoop.Key);
								}
							}
						}
					}

					
					
					PlayerInfo.StoreItems[key].Add(item);
				}
			}
			else
			{
				Debug.LogWarning("m_Dict did not contains key StoreItems_"+kvp.Key);
			}
			
			key++;
		}
		
		
		PlayerInfo.Starting_Values = new Dictionary<string, string>();
		if(m_Dict.ContainsKey("Layout_Values"))
		{
			foreach(SubCategory cat in m_Dict["Layout_Values"])
			{
				foreach(KeyValuePair<string, Dictionary<string, string>> kvp in cat.m_Dict)
				{
					PlayerInfo.Starting_Values = kvp.Value;
					break;
				}
			}
		}
			
		// -------------------------------------
		// ---           GatorInfo           ---
		
		
		PlayerInfo.GatorInfo = new Dictionary<string, Dictionary<string, string>>();
		if(m_Dict.ContainsKey("GatorList"))
		{
			foreach(SubCategory cat in m_Dict["GatorList"])
			{
				foreach(KeyValuePair<string, Dictionary<string, string>> kvp in cat.m_Dict)
				{
					PlayerInfo.GatorInfo.Add(kvp.Value["Guid"], kvp.Value);
				}
			}
		}
		
		// -------------------------------------
		// ---        ExperienceTable        ---
		
		
		PlayerInfo.ExperienceTable = new Dictionary<int, int>();
		if(m_Dict.ContainsKey("Group_ExpTable"))
		{
			foreach(SubCategory cat in m_Dict["Group_ExpTable"])
			{
				foreach(KeyValuePair<string, Dictionary<string, string>> kvp in cat.m_Dict)
				{
					int level = 0;
					int val = 0;
					foreach(KeyValuePair<string, string> config in kvp.Value)
					{
						if(config.Key == "Experience Required for Next Level")
						{
							val = UTILITY.STRING_TO_INT(config.Value);
						}
						else if(config.Key == "Level")
						{
							level = UTILITY.STRING_TO_INT(config.Value);
						}
					}
					PlayerInfo.ExperienceTable.Add(level,val);
				}
			}
		}
		
		
		// -------------------------------------
		// ---       CharacterOptions        ---
		PlayerInfo.CharacterOptions = new Dictionary<int, CharacterOption[]>();
		
		int offset = 72; // head sprites start at tk2d sprite #72
		CharacterOption[] options_heads = new CharacterOption[12];
		options_heads[0] = new CharacterOption(string.Empty,offset++,"head1",string.Empty,string.Empty,string.Empty,string.Empty,string.Empty);
		options_heads[1] = new CharacterOption(string.Empty,offset++,"head2",string.Empty,string.Empty,string.Empty,string.Empty,string.Empty);
		options_heads[2] = new CharacterOption(string.Empty,offset++,"head3",string.Empty,string.Empty,string.Empty,string.Empty,string.Empty);
		options_heads[3] = new CharacterOption(string.Empty,offset++,"head4",string.Empty,string.Empty,string.Empty,string.Empty,string.Empty);
		options_heads[4] = new CharacterOption(string.Empty,offset++,"head5",string.Empty,string.Empty,string.Empty,string.Empty,string.Empty);
		options_heads[5] = new CharacterOption(string.Empty,offset++,"head6",string.Empty,string.Empty,string.Empty,string.Empty,string.Empty);
		options_heads[6] = new CharacterOption(string.Empty,offset++,"head1",string.Empty,string.Empty,string.Empty,string.Empty,string.Empty);
		options_heads[7] = new CharacterOption(string.Empty,offset++,"head2",string.Empty,string.Empty,string.Empty,string.Empty,string.Empty);
		options_heads[8] = new CharacterOption(string.Empty,offset++,"head3",string.Empty,string.Empty,string.Empty,string.Empty,string.Empty);
		options_heads[9] = new CharacterOption(string.Empty,offset++,"head4",string.Empty,string.Empty,string.Empty,string.Empty,string.Empty);
		options_heads[10] = new CharacterOption(string.Empty,offset++,"head5",string.Empty,string.Empty,string.Empty,string.Empty,string.Empty);
		options_heads[11] = new CharacterOption(string.Empty,offset++,"head6",string.Empty,string.Empty,string.Empty,string.Empty,string.Empty);
		PlayerInfo.CharacterOptions.Add(3 , options_heads);
		
		
		//------------------
		// Male
		int start_index = (Num_Hats+Num_Pants+Num_Shirts);
		int end_index  = (Num_Hats+Num_Pants+1);
		int _canadd = 0;
		List<CharacterOption> list = new List<CharacterOption>();
		CharacterOption option = null;
		
		_canadd = 0;
		for(int j = start_index; j >= end_index; --j)
		{
			StoreItem item = PlayerInfo.StoreItems[5][j];
			string[] info = UTILITY.GENERATEINFO(item).Split(new char[]{'|'});
		
			option = new CharacterOption(item.ToolID, 
					UTILITY.STRING_TO_INT(item.icon.Split(new char[]{'-'})[0]),
					item.ToolTip,
					"5",
					_canadd.ToString(),
					item.Desc,
					info[0],
					info[1]
					);
			
			list.Add(option);
			
			if(item.DisplayInStore==true)
				_canadd += 1;
		}
		
		PlayerInfo.CharacterOptions.Add(0 ,list.ToArray());
		
		//------------------
		// Female
		start_index = (Num_Hats+Num_Pants);
		end_index  = (Num_Hats+1);
		list = new List<CharacterOption>();
		
		for(int j = start_index; j >= end_index; --j)
		{
			StoreItem item = PlayerInfo.StoreItems[5][j];
			string[] info = UTILITY.GENERATEINFO(item).Split(new char[]{'|'});
		
			option = new CharacterOption(item.ToolID, 
					UTILITY.STRING_TO_INT(item.icon.Split(new char[]{'-'})[0]),
					item.ToolTip,
					"5",
					_canadd.ToString(),
					item.Desc,
					info[0],
					info[1]
					);
			
			list.Add(option);
			
			if(item.DisplayInStore==true)
				_canadd += 1;
		}
		
		PlayerInfo.CharacterOptions.Add(1 ,list.ToArray());
		
		//------------------
		// Hats
		start_index = (Num_Hats);
		end_index  = 0;
		list = new List<CharacterOption>();
		
		for(int j = start_index; j >= end_index; --j)
		{
			StoreItem item = PlayerInfo.StoreItems[5][j];
			string[] info = UTILITY.GENERATEINFO(item).Split(new char[]{'|'});
		
			option = new CharacterOption(item.ToolID, 
					UTILITY.STRING_TO_INT(item.icon.Split(new char[]{'-'})[0]),
					item.ToolTip,
					"5",
					_canadd.ToString(),
					item.Desc,
					info[0],
					info[1]
					);
			
			list.Add(option);
			
			if(item.DisplayInStore==true)
				_canadd += 1;
		}
		
		PlayerInfo.CharacterOptions.Add(2 ,list.ToArray());
		
		//------------------
		// HeadGear
		list = new List<CharacterOption>();
		
		_canadd = 0;
		for(int j = PlayerInfo.StoreItems[2].Count - 1; j >= 0; --j)
		{
			if(PlayerInfo.StoreItems[2][j].DisplayInStore==true)
				continue;
				
			_canadd -=1;
		}
		
		for(int j = PlayerInfo.StoreItems[2].Count - 1; j >= 0; --j)
		{
			StoreItem item = PlayerInfo.StoreItems[2][j];
			if(item.DisplayInStore==true)
				_canadd +=1;
				
			string[] info = UTILITY.GENERATEINFO(item).Split(new char[]{'|'});
			option = new CharacterOption(item.ToolID, 
					UTILITY.STRING_TO_INT(item.icon.Split(new char[]{'-'})[0]),
					item.ToolTip,
					"2",
					_canadd.ToString(),
					item.Desc,
					info[0],
					info[1]
					);
			
			list.Add(option);
		}
		
		PlayerInfo.CharacterOptions.Add(4 ,list.ToArray());
		
		//------------------
		// accessory
		list = new List<CharacterOption>();
		
		
		_canadd = 0;
		for(int j = PlayerInfo.StoreItems[3].Count - 1; j >= 0; --j)
		{
			if(PlayerInfo.StoreItems[3][j].DisplayInStore==true)
				continue;
				
			_canadd -=1;
		}
		
		for(int j = PlayerInfo.StoreItems[3].Count - 1; j >= 0; --j)
		{
			StoreItem item = PlayerInfo.StoreItems[3][j];
			if(item.DisplayInStore==true)
				_canadd +=1;
			
			string[] info = UTILITY.GENERATEINFO(item).Split(new char[]{'|'});
			option = new CharacterOption(item.ToolID, 
					UTILITY.STRING_TO_INT(item.icon.Split(new char[]{'-'})[0]),
					item.ToolTip,
					"3",
					_canadd.ToString(),
					item.Desc,
					info[0],
					info[1]
					);
			
			list.Add(option);
		}
		
		PlayerInfo.CharacterOptions.Add(5 ,list.ToArray());
	}
	
	#region GenInfo
	public string GenerateLeftInfo(StoreItem storeitem)
	{
		return string.Empty;
	}
	
	public string GenerateRightInfo(StoreItem storeitem)
	{
		return string.Empty;
	}
	#endregion GenInfo
	
	void OnApplicationPause( bool pause )
	{
		if(pause == true)
		{
			GameUtil.DeviceScheduleNotification(259200,"The 'gators are getting out of control!",string.Empty);
		}
	}
}
