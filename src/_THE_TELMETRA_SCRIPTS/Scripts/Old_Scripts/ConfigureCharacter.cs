/*
 * Drives a character customisation screen. Start waits for CharacterGenerator to be ready, builds
 * a model from the current owned-character string, and lays out a horizontal strip of option
 * sprites for the active tab. Update follows the first touch: it raycasts through two GUI cameras
 * and remembers the pressed object's name, scrolls the strip or spins the model while dragging,
 * and passes the name to TouchedButton on release. TouchedButton decodes that name to equip an
 * item, toggle a bait slot, open the store, switch tabs or switch characters. Choices go into
 * PlayerInfo, are saved with DATA.SET, and SetConfig/UpdateConfig rebuild the model; while POPUP
 * is set, most input is ignored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class ConfigureCharacter : MonoBehaviour
{
	
	public Camera GUI_Camera_one;
	public Camera GUI_Camera_two;
	
	public GameObject Option_Prefab;
	public GameObject Not_Owned_Prefab;
	public GameObject Tab_Prefab;
	
	public Transform CharacterPosition;	
	/// <summary>
	/// Index into tab_info and PlayerInfo.CharacterOptions; tab 4 uses multi-slot bait logic and
	/// tab 5 attaches a gun instead of editing the character string.
	/// </summary>
	private int Current_Tab = 0;
	private GameObject character;	
	private CharacterGenerator generator;
	
	/// <summary>
	/// Kept across model rebuilds so UpdateConfig replays the same looping clip on each newly
	/// generated character.
	/// </summary>
	private string Current_Animation_Name = "generic_standing_idle1";

	/// <summary>
	/// First and last spawned options; Update clamps scrolling so neither edge passes ViewDistance
	/// on the x axis.
	/// </summary>
	public Transform left_face;
	public Transform right_face;
	public tk2dTextMesh NameText;	
	
	/// <summary>
	/// Both the x where the first option spawns (ViewDistance + 0.3 per index) and the boundary
	/// used by the scroll clamp.
	/// </summary>
	public float ViewDistance = 5.0f;
	/// <summary>
	/// Maps a tab index to a field position in the '|' separated character string; -1 makes
	/// SetConfig ignore that tab.
	/// </summary>
	public  int[] translator;

	/// <summary>
	/// x,y offset the box centre from this transform's position and width/height are full extents;
	/// a touch that begins inside scrolls the option strip.
	/// </summary>
	public Rect RotateBox;
	/// <summary>
	/// Same box convention as RotateBox; a touch that begins inside spins CharacterPosition.
	/// </summary>
	public Rect CharacterRotateBox;
	
	
	public Button_Info[] button_info;
	public Button_Info[] tab_info;	
	
	/// <summary>
	/// Six selection markers. Outside the bait tab all six sit on the equipped option; in the bait
	/// tab, Selector[0] marks item 0 and Selector[1..5] mark the five bait slots.
	/// </summary>
	public Transform[] Selector;
	
	public List<Transform> Options;
	
	private Transform category_container;
	
	private bool IN_ROTATE_BOX;
	private bool IN_CHARACTER_BOX;
	/// <summary>
	/// Strip scroll accumulated since the touch began; TouchedButton ignores option taps once its
	/// magnitude reaches 0.05, so a drag does not select.
	/// </summary>
	private float total_distance = 0.0f;
	private float starting_x;
	/// <summary>
	/// Name of the object pressed at touch start, cut at the first '='; cleared when the finger
	/// slides off it, which cancels the release action.
	/// </summary>
	private string hit_name = string.Empty;
	
	public Transform BaitSlotsFull_Popup;
	public ScrollText BaitSlotsFull_Text;
	public ScrollText ItemInfo_Text;
	
	private GameObject my_Gun_GameObject;
	
	
	
	public HelpPopup Help_Popup;
	private bool POPUP = false;
	private int Tab_Index = 0;	
	/// <summary>
	/// Previous frame's touch screen position, used for the character spin delta.
	/// </summary>
	private Vector3 touch_position;
	// Use this for initialization
	IEnumerator Start ()
	{
	
		// Placeholder, so SpawnOptions' first Destroy of the container has an object to remove.
		category_container = new GameObject().transform;
		
		ItemInfo_Text.Setup(string.Empty,string.Empty,string.Empty);
		
		
				
		BaitSlotsFull_Text.Close();
			
		
		// The popup is hidden by shifting it 500 units right; TouchedButton shifts it back by -500
		// to show it.
		BaitSlotsFull_Popup.transform.Translate(new Vector3(500,0,0));	
	
		
	while(!CharacterGenerator.ReadyToUse)
	{
		yield return null;
	}
	
	// The generator starts from the current owned-character string, with
	// PlayerInfo.DefaultCharacterConfig as the other config argument.
	generator = CharacterGenerator.CreateWithConfig("cc-",PlayerInfo.PlayerOwnedCharacters[PlayerInfo.CurrentCharacterIndex],PlayerInfo.DefaultCharacterConfig);
	
		Help_Popup.Close();

		// The model must exist before SpawnOptions, because the gun tab calls EquipGun, which
		// searches the character's bones.
		yield return StartCoroutine(UpdateConfig());

			LoadingScreen.m.LoadingFinished();
			
			// Options are spawned only after the loading screen has finished closing.
			while(LoadingScreen.ENABLED)
			{
				yield return null;	
			}
		
		SpawnOptions(Current_Tab);
		
		
	}
	
	void SpawnOptions(int tab_index)
	{	
		Tab_Index = tab_index;
		

		
		// Selectors are moved back under this object first; otherwise destroying the container
		// would destroy them along with the old options they were parented to.
		for(int j = 0; j < 6; j++)
		{
			Selector[j].parent = transform;	
		}
		
		Destroy(category_container.gameObject);		
		Options = new List<Transform>();	
			
		GameObject ob = gameObject;
		int index = 0;	
		bool first_item_done = false;
		CharacterOption[] group = PlayerInfo.CharacterOptions[tab_index];
		
		category_container = new GameObject(tab_index.ToString()).transform;
		category_container.parent = transform;
		category_container.localPosition = Vector3.zero;
		
		// All -1 means no bait slot matches. It is replaced only for the bait tab, whose equipped
		// entry holds a slot array.
		int[] current_config = new int[6]{-1,-1,-1,-1,-1,-1};
		
		if(tab_index == 4)
		{
			current_config = UTILITY.STRING_TO_INT_ARRAY(PlayerInfo.PlayerEquippedItems[Current_Tab]);
		}
		
		// Tab 3 is filtered by the third '|' field: "male" shows entries 0-5, any other value
		// skips those and shows entries from 6 on.
		bool show_female_only = (tab_index == 3 && PlayerInfo.PlayerOwnedCharacters[PlayerInfo.CurrentCharacterIndex].Split('|')[2] != "male");
		bool show_male_only = (tab_index == 3 && PlayerInfo.PlayerOwnedCharacters[PlayerInfo.CurrentCharacterIndex].Split('|')[2] == "male");
		
		// count numbers only the shown entries, so on tab 3 a non-male list starts at 0 again;
		// TouchedButton adds the 6 back when it reads CharacterOptions.
		int count = 0;
		
		for(int i = 0; i < group.Length; ++i)
		{
			if(show_female_only && i < 6)
			{
				continue;	
			}
			
			if(show_male_only && i > 5)
			{
				break;		
			}
			
			// Options sit 0.3 apart on x, e.g. the third shown option (index 2) spawns at
			// ViewDistance + 0.6.
			ob = Instantiate(Option_Prefab,new Vector3((index * 0.3f) + ViewDistance,0.23f,0.3f),Quaternion.identity)as GameObject;
			// Name format "tab-count-option" is what TouchedButton parses. Children get the same
			// name, so a ray hitting a child reports the same button.
			ob.name = Current_Tab.ToString() + "-" + count + "-" + group[i].Option;
			
			foreach(Transform t in ob.transform)
			{
				t.name = Current_Tab.ToString() + "-" + count + "-" + group[i].Option;
			}
			
			ob.GetComponent<tk2dSprite>().spriteId = group[i].SpriteId;
			
			ob.transform.parent = category_container;
					
			// Options with a ToolID that is absent or has quantity "0" get an overlay. Its
			// four-part name "tab-count-tabid-itemid" sends a tap to the store branch.
			if(!string.IsNullOrEmpty(group[i].ToolID))
			{
				if(!PlayerInfo.PlayerOwnedItems.ContainsKey(group[i].ToolID) || PlayerInfo.PlayerOwnedItems[group[i].ToolID] == "0")
				{
					GameObject item_ob;
					item_ob = Instantiate(Not_Owned_Prefab
							,new Vector3((index * 0.3f) + ViewDistance,0.23f,0.2f)
							,Quaternion.identity)as GameObject;
						
					item_ob.name = Current_Tab.ToString() + "-" + count + "-" + group[i].TabID + "-" + group[i].ItemID;
					item_ob.transform.parent = ob.transform;
				}		
			}
			
			if(tab_index != 4)
			{
				// Non-bait tabs store the equipped option as a single index string, which is
				// compared with the shown position.
				if(count == UTILITY.STRING_TO_INT(PlayerInfo.PlayerEquippedItems[tab_index]) )
				{
					for(int j = 0; j < 6; j++)
					{
						Selector[j].parent = ob.transform;
						Selector[j].localPosition = new Vector3(-0.045f,-0.35f,-0.1f);
					}
					ItemInfo_Text.Setup(group[i].Desc_Text,group[i].Left_Text,group[i].Right_Text);
				}
			}
			else
			{
				// Bait item 0 is never slotted; Selector[0] always marks it.
				if(count == 0)
				{
					Selector[0].parent = ob.transform;
					Selector[0].localPosition = new Vector3(-0.045f,-0.35f,-0.1f);
				}
				
				// Each slot's selector goes to the option whose position matches the slot value;
				// empty slots (-1) are parked far off at x 500.
				for(int j = 1; j < 6; j++)
				{
					if(current_config[j] == count)
					{
						Selector[j].parent = ob.transform;
						Selector[j].localPosition = new Vector3(-0.045f,-0.35f,-0.1f);
					}
					else if(current_config[j] == -1)
					{
						Selector[j].parent = transform;
						Selector[j].localPosition = new Vector3(500,-0.35f,-0.1f);						
					}
				}
				
				// The bait tab always opens showing item 0's info with an "inf" quantity.
				ItemInfo_Text.Setup(group[0].Desc_Text,"Quantity:\n" + group[0].Left_Text,"inf\n" + group[0].Right_Text);
			}
			
			Options.Add(ob.transform);
			index++;
			
			if(!first_item_done)
			{
				first_item_done = true;
				left_face = ob.transform;
			}
			
			count++;
		}
		
		// If nothing was spawned, ob is still this component's gameObject, so right_face becomes
		// this transform.
		right_face = ob.transform;
		
		category_container.transform.Translate(new Vector3(-0.37999973f,0,0));
		
		// Tab 5 shows the equipped gun in the model's hand.
		if(Current_Tab == 5)
			EquipGun();
	}
	
	public void Update()
	{
		float x_move = 0;
		float rot_move = 0;

		if(Input.touchCount == 0)
		{

		}
		else
		{		
			
			Touch touch = Input.GetTouch(0);
			
	

			RaycastHit hit = new RaycastHit();
			
			Ray ray = GUI_Camera_one.ScreenPointToRay(touch.position);		
			Ray ray2 = GUI_Camera_two.ScreenPointToRay(touch.position);		

			// Short-circuit: the second camera is tried only if the first ray misses, and hit
			// holds whichever succeeded.
			if (Physics.Raycast(ray, out hit, 1024) || Physics.Raycast(ray2, out hit, 1024)) 
			{
			switch (touch.phase)
     		{
				case TouchPhase.Began:
					
				
					Vector3 begin_position = GUI_Camera_one.ScreenToWorldPoint(touch.position);
				
					// Box test around centre transform.position + (x, y): e.g. transform x 0,
					// RotateBox.x 1 and width 4 accept x strictly between -1 and 3.
					if(begin_position.x > transform.position.x - (RotateBox.width/2) + RotateBox.x && begin_position.x < transform.position.x + (RotateBox.width/2) + RotateBox.x)
					{
						if(begin_position.y > transform.position.y - (RotateBox.height/2) + RotateBox.y && begin_position.y < transform.position.y + (RotateBox.height/2) + RotateBox.y)
						{
							IN_ROTATE_BOX = true;
							
							starting_x = begin_position.x;
						}
					}
					
					if(begin_position.x > transform.position.x - (CharacterRotateBox.width/2) + CharacterRotateBox.x && begin_position.x < transform.position.x + (CharacterRotateBox.width/2) + CharacterRotateBox.x)
					{
						if(begin_position.y > transform.position.y - (CharacterRotateBox.height/2) + CharacterRotateBox.y && begin_position.y < transform.position.y + (CharacterRotateBox.height/2) + CharacterRotateBox.y)
						{							
							IN_CHARACTER_BOX = true;					
						}
					}
					
					total_distance = 0;
					// Button names are compared only up to the first '='.
					hit_name = hit.transform.name.Split('=')[0];
				
					// Toggled once on press and again on release or slide-off, so the button shows
					// pressed only while held.
					Button_Toggle(hit_name);
								
					break;
					
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					
					if(!string.IsNullOrEmpty(hit_name))
					{
						TouchedButton(hit_name);
					}
					
					IN_CHARACTER_BOX = false;	
					IN_ROTATE_BOX = false;
					break;
					
				case TouchPhase.Moved:
					
					// Sliding onto a different object cancels the press, so lifting the finger
					// later triggers nothing.
					if(!string.IsNullOrEmpty(hit_name) && hit.transform.name.Split('=')[0] != hit_name)
					{					
						Button_Toggle(hit_name);
						hit_name = string.Empty;				
					}
				
					if(IN_ROTATE_BOX)
					{
						Vector3 drag_position = GUI_Camera_one.ScreenToWorldPoint(touch.position);
					
						// Per-frame world delta, because starting_x is then moved to the current
						// point.
						x_move = drag_position.x - starting_x;
						
						starting_x = drag_position.x;
					}
					else if(IN_CHARACTER_BOX)
					{
						// Screen-pixel delta since the previous frame, scaled by 0.005.
						rot_move = (touch.position.x - touch_position.x) * 0.005f;
					}
					
					break;
     			}
			}
			else
			{
				switch (touch.phase)
     		{
				case TouchPhase.Began:
					
					// A touch that starts on empty space must not fire a button left over from an
					// earlier touch.
					hit_name = string.Empty;
					Vector3 begin_position = GUI_Camera_one.ScreenToWorldPoint(touch.position);
				
					if(begin_position.x > transform.position.x - (RotateBox.width/2) + RotateBox.x && begin_position.x < transform.position.x + (RotateBox.width/2) + RotateBox.x)
					{
						if(begin_position.y > transform.position.y - (RotateBox.height/2) + RotateBox.y && begin_position.y < transform.position.y + (RotateBox.height/2) + RotateBox.y)
						{
							IN_ROTATE_BOX = true;
							
							starting_x = begin_position.x;
						}
					}
			
					if(begin_position.x > transform.position.x - (CharacterRotateBox.width/2) + CharacterRotateBox.x && begin_position.x < transform.position.x + (CharacterRotateBox.width/2) + CharacterRotateBox.x)
					{
						if(begin_position.y > transform.position.y - (CharacterRotateBox.height/2) + CharacterRotateBox.y && begin_position.y < transform.position.y + (CharacterRotateBox.height/2) + CharacterRotateBox.y)
						{							
							IN_CHARACTER_BOX = true;					
						}
					}
					break;
					
				case TouchPhase.Ended:
				case TouchPhase.Canceled:					
					// Releasing over empty space only restores the pressed button's look; no
					// action runs.
					if(!string.IsNullOrEmpty(hit_name))
					{
						Button_Toggle(hit_name);
						hit_name = string.Empty;
					}
					IN_CHARACTER_BOX = false;	
					IN_ROTATE_BOX = false;
					break;
					
				case TouchPhase.Moved:
				
					if(IN_ROTATE_BOX)
					{
						Vector3 drag_position = GUI_Camera_one.ScreenToWorldPoint(touch.position);
					
						x_move = drag_position.x - starting_x;
						
						starting_x = drag_position.x;
					}
					else if(IN_CHARACTER_BOX)
					{
						rot_move = (touch.position.x - touch_position.x) * 0.005f;
					}
					
					break;
     			}
			}

			touch_position = touch.position;
		}

		
		// With a popup open, rotation, scrolling and the back button are all skipped.
		if(POPUP)	//No character or item info manipulation...
		{
			return;	
		}
		

		// Negated and scaled: a 10 px right drag gives rot_move 0.05, i.e. -62.5 * deltaTime
		// degrees about y.
		CharacterPosition.Rotate(new Vector3(0,-rot_move * 1250 * Time.deltaTime,0));
		
		
		total_distance += x_move;		
	
        // The hardware back button behaves like the exit button.
        if (GameUtil.BackButtonPressed()) 
        {    
			Debug.Log("Back");
			TouchedButton("exit");	

        }	
		
		if(x_move == 0)
		{
			return;
		}
		
		if(x_move > 0)
		{
			// Dragging right stops with the first option at ViewDistance, e.g. left_face at 4.9,
			// ViewDistance 5, x_move 0.3 becomes 0.1.
			if(left_face.position.x + x_move > ViewDistance)
			{
				x_move = ViewDistance - left_face.position.x;
			}
		}
		else if(x_move < 0)
		{
			// Dragging left stops once the last option reaches ViewDistance.
			if(right_face.position.x + x_move < ViewDistance)
			{
				x_move = ViewDistance - right_face.position.x;
			}
		}
		
		
		category_container.transform.Translate(new Vector3(x_move,0,0));
	}
	
	void TouchedButton(string button_name)
	{
		// While a popup is open, only the buttons that close it are handled.
		if(POPUP && button_name != "Close" && button_name != "baitslotsfull")
			return;
		
		// Option and overlay names begin with the tab number, so a match means a tap inside the
		// current strip.
		if(button_name.StartsWith(Current_Tab.ToString()))
		{
			if(Mathf.Abs(total_distance) >= 0.05f)
			{
				return;
			}
			
			string[] split_buttons = button_name.Split('-');
			
			if(split_buttons.Length < 3)
			{
				return;	
			}
			
			// Three parts come from an option sprite; four or more come from a not-owned overlay.
			if(split_buttons.Length < 4)
			{		
				string[] generalized_character = PlayerInfo.PlayerOwnedCharacters[PlayerInfo.CurrentCharacterIndex].Split('|');

				if(Current_Tab == 4)	//Selects Bait
				{
					int clicked_item = UTILITY.STRING_TO_INT(split_buttons[1]);
					
					
					
					// Item 0 cannot be slotted; a tap only shows its info.
					if(clicked_item == 0)
					{
						CharacterOption co1 = PlayerInfo.CharacterOptions[Tab_Index][clicked_item];
										
						ItemInfo_Text.Setup(co1.Desc_Text,"Quantity:\n" + co1.Left_Text,"inf\n" + co1.Right_Text);
												
						return;
					}
					
					bool found_match = false;
					
					int[] config_bait = UTILITY.STRING_TO_INT_ARRAY(PlayerInfo.PlayerEquippedItems[Current_Tab]);
					
					// Tapping an item already in a slot empties that slot, hides its selector and
					// saves.
					for(int j = 1; j < 6; j++)
					{
						if(config_bait[j] == clicked_item)//remove
						{
							config_bait[j] = -1;
							Selector[j].parent = transform;
							Selector[j].localPosition = new Vector3(500,-0.35f,-0.1f);	

							PlayerInfo.PlayerEquippedItems[Current_Tab] = UTILITY.INT_ARRAY_TO_STRING(config_bait);
							Debug.Log("NOW " + PlayerInfo.PlayerEquippedItems[Current_Tab]);
							DATA.SET("PlayerEquippedItems",UTILITY.STRING_ARRAY_TO_STRING(PlayerInfo.PlayerEquippedItems.ToArray()));
							found_match = true;
							
							// Store items are listed in reverse, e.g. with 10 bait store items,
							// clicked item 3 maps to store index 6.
							int tool_index = PlayerInfo.StoreItems[2].Count - 1 - clicked_item;
							string tool_id = PlayerInfo.StoreItems[2][tool_index].ToolID;
							string tool_quantity = PlayerInfo.PlayerOwnedItems[tool_id];
							int quantity_number = UTILITY.STRING_TO_INT(tool_quantity);
							
							CharacterOption co2 = PlayerInfo.CharacterOptions[Tab_Index][clicked_item];
										
							ItemInfo_Text.Setup(co2.Desc_Text,"Quantity:\n" + co2.Left_Text,quantity_number + "\n" + co2.Right_Text);
							
							break;
						}
					}
					
					if(!found_match)	//Put On slot
					{
						// Otherwise the item goes into the first empty slot of 1-5; the bait tab
						// is unfiltered, so Options[clicked_item] is the tapped option.
						for(int j = 1; j < 6; j++)
						{
							if(config_bait[j] == -1)
							{
								config_bait[j] = clicked_item;
								Selector[j].parent = Options[config_bait[j]].transform;
								Selector[j].localPosition = new Vector3(-0.045f,-0.35f,-0.1f);				
								
								PlayerInfo.PlayerEquippedItems[Current_Tab] = UTILITY.INT_ARRAY_TO_STRING(config_bait);
								Debug.Log("NOW " + PlayerInfo.PlayerEquippedItems[Current_Tab]);
								DATA.SET("PlayerEquippedItems",UTILITY.STRING_ARRAY_TO_STRING(PlayerInfo.PlayerEquippedItems.ToArray()));
								found_match = true;
								break;
							}							
						}
						
						// With all five slots filled, the full popup is shown and POPUP blocks
						// other input until "baitslotsfull" is tapped.
						if(!found_match && !POPUP)
						{
							POPUP = true;	

							BaitSlotsFull_Popup.transform.Translate(new Vector3(-500,0,0));				
							BaitSlotsFull_Text.Setup("Your bait slots are full");
						}
					}
					
					// Runs after add, remove or full alike, so the info text always ends up
					// showing the tapped item's owned quantity.
					int tool_index_2 = PlayerInfo.StoreItems[2].Count - 1 - clicked_item;
					string tool_id_2 = PlayerInfo.StoreItems[2][tool_index_2].ToolID;
					string tool_quantity_2 = PlayerInfo.PlayerOwnedItems[tool_id_2];
					int quantity_number_2 = UTILITY.STRING_TO_INT(tool_quantity_2);
					
					CharacterOption this_option = PlayerInfo.CharacterOptions[Tab_Index][clicked_item];
								
					ItemInfo_Text.Setup(this_option.Desc_Text,"Quantity:\n" + this_option.Left_Text,quantity_number_2 + "\n" + this_option.Right_Text);
				}		
				else
				{
					// Outside the gun tab, a selection is applied only when the character string's
					// first field is empty.
					if(Current_Tab != 5 && !string.IsNullOrEmpty(generalized_character[0]))
					{
						return;
					}
					
					PlayerInfo.PlayerEquippedItems[Current_Tab] = split_buttons[1];	//The Tab: (0,1,2,3,4,5 corresponding to [Hat,Glasses,Beard,Headgear,Bait,Gun]) --> The Clicked Index of the item
					DATA.SET("PlayerEquippedItems",UTILITY.STRING_ARRAY_TO_STRING(PlayerInfo.PlayerEquippedItems.ToArray()));
				
					for(int j = 0; j < 6; j++)
					{
						Selector[j].parent = Options[UTILITY.STRING_TO_INT(PlayerInfo.PlayerEquippedItems[Current_Tab])].transform;//Show the Current Configuration in the Tab...
						Selector[j].localPosition = new Vector3(-0.045f,-0.35f,-0.1f);	//Move Selector to current configuration.
					}
					
					if(Current_Tab != 5)
					{					
						// The third name part is the option text written into the character
						// string.
						SetConfig(split_buttons[2],Current_Tab);			
					}
					else
					{
						Debug.Log("new gun " + PlayerInfo.PlayerEquippedItems[5]);	
						EquipGun();
					}
					
					// Restores the CharacterOptions index skipped by the tab 3 non-male filter,
					// e.g. shown position 2 reads entry 8.
					CharacterOption co = PlayerInfo.CharacterOptions[Tab_Index][UTILITY.STRING_TO_INT(split_buttons[1]) + (Tab_Index == 3 && generalized_character[2] != "male" ? 6 : 0)];
								
					ItemInfo_Text.Setup(co.Desc_Text,co.Left_Text,co.Right_Text);
				}
			}
			else
			{
				
				
				// Opening the store requires both the tab and item parts; they are saved so the
				// Store scene can open at that item.
				if(!string.IsNullOrEmpty(split_buttons[2]) && !string.IsNullOrEmpty(split_buttons[3]))	//Go To Store This Tab and Item...
				{
					
					
					
					PlayerInfo.Last_Store_Tab = UTILITY.STRING_TO_INT(split_buttons[2]);
					PlayerInfo.Last_Store_Item = UTILITY.STRING_TO_INT(split_buttons[3]);
					
					ItemInfo_Text.Close();
					
				LoadingScreen.m.LoadingBegins("Store",true);
				}
			}
		}
		else
		{	
			bool tab_button = false;
			// Counts positions in tab_info, so a tab's array position becomes Current_Tab and the
			// CharacterOptions group shown.
			int pressed_tab = 0;
			
			foreach(Button_Info tab in tab_info)
			{
				if(tab.name == button_name)
				{
					tab_button = true;
					
					Sound.m.Play("MenuSelect");

					Current_Animation_Name = "generic_standing_idle1";
					
					// Only the "guns" tab uses the gun idle clip; leaving it removes any attached
					// gun.
					if(button_name == "guns")
					{
						Current_Animation_Name = "gun_idle";
					}
					else
					{
						if(my_Gun_GameObject != null)
							Destroy(my_Gun_GameObject);	
					}
				
					if(character.animation.GetClip(Current_Animation_Name) == null)
					{
						Debug.Log("Animation not present " + Current_Animation_Name);	
					}
					else
					{
						character.animation[Current_Animation_Name].wrapMode = WrapMode.Loop;
						character.animation.Play(Current_Animation_Name);			
					}
					
					tab.off.active = false;
					tab.on.active = true;	
					
					
					// Exactly one tab shows its "on" object.
					foreach(Button_Info other_tab in tab_info)
					{
						if(other_tab.name != button_name)
						{
							other_tab.off.active = true;
							other_tab.on.active = false;							
						}
					}
						
					// Rebuilding the strip also reattaches a gun when the new tab is 5.
					Current_Tab = pressed_tab;
					SpawnOptions(Current_Tab);
					break;
				}
				
				pressed_tab++;
			}
			
			if(!tab_button)
			{
			// Covers the release toggle for non-tab buttons, matching the toggle made on press.
			Button_Toggle(button_name);			

			
			switch(button_name)
			{
				case "exit":
					Sound.m.Play("MenuSelect");
					ItemInfo_Text.Close();
					// The generator is unloaded before the camp scene starts loading.
					generator.Unload();
					LoadingScreen.m.LoadingBegins("YourCamp",true);
					break;
				case "right":
					// At either end of the owned list, a clunk plays and the index is left
					// unchanged.
					if(PlayerInfo.CurrentCharacterIndex >= PlayerInfo.PlayerOwnedCharacters.Count-1)
					{
						Sound.m.Play("MenuClunk");	
					}
					else
					{
						Sound.m.Play("MenuSelect");				
						PlayerInfo.CurrentCharacterIndex += 1;
						// PrepareConfig starts the new build; UpdateConfig waits for it and swaps
						// in the new model.
						generator.PrepareConfig(PlayerInfo.PlayerOwnedCharacters[PlayerInfo.CurrentCharacterIndex]);				
						StartCoroutine(UpdateConfig());
					}
				break;
				
				case "left":
					if(PlayerInfo.CurrentCharacterIndex <= 0)
					{
						Sound.m.Play("MenuClunk");						
					}
					else
					{
						Sound.m.Play("MenuSelect");					
						PlayerInfo.CurrentCharacterIndex -= 1;
						generator.PrepareConfig(PlayerInfo.PlayerOwnedCharacters[PlayerInfo.CurrentCharacterIndex]);						
						StartCoroutine(UpdateConfig());
					}
				break;
				
				case "baitslotsfull":
					POPUP = false;
					Sound.m.Play("MenuSelect");					
					BaitSlotsFull_Popup.transform.Translate(new Vector3(500,0,0));				
					BaitSlotsFull_Text.Close();
					
				break;
				
				case "Help":
					if(POPUP)
						return;
				
					ItemInfo_Text.Close();
					Help_Popup.Open();
					POPUP = true;
					break;
				
				case "Close":
					Help_Popup.Close();
					POPUP = false;
				break;
			}
			}
		}
	}
	
	
	/// <summary>
	/// Flips the pressed look of the first button_info entry with this name; names not in
	/// button_info change nothing.
	/// </summary>
	void Button_Toggle(string button_name)//Buttons at top... Hat Glasses Beard Headgear facemask bait guns
	{
		if(POPUP && button_name != "Close")
			return;
		
		foreach(Button_Info item in button_info)
		{
			if(button_name == item.name)
			{
				item.pressed = !item.pressed;
				item.on.active = item.pressed;
				item.off.active = !item.pressed;	
				break;			
			}
		}
	}
	
	void SetConfig (string item_name, int item_index)//(0,1,2,3,4,5 corresponding to [Hat,Glasses,Beard,Headgear,Bait,Gun]) --> The Clicked Index of the item,ID TagName
	{
		// Tabs mapped to -1 (such as bait or gun, if configured that way) leave the character
		// string unchanged.
		if(translator[item_index] == -1)
			return;//Editing Nonapplicable Item
		
		string[] generalized_character = PlayerInfo.PlayerOwnedCharacters[PlayerInfo.CurrentCharacterIndex].Split('|');//Selected Character...
		// Overwrites one field, e.g. with translator[1] = 4, a tab 1 choice replaces the fifth '|'
		// field.
		generalized_character[translator[item_index]] = item_name; 
		
		PlayerInfo.PlayerOwnedCharacters[PlayerInfo.CurrentCharacterIndex] = string.Join("|",generalized_character);
		
		Debug.Log("New Config: " + PlayerInfo.PlayerOwnedCharacters[PlayerInfo.CurrentCharacterIndex]);
		
		// The whole owned-character list is saved, not just the edited entry.
		DATA.SET("PlayerOwnedCharacters",UTILITY.STRING_ARRAY_TO_STRING(PlayerInfo.PlayerOwnedCharacters.ToArray()));
		
		generator.PrepareConfig(PlayerInfo.PlayerOwnedCharacters[PlayerInfo.CurrentCharacterIndex]);				
		StartCoroutine(UpdateConfig());			
	}
	
	IEnumerator UpdateConfig ()
	{
		// The name label changes at once, before the model is ready.
		NameText.text = PlayerInfo.CharacterNames[PlayerInfo.CurrentCharacterIndex];
		NameText.Commit();
		
		
		while(!generator.ConfigReady)
		{
			yield return null;
		}
		
		// The old model is destroyed only once the new config is ready, so the previous character
		// stays visible while waiting.
		if(character != null)
		{
			Destroy(character);	
		}
	
		
		character = generator.Generate();
	
		// Zeroed local transform places the model exactly at CharacterPosition, inheriting its
		// current spin.
		character.transform.parent = CharacterPosition;
		
		character.transform.localPosition = Vector3.zero;
		character.transform.localEulerAngles = Vector3.zero;
		character.transform.localScale = Vector3.one;
			
		character.name = character.name + "(Clone)";
		
		if(character.animation.GetClip(Current_Animation_Name) == null)
		{
			Debug.Log("Animation not present " + Current_Animation_Name);	
		}
		else
		{
			character.animation[Current_Animation_Name].wrapMode = WrapMode.Loop;
			character.animation.Play(Current_Animation_Name);			
		}
	}

	/// <summary>
	/// Editor-only outlines: RotateBox in the default gizmo colour, then the second camera's
	/// viewport rect in red, drawn with DrawBox's centre convention.
	/// </summary>
	void OnDrawGizmos() {
		DrawBox(RotateBox);
		Gizmos.color = Color.red;

		DrawBox(GUI_Camera_two.rect);
	
	}
	
	void DrawBox(Rect box)
	{
		// Corners are centre ± half extents, with the centre at transform.position + (box.x,
		// box.y), matching the touch box tests in Update.
		Vector3 top_right = transform.position + new Vector3(box.width/2.0f,box.height/2.0f,0) + new Vector3(box.x,box.y,0);
		Vector3 top_left = transform.position + new Vector3(- box.width/2.0f,+ box.height/2.0f,0) + new Vector3(box.x,box.y,0);
		Vector3 bottom_left = transform.position + new Vector3(- box.width/2.0f,- box.height/2.0f,0) + new Vector3(box.x,box.y,0);
		Vector3 bottom_right = transform.position + new Vector3(box.width/2.0f,-box.height/2.0f,0) + new Vector3(box.x,box.y,0);

		Gizmos.DrawSphere(top_right, 0.05f);
		Gizmos.DrawSphere(top_left, 0.05f);
		Gizmos.DrawSphere(bottom_left, 0.05f);
		Gizmos.DrawSphere(bottom_right, 0.05f);
		
		Gizmos.DrawLine(top_left,top_right);
		Gizmos.DrawLine(top_right,bottom_right);
		Gizmos.DrawLine(bottom_right,bottom_left);		
		Gizmos.DrawLine(bottom_left,top_left);
	}
	
	/// <summary>
	/// Every failure path logs and returns, leaving no gun attached, because any previous gun is
	/// destroyed first.
	/// </summary>
	void EquipGun()
	{
		
		if(my_Gun_GameObject != null)
			Destroy(my_Gun_GameObject);
		
		// The gun hand is found by the bone name "Bip01 R Finger0"; models without that bone get
		// no gun.
		Transform shooters_hand = GameUtil.FindChildTransform(character.transform,"Bip01 R Finger0");

		if(shooters_hand == null)
		{
			Debug.Log("cant find shooter's hand 'Bip01 R Hand'");
			return;	
		}
		
		// The gun list is reversed like bait, e.g. 4 guns and equipped index 0 read store item 3.
		int Weapon_id = PlayerInfo.StoreItems[3].Count - 1 - UTILITY.STRING_TO_INT(PlayerInfo.PlayerEquippedItems[5]);
		
		string gun_prefab = string.Empty;
		
		if(PlayerInfo.StoreItems[3][Weapon_id].stats.ContainsKey("Prefab"))
		{
			gun_prefab = PlayerInfo.StoreItems[3][Weapon_id].stats["Prefab"];
		}
		
		if(string.IsNullOrEmpty(gun_prefab))
		{
			Debug.Log("No Prefab Name");
			return;
		}
	
		// The prefab name comes from the store item's "Prefab" stat and is loaded from a Resources
		// "guns" folder.
		GameObject gun_game_object = Resources.Load("guns/" + gun_prefab) as GameObject;
		
		if(gun_game_object == null)
		{
			Debug.Log("No gun found! " + "guns/" + gun_prefab);
			return;
		}
		
		Debug.Log("Equipping! " + gun_prefab);
		
		my_Gun_GameObject = Instantiate(gun_game_object,shooters_hand.position,Quaternion.identity) as GameObject;
		
		Transform gun_t = my_Gun_GameObject.transform;
		gun_t.parent = shooters_hand;
		// A fixed local pose sets the gun's grip relative to the hand bone; it follows the hand as
		// the animation plays.
		gun_t.localRotation = Quaternion.Euler(72.42245f,221.1505f,197.6669f);
		gun_t.localPosition = new Vector3(0.02025310f,0.01491742f,0.02374462f);
		gun_t.localScale = new Vector3(1,1,1);
		
	}
}
