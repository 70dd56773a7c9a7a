using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Buildings of one kind, chosen through the m_Prefix key of PlayerInfo.Camp_Buildings.
/// </summary>
public class ConfigureCamp_Scroll : MonoBehaviour
{
	public Transform Selector;
	public Transform[] Options;
	public GameObject[] BuyNow;
	public string m_Prefix;
	
	bool[] Owned;
	
	void Start()
	{
		// Indexed by position in BuyNow, while Select looks it up by the number in the name, so
		// the two must agree.
		Owned = new bool[BuyNow.Length];
		
		for (int i=0; i< BuyNow.Length; i++)
		{
			// Split the name of the object by _
			string[] name_split = BuyNow[i].name.Split('_');
		
			// Length must be at least 3
			if (name_split.Length < 3)
				continue;
			
			// First Index Must be equal to the prefix name we set as a start
			if (name_split[0] != m_Prefix)
				continue;
			
			// If the owned items contains this item, delete this buynow button and mark it owned
			if (PlayerInfo.PlayerOwnedItems.ContainsKey(name_split[2]))
			{
				// Owned buildings lose their buy button.
				Destroy(BuyNow[i]);
				Owned[i] = true;
			}
		}
		
		SetSelectorIndex();
	}
	
	// Set what index we have our buying selector at
	private void SetSelectorIndex ()
	{
		// Camp_Buildings[m_Prefix] must be a valid index into Options.
		Selector.transform.parent = Options[PlayerInfo.Camp_Buildings[m_Prefix]];
		Selector.transform.localPosition = Vector3.zero;
	}
	
	public void Button_Pressed (string button_name)
	{
		// Split the name of the object by _
		string[] name_split = button_name.Split('_');
		
		// Length must be at least 3
		if (name_split.Length < 3)
			return;
		
		// First Index Must be equal to the prefix name we set as a start
		if (name_split[0] != m_Prefix)
			return;
		
		// Name_Split Index 1 = Either "Select" or the store item index
		if (name_split[1] == "Select") 
		{
			// If item has not been owned, return back to view that you dont have this item
			if (!Owned[UTILITY.STRING_TO_INT(name_split[2])])
				return;
			
			// Set this prefixes index to the selected index
			PlayerInfo.Camp_Buildings[m_Prefix] = UTILITY.STRING_TO_INT(name_split[2]);
			
			// WRITE THE CAMP DATA TO THE FILE
			// CampName01:2|CampName02:1
			string data = string.Empty;
			foreach(KeyValuePair<string, int> item in PlayerInfo.Camp_Buildings)
			{
				data += item.Key + ":" + item.Value.ToString() + "|";
			}
			
			DATA.SET("Camp_Buildings", data);
			
			// Set selector index again to reflect changes
			SetSelectorIndex();	
		}
		else
		{
			// NAME SPLIT 1 = Store Item Index
			// Go to open store, selecting the last store item
			PlayerInfo.Last_Store_Tab = 1;
			// Opens store tab 1 on the item whose index is the second part of the name.
			PlayerInfo.Last_Store_Item = UTILITY.STRING_TO_INT(name_split[1]);
			LoadingScreen.m.LoadingBegins("Store", true);
		}
	}
}
