/*
 * Runs the boat upgrade screen. Start builds one holder transform per entry of the first store
 * list, in reverse order and 3 units apart, with a hidden blip for each, then slides the row so
 * the player's current boat is centred. Update reads the first touch and raycasts it through
 * GUI_Camera: it either tracks a button press by its name prefix or adds up a horizontal swipe
 * inside RotateBox. On release, a swipe starts DisplayNewBoat, a button runs Button_Pressed, and a
 * plain tap toggles the info popup. The POPUP_* and UPGRADE_WINDOW_OPEN flags decide which buttons
 * respond.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ConfigureBoats : MonoBehaviour
{
	public Camera GUI_Camera;
	
	// MENU SELECTION
	private Vector3 touch_position;
	/// <summary>
	/// The part before the first underscore of the collider name hit when the touch began. It is
	/// cleared if the finger slides onto another object, so release fires a button only if the
	/// finger is still on it. Empty means the touch counts as a swipe or a tap.
	/// </summary>
	string hit_name = string.Empty;
	
	public tk2dTextMesh Boat_Name;
	
	public Button_Info[] button_info;
	public Rect RotateBox;
	
	// TRACK CURRENT BOAT INDEX
	private int boat_index;
	/// <summary>
	/// Swipe length in screen pixels times 0.005. The ±0.1 threshold in Update therefore means a
	/// net drag of more than 20 pixels.
	/// </summary>
	private float total_distance;
	
	/// <summary>
	/// The selected boat is centred when its world x equals -78.3, that is, when
	/// boats[boat_index].position.x + boat_offset_value is 0.
	/// </summary>
	private float boat_offset_value = 78.3f;
	
	public GameObject boat_blip;
	
	public Transform 	Boat_Popup;
	public ScrollText	Boat_Popup_Text;
	
	private List<tk2dSprite> boat_blips;
	
	public List<Transform> boats;
	
		// MAXIMUMS AND CURRENT UPGRADE STATS
	public int[] MaxStats;
	/// <summary>
	/// Stats holds the bought level of each of the five stats, and MaxStats holds how many cost
	/// entries each stat has. Both are rebuilt by DisplayNewBoat for the shown boat.
	/// </summary>
	public int[] Stats;
	public MeshRenderer[] StatRenderer0;
	public MeshRenderer[] StatRenderer1;
	public MeshRenderer[] StatRenderer2;
	public MeshRenderer[] StatRenderer3;
	public MeshRenderer[] StatRenderer4;
	public MeshRenderer[] StatBackground0;
	public MeshRenderer[] StatBackground1;
	public MeshRenderer[] StatBackground2;
	public MeshRenderer[] StatBackground3;
	public MeshRenderer[] StatBackground4;
	
	public string[] BoatPrefab_Names;
	public GameObject[] BoatPrefabs;
	
	private int Current_Cost;
	/// <summary>
	/// For each stat cost name, this lists the prices in level order: entry n is the price of going
	/// from level n to level n+1.
	/// </summary>
	private Dictionary<string, List<int>> Current_Costs;
	private string Current_Cost_Type = string.Empty;
	
	public GameObject[] Arrows;
	
	public GameObject BuyNow_Text;
	public GameObject BuyNow_Background;
	
	public GameObject Info_Background;
	public ScrollText Info_Text;
	private bool POPUP_HELP = false;
	public HelpPopup Help_Popup;
	
	public Transform NotEnoughMoney_Popup;
	public ScrollText NotEnoughMoney_Popup_Text;
	
	public tk2dTextMesh Required_Level_Text;
	
	bool MOVING = false;
	bool POPUP_BUYNOW = false;
	bool POPUP_INFO = false;
	
	/// <summary>
	/// The stat (0-4) of the last upgrade popup. The "Yes" button reads it to know which stat to
	/// raise.
	/// </summary>
	int current_upgrade_index = 0;
	bool UPGRADE_WINDOW_OPEN = false;
	
	IEnumerator Start ()
	{
		Help_Popup.Close();
		
		int boat_position = 0;
		boats = new List<Transform>();
		boat_blips = new List<tk2dSprite>();
		
		// The loop walks the store list backwards, so the last store item gets position 0 and the
		// first gets the highest position.
		for (int i = PlayerInfo.StoreItems[0].Count-1; i>=0; i--)
		{
			StoreItem BOAT = PlayerInfo.StoreItems[0][i];
			
			// Does not have prefab, or it does not load: the boat keeps its place and blip, with no model
			GameObject prefab = BOAT.stats.ContainsKey("Prefab") ? RESOURCES.LOAD("boats/"+ BOAT.stats["Prefab"]) as GameObject : null;
			
			GameObject boat = new GameObject ("Boat #" + boat_position.ToString());
			// The row starts at x = -78.3 for position 0. Position 2, for example, sits at 6 -
			// 78.3 = -72.3.
			boat.transform.position = new Vector3(3 * boat_position - boat_offset_value,0,0);
			boat.transform.parent = transform;
			boats.Add(boat.transform);
			
			if (prefab != null)
			{
				GameObject b = Instantiate (prefab) as GameObject;
				b.transform.parent = boat.transform;
				b.transform.localPosition = Vector3.zero;
				b.transform.Rotate(new Vector3(0,270,0));
				b.GetComponent<Boat_Controller>().fxOnly = true;
			}
			else
				Debug.Log("No boat found for index: "+ boat_position.ToString() + " with name " + BOAT.Name);
			
			// Blips are laid out 0.1 apart starting at x = -1, one per boat, in the same order as
			// boats.
			GameObject indicator = Instantiate(boat_blip, new Vector3(0.1f * boat_position - 1,0,3.2f), Quaternion.identity) as GameObject;
			indicator.name = "Blip #" + boat_position.ToString();
			indicator.transform.parent = transform;
		
			if (indicator.GetComponent<tk2dSprite>() != null)
				boat_blips.Add(indicator.GetComponent<tk2dSprite>());
			else
				Debug.Log("WTF NULL");
			
			// Blips are hidden, but their spriteId is still switched between 10 and 11 as the
			// selection changes.
			indicator.active = false;
			
			boat_position++;
		}
		
		// Converts the saved store index to the reversed row index. With Count 4 and
		// CurrentBoatIndex 1, the result is 2.
		boat_index = PlayerInfo.StoreItems[0].Count - 1 - PlayerInfo.CurrentBoatIndex;
		
		// The shift that puts the selected boat at -78.3. For boat_index 2 at -72.3, it is -6, and
		// every boat is translated by that amount.
		float distance = -(boats[boat_index].position.x + boat_offset_value);
		
		// 11 is the spriteId the code gives the selected blip; DisplayNewBoat sets 10 when a blip
		// is deselected.
		boat_blips[boat_index].spriteId = 11;
		
		foreach (Transform boat in boats)
		{
			boat.Translate(new Vector3(distance,0,0));
		}
		
		// A delta of 0 loads stats, costs and the name for the current boat without moving the
		// row. The row is already aligned, so the animation loop ends on its first frame.
		StartCoroutine(DisplayNewBoat(0));

		yield return null;
		
		LoadingScreen.m.LoadingFinished();
	}
	
	public void Update ()
	{
		// Touches are ignored while the loading screen is up.
		if (LoadingScreen.ENABLED)
			return;
		
		bool touch_end = false;
		
		int touchCount = Input.touchCount;
		if (touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			
			RaycastHit hit = new RaycastHit();
			Ray ray = GUI_Camera.ScreenPointToRay(touch.position);
			
			// RAYCAST HIT
			if (Physics.Raycast(ray, out hit, 1024)) 
			{
				switch (touch.phase) 
				{
					case TouchPhase.Began:

						// Buttons are matched on the prefix before the first underscore.
						// Button_Toggle shows the pressed state now, and that state is toggled
						// back on release or when the finger slides off.
						hit_name = hit.transform.name.Split('_')[0];
						Button_Toggle(hit_name);
						
						total_distance = 0;
						break;
					
					case TouchPhase.Canceled:
					case TouchPhase.Ended:
					
						// Releasing over a collider with a button still tracked fires it.
						// Otherwise the release ends a swipe or a tap.
						if (!string.IsNullOrEmpty(hit_name))
							TouchedButton(hit_name);
						else
							touch_end = true;
						
						break;
				
					case TouchPhase.Moved:
						
						if (!string.IsNullOrEmpty(hit_name))
						{
							// Sliding onto a different object unpresses the tracked button and
							// clears hit_name. Later moves then count toward a swipe.
							if (hit.transform.name.Split('_')[0] != hit_name)
							{
								Button_Toggle(hit_name);
								hit_name = string.Empty;
							}
						}
						else
						{
							Vector3 p = GUI_Camera.ScreenToWorldPoint(touch.position);
							// RotateBox is centred on this transform's position plus (x, y). Any
							// move outside it resets total_distance to 0, so a swipe that leaves
							// the box ends as a tap.
							if (p.x > transform.position.x - RotateBox.width/2 + RotateBox.x && p.x < transform.position.x + RotateBox.width/2 + RotateBox.x)
							{
								if (p.y > transform.position.y - RotateBox.height/2 + RotateBox.y && p.y < transform.position.y + RotateBox.height/2 + RotateBox.y)
								{
									// touch_position still holds last frame's position here. A 30
									// pixel move to the right adds 0.15.
									total_distance += (touch.position.x - touch_position.x) * 0.005f;
									break;
								}
							}
							
							total_distance = 0;
						}
					
						break;
				}
			}
			else
			{
				switch (touch.phase) 
				{
					case TouchPhase.Began:
						hit_name = string.Empty;
						total_distance = 0;
						break;
					
					case TouchPhase.Canceled:
					case TouchPhase.Ended:
						touch_end = true;
					break;
					
					case TouchPhase.Moved:
						
						Vector3 p = GUI_Camera.ScreenToWorldPoint(touch.position);
							
						if (p.x > transform.position.x - RotateBox.width/2 + RotateBox.x && p.x < transform.position.x + RotateBox.width/2 + RotateBox.x)
						{
							if (p.y > transform.position.y - RotateBox.height/2 + RotateBox.y && p.y < transform.position.y + RotateBox.height/2 + RotateBox.y)
							{
								total_distance += (touch.position.x - touch_position.x) * 0.005f;
								break;
							}
						}
							
						total_distance = 0;
						
						break;
				}			
			
			}
				
			// Saved as the previous position for the next frame's swipe delta.
			touch_position = touch.position;
		}
		if (!POPUP_HELP && touch_end)
		{
			// A finger that moves right gives a positive total and shows the boat at the next
			// lower index; a finger that moves left shows the next higher one. The help popup
			// blocks both.
			if (total_distance > 0.1f)
				StartCoroutine(DisplayNewBoat(-1));
			else if (total_distance < -0.1f)
				StartCoroutine(DisplayNewBoat(1));
			else
			{
				// ROTATE BOAT windows popup
				// Only when not clicking on a boat's upgrade button
				if (!UPGRADE_WINDOW_OPEN)
					Popup_Toggle_INFO(!Info_Background.active);
			}
		}
		
		// CHECK FOR ANDROID BACK BUTTON
		if(GameUtil.BackButtonPressed())
		{
			Button_Pressed ("exit");
		}
	}
	
	private void Popup_Toggle_BUYNOW(bool BUYNOW)
	{
		BuyNow_Text.active = BUYNOW;
		BuyNow_Background.active = BUYNOW;
	}
	
	private void Popup_Toggle_INFO(bool INFO)
	{
		if (INFO)
		{
			// GENEREATE INFO
			string[] BoatInfo = UTILITY.GENERATEINFO(PlayerInfo.StoreItems[0][PlayerInfo.StoreItems[0].Count-1 - boat_index]).Split('|');
				
			Info_Text.Setup(BoatInfo[0],BoatInfo[1]);
			POPUP_INFO = true;
		}
		else
		{
			POPUP_INFO = false;
			Info_Text.Close();
		}
		
		Info_Background.active = INFO;
	}

	/// <summary>
	/// Shows or hides Arrows[start_index] and always hides its partner at start_index+1. The code
	/// uses the pairs 0/1 and 2/3.
	/// </summary>
	private void ArrowToggle(int start_index, bool toggle)
	{
		Arrows[start_index].active = toggle;
		Arrows[start_index+1].active = false;
	}
	
	IEnumerator DisplayNewBoat (int delta)
	{
		// Requests are dropped while a slide is running or when the target index is past either
		// end, and the current boat stays shown.
		if (MOVING) yield break;
		if (boat_index + delta > boat_blips.Count - 1 || boat_index + delta < 0) yield break;
		MOVING = true;
		
		// Popups, the level text and the arrows are cleared during the slide and restored after it
		// ends.
		Popup_Toggle_INFO(false);
		Popup_Toggle_BUYNOW(false);
		
		Required_Level_Text.text = string.Empty;
		Required_Level_Text.Commit();
		
		ArrowToggle(0, false);
		ArrowToggle(2, false);
		
		boat_blips[boat_index].spriteId = 10;
		boat_index += delta;
		
		StoreItem newBoat = PlayerInfo.StoreItems[0][PlayerInfo.StoreItems[0].Count-1 - boat_index];
	
		// Fresh arrays each time, so a boat the player doesn't own shows level 0 for every stat.
		MaxStats = new int[5];
		Stats = new int[5];
		
		// An owned boat becomes the player's current boat and is saved at once. An unowned boat
		// gets the buy prompt once the slide ends.
		if (PlayerInfo.PlayerOwnedItems.ContainsKey(newBoat.ToolID)) 
		{
			// Current Stats
			Stats = UTILITY.STRING_TO_INT_ARRAY(PlayerInfo.PlayerOwnedItems[newBoat.ToolID]);
			PlayerInfo.CurrentBoatIndex = PlayerInfo.StoreItems[0].Count-1 - boat_index;
			DATA.SET("CurrentBoatIndex", PlayerInfo.CurrentBoatIndex);
			
			POPUP_BUYNOW = false;
		}
		else
		{
			POPUP_BUYNOW = true;
		}
		
		// Obtain Current Stat COSTS
		int stat_index = 0;
		Current_Costs = new Dictionary<string, List<int>>();
		// The order of these names sets stat indexes 0-4, matching the upgrade0 to upgrade4
		// buttons and the StatRenderer arrays.
		foreach (string stat_name in new string[]{"Durability Cost", "Armor Cost", "Top Speed Cost", "Acceleration Cost", "Maneuverability Cost"})
		{
			int i = 0;
			if (newBoat.stats.ContainsKey(stat_name))
			{
				List<int> current_cost = new List<int>();
				// Costs are separated by '/', and a "0" entry ends the list: "100/200/0" gives
				// costs [100, 200] and a max of 2. A missing key gives a max of 0 and no
				// Current_Costs entry.
				foreach (string stat_cost in newBoat.stats[stat_name].Split('/'))
				{
					if (stat_cost == "0") break;
					
					current_cost.Add(UTILITY.STRING_TO_INT(stat_cost));
					i++;
				}
		
				Current_Costs.Add(stat_name, current_cost);
			}
			
			MaxStats[stat_index] = i;
			stat_index++;
		}
		
		Boat_Name.text = newBoat.Name.ToUpper();
		Boat_Name.Commit();
		
		UpdateStats();
		
		// Each frame the row moves 4 units per second toward the target. Within one step it snaps
		// exactly, marks the blip and stops. A one-boat move covers 3 units in about 0.75 s.
		while (MOVING)
		{
			float distance = 4 * Time.deltaTime;
			
			// The middle branch is an empty statement that keeps distance positive, so a boat left
			// of centre moves right.
			if (boats[boat_index].position.x + boat_offset_value > distance)
				distance = -distance;
			else if (boats[boat_index].position.x + boat_offset_value < -distance)
				;
			else
			{
				distance = -(boats[boat_index].position.x + boat_offset_value);
				
				boat_blips[boat_index].spriteId = 11;
				
				MOVING = false;
			}
			
			foreach (Transform boat in boats)
			{
				boat.Translate(new Vector3(distance,0,0));
			}
			
			yield return null;
		}
		
		// A level requirement takes precedence over the buy prompt.
		if (newBoat.RequiredLevel > PlayerInfo.Level)
		{
			Required_Level_Text.text = "REQUIRES LEVEL " + newBoat.RequiredLevel;
			Required_Level_Text.Commit();
		}
		else if (POPUP_BUYNOW)
			Popup_Toggle_BUYNOW(true);
		
		// Arrow 2 is hidden at the last index and arrow 0 at the first, so no arrow points past
		// the end of the row.
		if (boat_index != boat_blips.Count-1)
			ArrowToggle(2, true);
		
		if (boat_index != 0)
			ArrowToggle(0, true);
	}	
	
	/// <summary>
	/// Each stat has five pip slots. Slots at or past the max are fully hidden, slots below the max
	/// but at or above the level show only the background, and slots below the level show the
	/// filled renderer. With a max of 3 and a level of 1: slot 0 filled, slots 1-2 background,
	/// slots 3-4 hidden.
	/// </summary>
	private void UpdateStats()
	{
		for(int i=0; i<5; i++)
		{
			if (i>=MaxStats[0])
			{
				StatRenderer0[i].enabled = false;
				StatBackground0[i].enabled = false;
			}
			else if (i>=Stats[0]) 
			{
				StatRenderer0[i].enabled = false;
				StatBackground0[i].enabled = true;
			}
			else
			{
				StatRenderer0[i].enabled = true;
			}
		}
		
		for(int i=0; i<5; i++)
		{
			if (i>=MaxStats[1])
			{
				StatRenderer1[i].enabled = false;
				StatBackground1[i].enabled = false;
			}
			else if (i>=Stats[1]) 
			{
				StatRenderer1[i].enabled = false;
				StatBackground1[i].enabled = true;
			}
			else
			{
				StatRenderer1[i].enabled = true;
			}
		}

		for(int i=0; i<5; i++)
		{
			if (i>=MaxStats[2])
			{
				StatRenderer2[i].enabled = false;
				StatBackground2[i].enabled = false;
			}
			else if (i>=Stats[2]) 
			{
				StatRenderer2[i].enabled = false;
				StatBackground2[i].enabled = true;
			}
			else
			{
				StatRenderer2[i].enabled = true;
			}
		}

		for(int i=0; i<5; i++)
		{
			if (i>=MaxStats[3])
			{
				StatRenderer3[i].enabled = false;
				StatBackground3[i].enabled = false;
			}
			else if (i>=Stats[3]) 
			{
				StatRenderer3[i].enabled = false;
				StatBackground3[i].enabled = true;
			}
			else
			{
				StatRenderer3[i].enabled = true;
			}
		}

		for(int i=0; i<5; i++)
		{
			if (i>=MaxStats[4])
			{
				StatRenderer4[i].enabled = false;
				StatBackground4[i].enabled = false;
			}
			else if (i>=Stats[4]) 
			{
				StatRenderer4[i].enabled = false;
				StatBackground4[i].enabled = true;
			}
			else
			{
				StatRenderer4[i].enabled = true;
			}
		}
	}
	
	private void WriteStats()
	{
		// Stores this boat's levels, then saves the whole owned-item map as "key:value|" pairs.
		PlayerInfo.PlayerOwnedItems[PlayerInfo.StoreItems[0][PlayerInfo.StoreItems[0].Count-1 - boat_index].ToolID] = UTILITY.INT_ARRAY_TO_STRING(Stats);
		string data = string.Empty;
		foreach(KeyValuePair<string, string> item in PlayerInfo.PlayerOwnedItems)
		{
			data += item.Key + ":" + item.Value + "|";
		}
		
		DATA.SET("PlayerOwnedItems", data);
	}
	
	private void CloseUpgradeWindow()
	{
		// The popups are moved out to x = 100; Upgrade_Popup brings them back by moving them to
		// the origin.
		NotEnoughMoney_Popup.position = new Vector3(100,0,0);
		NotEnoughMoney_Popup_Text.Close();
		
		Boat_Popup.position = new Vector3(100,0,0);
		Boat_Popup_Text.Close();
		
		UPGRADE_WINDOW_OPEN = false;
	}
	
	private void TouchedButton(string button_name)
	{
		// The second toggle undoes the pressed look set when the touch began, then the button
		// acts.
		Button_Toggle(button_name);
		Button_Pressed(button_name);
	}

	/// <summary>
	/// The price comes from the stat's current level: costs [100, 200] at level 1 give 200. If
	/// there are no costs or no entry for that level, no window opens.
	/// </summary>
	private void Upgrade_Popup(int m_current_upgrade_index, string m_Current_Cost_Type)
	{
		current_upgrade_index = m_current_upgrade_index;
		int current_index = Stats[current_upgrade_index];
		
		if (!Current_Costs.ContainsKey(m_Current_Cost_Type))
		{
			Debug.Log("Costs did not contain " + m_Current_Cost_Type);
			return;
		}
		if (Current_Costs[m_Current_Cost_Type].Count <= current_index)
		{
			Debug.Log("Index overflow");
			return;
		}
		
		Current_Cost_Type = m_Current_Cost_Type;
		Current_Cost = Current_Costs[Current_Cost_Type][current_index];
		
		UPGRADE_WINDOW_OPEN = true;
		
		if (current_index < MaxStats[current_upgrade_index] && Current_Cost <= PlayerInfo.SwampBucks) 
		{
			Boat_Popup.position = new Vector3(0,0,0);
			Boat_Popup_Text.Setup("Upgrade for $" + Current_Cost.ToString());
		}
		else
		{
			NotEnoughMoney_Popup.position = new Vector3(0,0,0);
			NotEnoughMoney_Popup_Text.Setup("You need and do not have $" + Current_Cost.ToString());
		}
	}
	
	private void Button_Pressed (string button_name)
	{
		switch (button_name)
		{
			case "upgrade0":
			
				// Upgrade buttons do nothing while the info, buy or help popup is up.
				if (POPUP_INFO || POPUP_BUYNOW || POPUP_HELP) return;
			
				Sound.m.Play("MenuSelect",false);
				
				if (UPGRADE_WINDOW_OPEN) CloseUpgradeWindow();
				Upgrade_Popup(0, "Durability Cost");
				
				break;
			
			case "upgrade1":
			
				if (POPUP_INFO || POPUP_BUYNOW || POPUP_HELP) return;
			
				Sound.m.Play("MenuSelect",false);
				
				if (UPGRADE_WINDOW_OPEN) CloseUpgradeWindow();
				Upgrade_Popup(1, "Armor Cost");
				
				break;
				
			case "upgrade2":
			
				if (POPUP_INFO || POPUP_BUYNOW || POPUP_HELP) return;
			
				Sound.m.Play("MenuSelect",false);
				
				if (UPGRADE_WINDOW_OPEN) CloseUpgradeWindow();
				Upgrade_Popup(2, "Top Speed Cost");
				
				break;
				
			case "upgrade3":
			
				if (POPUP_INFO || POPUP_BUYNOW || POPUP_HELP) return;
			
				Sound.m.Play("MenuSelect",false);
				
				if (UPGRADE_WINDOW_OPEN) CloseUpgradeWindow();
				Upgrade_Popup(3, "Acceleration Cost");
				
				break;
				
			case "upgrade4":
			
				if (POPUP_INFO || POPUP_BUYNOW || POPUP_HELP) return;
			
				Sound.m.Play("MenuSelect",false);
				
				if (UPGRADE_WINDOW_OPEN) CloseUpgradeWindow();
				Upgrade_Popup(4,"Maneuverability Cost");
				
				break;
				
			case "No":
				
				Sound.m.Play("MenuClunk",false);
				CloseUpgradeWindow();
				
				break;
				
			case "Ok":
				
				Sound.m.Play("MenuClunk",false);
				CloseUpgradeWindow();
			
				break;
				
			case "Yes":
				Sound.m.Play("MenuSelect",false);
		
				// Raises the level, saves it, then pays and saves the balance. With costs [100,
				// 200, 300], going from level 0 to 1 costs 100, and the popup then offers 200 if
				// the player can afford it, else it closes.
				if (Stats[current_upgrade_index] < MaxStats[current_upgrade_index])
				{
					Stats[current_upgrade_index] += 1;
					WriteStats();
					PlayerInfo.SwampBucks -= Current_Cost;
					DATA.SET("SwampBucks", PlayerInfo.SwampBucks);
				
					// HURRAY WE GOT A LEVEL UP
					if (Stats[current_upgrade_index] < MaxStats[current_upgrade_index])
					{
						Current_Cost = Current_Costs[Current_Cost_Type][Stats[current_upgrade_index]];

						if (Current_Cost <= PlayerInfo.SwampBucks)
							Boat_Popup_Text.Setup("Upgrade for $" + Current_Cost.ToString());
						else
							CloseUpgradeWindow();
					}
					else
					{
						CloseUpgradeWindow();
					}
				}
				
				UpdateStats();
			break;
			
			case "exit":
			if (POPUP_HELP) return;
			Sound.m.Play("MenuSelect",false);
			
			Info_Text.Close();
			CloseUpgradeWindow();
			LoadingScreen.m.LoadingBegins("YourCamp", true);
			
			break;
			
			case "Buynow":

			if (POPUP_HELP) return;
			Sound.m.Play("MenuSelect",false);
			PlayerInfo.Last_Store_Tab = 0;
			PlayerInfo.Last_Store_Item = boat_index-1;
			
			Info_Text.Close();
			CloseUpgradeWindow();
			LoadingScreen.m.LoadingBegins("Store", true);
			
			break;
			
			case "right":
			if (POPUP_HELP) return;
			if (UPGRADE_WINDOW_OPEN) CloseUpgradeWindow();
			StartCoroutine(DisplayNewBoat(1));
			break;
			
			case "left":
			if (POPUP_HELP) return;
			if (UPGRADE_WINDOW_OPEN) CloseUpgradeWindow();
			StartCoroutine(DisplayNewBoat(-1));
			break;
			
			case "Help":
			// Help opens only when no info popup, help popup or upgrade window is up.
			if (POPUP_INFO || POPUP_HELP || UPGRADE_WINDOW_OPEN) return;
			
			POPUP_HELP = true;
			Help_Popup.Open();
			
			break;
			
			case "Close":
			POPUP_HELP = false;
			Help_Popup.Close();
			break;
		}
	}
	
	private void Button_Toggle (string button_name)
	{
		// While help is open, only the Close button changes look.
		if (POPUP_HELP && button_name != "Close") return;
		
		foreach (Button_Info button in button_info)
		{
			if (button_name == button.name)
			{
				// The state flips rather than being set, so every press must be toggled twice, at
				// touch start and at release or slide-off.
				button.pressed = !button.pressed;
				
				button.on.active = button.pressed;
				button.off.active = !button.pressed;
				break;
			}
		}
	}
	
	/// <summary>
	/// Marks two opposite corners of the swipe box, using the same bounds Update checks.
	/// </summary>
	void OnDrawGizmos() {
		Gizmos.DrawSphere(transform.position - new Vector3(RotateBox.width/2, RotateBox.height/2,0) + new Vector3(RotateBox.x, RotateBox.y, 0), 0.05f);
		Gizmos.DrawSphere(transform.position + new Vector3(RotateBox.width/2, RotateBox.height/2,0) + new Vector3(RotateBox.x, RotateBox.y, 0), 0.05f);
	}
}
