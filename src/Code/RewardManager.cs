/*
 * Persists across scenes and, whenever the results scene loads, rolls a random reward, queues the
 * winnings, then runs a coroutine that grants each item and fades a "YOU WON" banner in and out
 * for it. RollTheDice fills the shared Queue through AddToQueue before DealWithQueue reads it, and
 * DealWithQueue replaces it with an empty one at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RewardManager : MonoBehaviour
{
	public Reward[] Rewards;
	
	public tk2dSprite Level_Background;
	public tk2dTextMesh Level_Type;
	public tk2dTextMesh Level_Unlocked;
	public tk2dTextMesh Level_Name;
	
	 /// <summary>
	 /// Keyed by display name with ToolID values; keys must stay unique because Dictionary.Add
	 /// throws on a repeated key.
	 /// </summary>
	 Dictionary<string,string> Queue;
	 int Total_Items;
	
	public float Random_Cajun_Coin_Trap_Pack = 50.0f;
	public float Random_Cajun_Coin_Trap_Packx2 = 40.0f;
	public float Random_Clothing_Item = 50.0f;
	
	public bool TESTING = true;
	
	void Awake()
	{
		DontDestroyOnLoad( gameObject );
		Queue = new Dictionary<string,string>();
	}
	
	void OnLevelWasLoaded(int level)
	{
		if( Application.loadedLevelName == "ConfigureCharacter_Results" )
		{
			RollTheDice();
			StartCoroutine( DealWithQueue() );
		}
	}
	
	
	
	void RollTheDice()
	{
		string debug_message = string.Empty;
		
		// With the default thresholds, 30 gives one pack from tab 2, 70 gives two, and 95 leads to
		// a second roll.
		var number = UnityEngine.Random.Range(0f,100f);
		debug_message += number.ToString();
		
		//It's for the 50 cajun packs!
		if( number < Random_Cajun_Coin_Trap_Pack )//50%
		{
			AddRandomItem( 2 );
		}
		//Winner winner!
		else if( number <= Random_Cajun_Coin_Trap_Pack + Random_Cajun_Coin_Trap_Packx2 )//40%
		{
			AddRandomItem( 2 );
			AddRandomItem( 2 );
		}
		//Look at what you did you god gambling addiction
		else
		{
			var x = UnityEngine.Random.Range(0f,100f);
			debug_message += " and then " + x.ToString();
			
			if( x <= Random_Clothing_Item )
			{
				AddRandomItem( 4 );
			}
			else
			{
				// Treats Rewards as a cumulative table: x of 80 becomes 30; with chances 20 and 15
				// it skips the first (x becomes 10) and picks the second.
				x -= Random_Clothing_Item;
				foreach( Reward r in Rewards )
				{
					if( x <= r.chance )
					{
						AddToQueue( r.name, r.ToolID );
					
						break;	
					}
				
					x -= r.chance;
				}
			}
		}
	}
	
	void AddRandomItem( int store_index )
	{
		List<string> items = new List<string>();
		//Choose from the list random items
		foreach( StoreItem si in PlayerInfo.StoreItems[store_index] )
		{	
			// Only items with a coin cost are candidates.
			if( si.CajunCoin_Cost > 0 )
			{
				items.Add(si.Name + "/" + si.ToolID);
			}
		}
		
		var index = UnityEngine.Random.Range(0, items.Count);
		// A name containing '/' splits into more than two parts and is logged rather than queued.
		var name_and_id = items[index].Split("/"[0]);
		
		if( name_and_id.Length != 2 )
		{
			Debug.Log("Wrong reward length at index " + store_index);
		}
		else
		{
			AddToQueue( name_and_id[0], name_and_id[1] );
		}
	}
	
	void AddToQueue( string item_name, string toolID )
	{
		if( Queue.ContainsKey( item_name ) )
		{
			// A repeat win gets a prefixed name so it is kept and shown as a separate entry.
			item_name = "another " + item_name;
		}
		Queue.Add( item_name, toolID );
	}
	
	IEnumerator DealWithQueue()
	{
		//show each item
		foreach( KeyValuePair<string,string> item in Queue )
		{
			Debug.Log("You won " + item.Key + " [ToolID:" + item.Value + "]");
			GiveItem( item.Value );
		
			Color c = Color.white;
			c.a = 0f;
			
			Level_Type.text = "YOU WON";
			Level_Type.Commit();
			Level_Name.text = item.Key.ToUpper();
			Level_Name.Commit();
			
			// Alpha steps 0.02 per frame, so each fade lasts about 50 frames, with a 1.5 second
			// hold between them.
			while( c.a < 1.0f )
			{
				Level_Unlocked.color = c;
				Level_Unlocked.Commit();
				
				Level_Background.color = c;
				
				Level_Name.color = c;
				Level_Name.Commit();
				
				Level_Type.color = c;
				Level_Type.Commit();
			
				c.a += 0.02f;
			
				yield return null;
			}
			
			yield return new WaitForSeconds(1.5f);
			
			while( c.a > 0f )
			{
				Level_Unlocked.color = c;
				Level_Unlocked.Commit();
				
				Level_Background.color = c;
				
				Level_Name.color = c;
				Level_Name.Commit();
				
				Level_Type.color = c;
				Level_Type.Commit();
			
				c.a -= 0.02f;
			
				yield return null;
			}
		}
		
		Queue = new Dictionary<string,string>();
	}
	
	void GiveItem( string toolID )
	{
		foreach( KeyValuePair<int,List<StoreItem>> tab in PlayerInfo.StoreItems )
		{
			foreach( StoreItem si in tab.Value )
			{
				if( si.ToolID != toolID ) continue;
				// Tab 2 items stack by Quantity (owned "5" plus 3 gives "8"), while items from
				// other tabs just record "1" once.
				if( !PlayerInfo.PlayerOwnedItems.ContainsKey( toolID ) )
					PlayerInfo.PlayerOwnedItems.Add( toolID, tab.Key == 2 ? si.Quantity.ToString() : "1" );
				else if( tab.Key == 2 )
					PlayerInfo.PlayerOwnedItems[toolID] = (UTILITY.STRING_TO_INT( PlayerInfo.PlayerOwnedItems[toolID] ) + si.Quantity).ToString();
			}
		}
		// Saves the whole owned map as "id:value|" pairs under a single key.
		string data = "";
		foreach( KeyValuePair<string,string> pair in PlayerInfo.PlayerOwnedItems )
			data += pair.Key + ":" + pair.Value + "|";
		DATA.SET( "PlayerOwnedItems", data );
	}
}
