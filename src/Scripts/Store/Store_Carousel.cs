/*
 * Runs a store screen where the items of the current tab sit on a ring around this object's
 * vertical axis: the player swipes to turn the ring, taps an icon to open its info popup, and buys
 * through Purchase. Populate_Store rebuilds the icons for PlayerInfo.Last_Store_Tab over several
 * frames. Each item turns the ring back one arc_angle step, and each icon is recorded in
 * Store_Item_Positions together with its angle and its index in the tab's item list. Update turns
 * the first touch into taps, which go to TouchedButton, or swipes, which go to Rotate. The
 * rotation builds up in delta_angle, which moves selected_item_index and then eases back to the
 * nearest item. Button_Pressed and Purchase change PlayerInfo, persist the changes through
 * DATA.SET and repopulate. POPUP and POPULATING act as shared locks that make Update and most
 * handlers ignore input while a popup is open or the ring is being rebuilt.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Store_Carousel : MonoBehaviour {
  /// <summary>
  /// Used both to raycast touches against icon and button colliders and to turn a touch into a
  /// world point for the RotateBox test.
  /// </summary>
  public Camera GUI_Camera;
  public ItemInfoPopup item_info_popup;

  /// <summary>
  /// Rotation applied through Rotate since the last rebuild; Rotate keeps it between 0 and
  /// right_angle.
  /// </summary>
  private float current_angle = 0.0F;                             // how much are we currently rotated?
  /// <summary>
  /// Upper clamp for current_angle; once a tab is built it equals (icon count - 1) * arc_angle, so
  /// 4 icons give 2.1 rad.
  /// </summary>
  private float right_angle = 0.0F;                               // how much should we be able to go before easing? 
	/// <summary>
	/// Rotation since the selection last changed; Update's loops keep it within half an arc_angle
	/// of zero, and snapping then drives it to within 0.01 rad.
	/// </summary>
	private float delta_angle = 0.0F;                               // what was the weird rotation that we accumulated?
  /// <summary>
  /// Index into Store_Item_Positions, not into the tab's StoreItems list; item_position.number maps
  /// it back to the tab list.
  /// </summary>
  public int selected_item_index = 0;                             // what item is selected?
  /// <summary>
  /// Set when a touch that is not on a collider ends; Update then eases the ring 0.01 rad per frame
  /// until delta_angle is nearly zero.
  /// </summary>
  private bool SNAP_ITEM_INDEX = false;                           // SNAPPING
  /// <summary>
  /// While true, Update ignores all input and the exit, coins and other buttons do nothing.
  /// </summary>
  public bool POPUP = false;                                      // showing popup

  public GameObject Store_Item_Prefab;                            // icons get instantiated for quick population
  public Button_Info[] tab_info;                                  // toggleable tabs
  private Transform Store_Item_Container;                         // gameObject that keeps all the icons

  /// <summary>
  /// The newest icon is inserted at the front, so this list runs in reverse tab order, and position
  /// k is the selected one after the ring has turned k * arc_angle.
  /// </summary>
  public List <item_position> Store_Item_Positions;		          // ughhhh.. c#.  I'm not good at this language, forgive.  This is the map of icons to positions

  /// <summary>
  /// Name prefix of the collider under the finger when the touch began; cleared when the finger
  /// moves onto another collider, and fired when the touch ends.
  /// </summary>
  private string target_button = "";                              // for tap holds

  /// <summary>
  /// Spacing between neighbouring icons on the ring, about 40 degrees.
  /// </summary>
  private float arc_angle = 0.7f;                                 // in radians

  
  /// <summary>
  /// Touch position from the previous frame; a swipe turns the ring by (previous x - current x) *
  /// 0.01, so moving the finger 20 pixels right gives -0.2 rad.
  /// </summary>
  private Vector3 touch_position;                                 // for swiping
  public ScrollText Item_Description;                             // to scroll or not to scroll..That's the real question..
  public ScrollText Item_Name;
  /// <summary>
  /// Makes the next Update call SelectItem once, after the index changes or a rebuild finishes.
  /// </summary>
  private bool CHANGED_SELECTED = false;                          // did we change it?
  /// <summary>
  /// True while Populate_Store is building; it blocks Update, SetFacingCamera, Button_Pressed and
  /// any new Populate_Store call made without an argument.
  /// </summary>
  private bool POPULATING = false;                                 // have we finished it?
  
  /// <summary>
  /// x and y offset the swipe area's centre from transform.position, and width and height are its
  /// full size; OnDrawGizmos marks two opposite corners.
  /// </summary>
  public Rect RotateBox;                                          // where are the swipeable bounds?

  /// <summary>
  /// Active only while tab 6 is shown.
  /// </summary>
  public GameObject TabCover;                                     // there's two ways to populate the store.  In game or out

  public tk2dTextMesh Caching_Text;
  public Report_Button Coin_Button;
  public Report_Button Other_Button;

  public Tutorial_Store tutorial_store;


  /// <summary>
  /// Clears the list before Start's first rebuild and hands this instance to StoreKitListener.m,
  /// which also receives the button names Button_Pressed does not recognise.
  /// </summary>
  private void Awake() {
    Store_Item_Positions = new List<item_position>();
    StoreKitListener.m.Connect_To_Store(this);
  }
	
	// Use this for initialization
	IEnumerator Start () {
    // Unity runs Start as a coroutine, so the loading screen is told to finish only after the
    // whole first rebuild has completed; the label and the two buttons are set to match whether
    // the coin tab is current.
    if(PlayerInfo.Last_Store_Tab == 6) {
      Caching_Text.text = "BACK TO STORE";
      Caching_Text.Commit();
      Coin_Button.ENABLE(false);
      Other_Button.ENABLE(true);
    } else {
      Caching_Text.text = "BUY CAJUN COINS";
      Caching_Text.Commit();
      Coin_Button.ENABLE(true);
      Other_Button.ENABLE(false);
    }

    yield return StartCoroutine(Populate_Store());
    LoadingScreen.m.LoadingFinished();
  }
  /// <summary>
  /// Temporary parent for the previous tab's icons, so they no longer turn with the ring while the
  /// new icons are placed; destroying it at the end of a rebuild also destroys them.
  /// </summary>
  private Transform destroyme;


  /// <summary>
  /// These popups are shown by moving them to their parent's local origin; nothing here moves them
  /// away again.
  /// </summary>
  public Transform Popup_NotEnoughCoins;
  public Transform Popup_NotEnoughBucks;
  public Transform Popup_NotEnoughLevels;
  public Transform Popup_Success;
  public Transform Popup_Processing;
  public Transform Popup_Failed;
  public Transform Popup_WrongItem;
  public Transform Popup_Cancelled;
  public Transform Popup_Timeout;
  public Transform Popup_NotEnoughRoom;
  public tk2dTextMesh Popup_Processing_Text;

  /// <summary>
  /// Holds the item the last Purchase call looked up.
  /// </summary>
  public StoreItem TestPurchase;

  /// <summary>
  /// Normal calls pass false and stop at once if a rebuild is already running. The restart near the
  /// end passes true, so it gets through while the first pass still has POPULATING set. Called with
  /// true when no rebuild is running, it exits without doing anything.
  /// </summary>
  IEnumerator Populate_Store(bool populating=false) {
    if(POPULATING != populating) { yield break; }       // if it's already populating then stop!
    int m_Store_Tab = PlayerInfo.Last_Store_Tab;
    selected_item_index = 0;
    delta_angle = 0.0F;
    current_angle = 0.0F;
    right_angle = 0.0F;
    POPULATING = true;
    
	  // Tab 6 is the coin tab, and the cover is shown only there.
	  TabCover.active = (m_Store_Tab == 6);
    bool tab_off = false;
    int tab_number = 0;
    // A tab's position in tab_info is its tab number, so only the entry at Last_Store_Tab is drawn
    // as on.
    foreach(Button_Info tab in tab_info) {
      tab_off = !(tab_number == m_Store_Tab);
      tab.off.active = tab_off;
      tab.on.active = !tab_off;
      ++tab_number;
    }

    // The holder is reused across rebuilds and is created only when the last successful rebuild
    // has destroyed it.
    if(destroyme == null) {
      destroyme = new GameObject("DestroyMe").transform;
    }
    foreach(item_position ip in Store_Item_Positions) {
      ip.t.parent = destroyme;
    }

    
    int sprite_index = 0;
    Store_Item_Positions = new List<item_position>();   // clear the list
    int i=0;
    int index = 0;
    // i and index both advance for every item, hidden ones included, so each icon's number and
    // name match the item's position in PlayerInfo.StoreItems[tab].
    foreach(StoreItem storeitem in PlayerInfo.StoreItems[m_Store_Tab]) {
      if(!storeitem.DisplayInStore) { ++i; ++index; continue; }

      GameObject store_item_prefab = (GameObject)Instantiate(Store_Item_Prefab);  // Instatiate that prefab!
      // Named "tab-index", such as "2-7", which TouchedButton splits on '-' to find the tab and
      // the item.
      store_item_prefab.name = m_Store_Tab+"-"+index;
      MeshRenderer mr = store_item_prefab.GetComponent<MeshRenderer>();
      // Renderers stay off until the whole tab is built, so the ring is not seen half filled; they
      // are switched on near the end.
      mr.enabled = false;
      
      // Each named child of the template is kept and filled in, hidden, or destroyed according to
      // the item. Unity delays Destroy until later in the frame, so the enumeration is not
      // disturbed. The continue statements skip the renderer step for children that will not be
      // shown.
      foreach(Transform child in store_item_prefab.transform) {                    // remove artifacts (child nodes of the prefab)
        
        if(child.name == "Coins") {
          if(storeitem.CajunCoin_Cost <= 0) { Destroy(child.gameObject); continue; }
        } else
        if(child.name == "SwampBucks") {
          if(storeitem.SwampBuck_Cost <= 0) { Destroy(child.gameObject); continue; }
        } else
        if(child.name == "Owned") {
          // The Owned badge is hidden for unowned items and on tab 2, where TrapNum shows the
          // owned count instead.
          if(!PlayerInfo.PlayerOwnedItems.ContainsKey(storeitem.ToolID) || m_Store_Tab == 2) { child.gameObject.active = false; continue; }
        } else 
        if(child.name == "Level") {
          if(storeitem.RequiredLevel <= PlayerInfo.Level) { Destroy(child.gameObject); continue; }
        } else 
        if(child.name == "Required") {
          // The level badge stays only when the player is below the required level, and it shows
          // that level.
          if(storeitem.RequiredLevel > PlayerInfo.Level) {
            child.GetComponent<tk2dTextMesh>().text = storeitem.RequiredLevel.ToString();
            child.GetComponent<tk2dTextMesh>().Commit();
          } else {
            Destroy(child.gameObject);
            continue;
          }
        } else
        if(child.name == "Quantity") {
          if(storeitem.Quantity > 1) {
            child.GetComponent<tk2dTextMesh>().text = "+" + storeitem.Quantity.ToString();
            child.GetComponent<tk2dTextMesh>().Commit();
          } else {
            Destroy(child.gameObject);
            continue;
          }
        } else
        if(child.name == "Amount") {

          // On the coin tab, Amount shows the coin cost, or the item's ToolTip shifted 0.15 to the
          // left when there is no coin cost.
          if(m_Store_Tab == 6) {
            if(storeitem.CajunCoin_Cost > 0) {
              child.GetComponent<tk2dTextMesh>().text = storeitem.CajunCoin_Cost.ToString();
            } else {
              child.Translate(new Vector3(-0.15f, 0.0f,0.0f));
              child.GetComponent<tk2dTextMesh>().text = storeitem.ToolTip;
            }
            child.GetComponent<tk2dTextMesh>().Commit();
          } else {
            // Items with no price in either currency lose the Amount label.
            if(storeitem.SwampBuck_Cost < 1 && storeitem.CajunCoin_Cost < 1) {
              Destroy(child.gameObject);
              continue;
            } else {
              // The price turns red when the player cannot afford either cost. The text shows the
              // larger of the two costs, so 0 bucks and 5 coins show "5".
              if(PlayerInfo.SwampBucks < storeitem.SwampBuck_Cost || PlayerInfo.CajunCoins < storeitem.CajunCoin_Cost) {
                child.GetComponent<tk2dTextMesh>().color = new Color(1.0F, 0.125F, 0.125F, 1.0F);
              }
              child.GetComponent<tk2dTextMesh>().text = (Mathf.Max(storeitem.SwampBuck_Cost, storeitem.CajunCoin_Cost)).ToString();
              child.GetComponent<tk2dTextMesh>().Commit();
            }
          }
        } else
        if(child.name == "Background") {
            // The collider child gets the same "tab-index" name as the icon, because touches read
            // the name of the transform they hit.
            child.name = m_Store_Tab+"-"+index;
        } else 
        if(child.name == "TrapNum") {
          if(m_Store_Tab == 2) {
            if(PlayerInfo.PlayerOwnedItems.ContainsKey(storeitem.ToolID)) {
              child.GetComponent<tk2dTextMesh>().text = "OWNED: " + PlayerInfo.PlayerOwnedItems[storeitem.ToolID];
            } else {
              child.GetComponent<tk2dTextMesh>().text = "OWNED: 0";
            }
            child.GetComponent<tk2dTextMesh>().Commit();
          } else {
            Destroy(child.gameObject);
            continue;
          }
        }
        // Renderers of kept children are switched off here and switched back on with the icon.
        mr = child.GetComponent<MeshRenderer>();
        mr.enabled = false;
      }

      // The part of the icon string before its first '-' becomes the sprite id, so "12-x" gives
      // 12; UTILITY.STRING_TO_INT does the conversion, and results below 1 are raised to 1.
      sprite_index = UTILITY.STRING_TO_INT("" + storeitem.icon.Split("-"[0])[0]);   // used to crash occasionally('array out of bounds')
      if(sprite_index < 1) { sprite_index = 1; } 

      store_item_prefab.GetComponent<tk2dSprite>().spriteId = sprite_index;   // set the image to match the id

      // The ring turns back one step before the new icon is parented, so the new icon keeps its
      // place while earlier icons move one slot along. Their tracked angles and the clamp grow by
      // the same step.
      transform.RotateAround(Vector3.up, -arc_angle);
      foreach(item_position ip in Store_Item_Positions) {
        ip.angle += -arc_angle;
      }
      right_angle += arc_angle;

      store_item_prefab.transform.parent = transform;

      
      item_position new_ip = new item_position(store_item_prefab.transform);
      new_ip.number = i;

      ++i;
      ++index;
      // Placing the new entry at the front is what makes position 0 the last shown item of the
      // tab.
      Store_Item_Positions.Insert(0, new_ip);                                          // add it to our item position list
      // One icon is built per frame, so the tab can change meanwhile; the check after the loop
      // handles that case.
      yield return null;
    }

    // The loop adds one step per icon, but the last reachable position needs one step fewer; 3
    // icons give 2.1 - 0.7 = 1.4 rad, which is position 2.
    right_angle -= arc_angle;   // fix one rotation for whatever this is..
    current_angle = 0.0F;


    // If Last_Store_Tab changed while this pass was yielding, its icons are thrown away and a new
    // pass starts. It is started with true so it gets past the POPULATING guard this pass still
    // holds.
    if(PlayerInfo.Last_Store_Tab != m_Store_Tab) {    // If we're out of whack, destroy everything and repopulate
      foreach(item_position ip in Store_Item_Positions) {
        Destroy(ip.t.gameObject);
      }
      Debug.Log("RESET POPULATE");
      StartCoroutine(Populate_Store(true));  // kill it, and let a new one take over!
      yield break;
    }


    // Destroying the holder also removes the previous tab's icons parked under it.
    Destroy(destroyme.gameObject);
    selected_item_index = 0;                            // select the first item to start
    delta_angle = 0.0F;                                 // don't do these goofy rotations

    // Last_Store_Item is -1 when there is nothing to restore; otherwise the ring turns back to the
    // selection saved by TouchedButton or Purchase. Index 3 gives 2.1 rad, clamped by Rotate. The
    // value is then reset, so it is restored only once.
    if(PlayerInfo.Last_Store_Item != -1) {              // we're zoomed in bitch
      selected_item_index = PlayerInfo.Last_Store_Item; // didn't see that coming did ya?
      Rotate(arc_angle * selected_item_index);          // ok here's the magroo
      PlayerInfo.Last_Store_Item = -1;                  // Turn off the detector for now bitch.
    }
    
    // Shows every icon and its remaining children now that the ring is complete.
    foreach(item_position ip in Store_Item_Positions) {
      ip.t.gameObject.GetComponent<MeshRenderer>().enabled = true;
      foreach(Transform child in ip.t) {
        child.gameObject.GetComponent<MeshRenderer>().enabled = true;
      }
    }
    // POPULATING is cleared first because SetFacingCamera returns at once while it is set;
    // CHANGED_SELECTED makes the next Update fill in the name and description.
    POPULATING = false;
    SetFacingCamera();
    CHANGED_SELECTED = true;
  }

  // Update is called once per frame
  void Update() {
    // Loading, rebuilding and open popups all freeze the ring, so neither swipes nor taps are
    // read.
    if(POPUP || POPULATING || LoadingScreen.ENABLED) { return; }

    float arclength = 0.0F;
    // Only the first touch is read, and only while a finger is down; otherwise arclength stays 0
    // and only snapping and the back button act.
    if(Input.touchCount > 0) {
      Touch touch = Input.touches[0];
      RaycastHit hit = new RaycastHit();
      Ray ray2d = GUI_Camera.ScreenPointToRay(touch.position);
      if(Physics.Raycast(ray2d, out hit, 1024.0f)) {    // if we touched a button
        switch(touch.phase) {
          case TouchPhase.Began:
            // The button key is the hit name up to its first '_'; icon names contain no '_', so
            // they are used whole.
            target_button = hit.transform.name.Split("_"[0])[0];
            break;
				  case TouchPhase.Ended:
				  case TouchPhase.Canceled:
            if(target_button != "") {
              TouchedButton(target_button);
            }
					  break;
				  case TouchPhase.Moved:
            // When the finger drifts onto a different collider, the pending tap is cancelled. A
            // horizontal move on the same collider counts as a swipe, and any other case leaves
            // Update early for this frame, skipping snapping and the back button.
            if(target_button != "" && hit.transform.name != target_button) { 
              target_button = ""; 
            } else if(Mathf.Abs(touch.deltaPosition.x) > 0.1f && !POPUP) {
              Vector3 onGrid = GUI_Camera.ScreenToWorldPoint(touch.position);
              // Swipes count only inside RotateBox, which is centred on transform.position plus
              // (x, y); with width 4, x 0.5 and the ring at x 0, the touch x must lie between -1.5
              // and 2.5.
              if(onGrid.x > transform.position.x - RotateBox.width / 2 + RotateBox.x) {
                if(onGrid.x < transform.position.x + RotateBox.width / 2 + RotateBox.x) {
                  if(onGrid.y > transform.position.y - RotateBox.height / 2 + RotateBox.y) {
                    if(onGrid.y < transform.position.y + RotateBox.height / 2 + RotateBox.y) {
                      arclength = (touch_position.x - touch.position.x) * 0.01f;
                    } else { arclength = 0.0f; }
                  } else { arclength = 0.0f; }
                } else { arclength = 0.0f; }
              } else { arclength = 0.0f; }
            } else { return; }
            break;
        }
      } else {                                          // we didn't touch a button
        switch(touch.phase) {
          case TouchPhase.Began:
            // A touch that starts off every collider cannot fire a button when it ends.
            target_button = "";                   // blank it
            break;
				  case TouchPhase.Ended:
				  case TouchPhase.Canceled:
            // Snapping starts only when the finger lifts off empty space; a touch that ends on a
            // collider does not snap.
            SNAP_ITEM_INDEX = true;               // SNAP TO ITEM
					  break;
				  case TouchPhase.Moved:
            if(!POPUP) {
              Vector3 onGrid = GUI_Camera.ScreenToWorldPoint(touch.position);
              if(onGrid.x > transform.position.x - RotateBox.width / 2 + RotateBox.x) {
                if(onGrid.x < transform.position.x + RotateBox.width / 2 + RotateBox.x) {
                  if(onGrid.y > transform.position.y - RotateBox.height / 2 + RotateBox.y) {
                    if(onGrid.y < transform.position.y + RotateBox.height / 2 + RotateBox.y) {
                      arclength = (touch_position.x - touch.position.x) * 0.01f;
                    } else { arclength = 0.0f; }
                  } else { arclength = 0.0f; }
                } else { arclength = 0.0f; }
              } else { arclength = 0.0f; }
            }
            break;
        }
      }
      // Stored every frame a finger is down, so the next swipe delta is measured from this frame.
      touch_position = touch.position;                    // for swipin
    }
    // Rotate returns the clamped amount, so delta_angle counts only rotation that actually
    // happened.
    arclength = Rotate(arclength);
    delta_angle += arclength;

    // Each half step crossed moves the selection one position and re-centres delta_angle; delta
    // 0.4 becomes -0.3, with the index increased by 1.
    while (delta_angle > arc_angle / 2) {
      delta_angle -= arc_angle;
      if(!POPULATING) {
        selected_item_index += 1; 
        CHANGED_SELECTED = true;
      }
    }
    while (delta_angle < -arc_angle / 2) {
      delta_angle += arc_angle;
      if(!POPULATING) {
        selected_item_index -= 1;
        CHANGED_SELECTED = true;
      }
    }

    // Rescales the icons every frame from their current angles.
    SetFacingCamera();
    if(CHANGED_SELECTED && !POPULATING) {
      CHANGED_SELECTED = false;
      SelectItem();
    }
    // Eases back 0.01 rad per frame in the direction that shrinks delta_angle, so 0.05 takes about
    // five frames, and stops once it is within ±0.01.
    if(SNAP_ITEM_INDEX && !POPULATING) {      // SNAPPING items
      if(delta_angle > 0.01) {
        delta_angle -= 0.01f;
        Rotate(-0.01f);
        SetFacingCamera();
      } else if(delta_angle < -0.01) {
        delta_angle += 0.01f;
        Rotate(0.01f);
        SetFacingCamera();
      } else {
        SNAP_ITEM_INDEX = false;
      }
    }
    // The platform back button takes the same path as the on-screen exit button.
    if(GameUtil.BackButtonPressed()) {
      Button_Pressed("exit");				// FAKE IT like you own it!
    }
  }
  
  /// <summary>
  /// Receives the name of a collider that was tapped and released. An icon name starting with the
  /// current tab number selects that item and opens its popup; any other name is matched against
  /// the tab buttons.
  /// </summary>
  void TouchedButton(string button_name) {
    target_button = "";
    // During the tutorial only the "traps" tab and the "2-7" icon respond. Both use fixed values,
    // tab 2 and position 3, and report to tutorial_store.
    if(PlayerInfo.Tutorial_Level <= PlayerInfo.MAX_TUTORIAL) {
      if(button_name == "traps") {
        Sound.m.Play("MenuSelect");
        foreach(Button_Info bi in tab_info) {
          if(bi.name != button_name) {
            bi.off.active = true;
            bi.on.active = false;
          } else {
            bi.off.active = false;
            bi.on.active = true;
          }
        }
        // Preset so the trap tab rebuilt next turns straight to position 3.
        PlayerInfo.Last_Store_Item = 3;
        PlayerInfo.Last_Store_Tab = 2;
        tutorial_store.Tapped_Trap_Tab();
        StartCoroutine(Populate_Store());
      } else if(button_name == "2-7") {
        tutorial_store.Tapped_Trap_Icon();
        selected_item_index = 3;
        item_info_popup.Setup(2, 7);
        POPUP = true;
        Item_Name.Setup("");
        Item_Description.Setup("");
      }
      return;
    }
    // For example "1-4" on tab 1. A name with no '-' stops at the length check.
    if(button_name.StartsWith("" + PlayerInfo.Last_Store_Tab)) {                    // selected a button
      if(POPULATING) { return; }

      string[] parsed = button_name.Split("-"[0]);
      if(parsed.Length < 2) { return; }

      // Holds the previous position index, which is used to work out how far to turn.
      int old_angle = selected_item_index;                                          // get old rotation
      int new_angle = UTILITY.STRING_TO_INT(parsed[1]);                             // SNAP to the appropriate one the we actually SELECTED
      int number = 0;

      // Looks for the position whose number is the tapped tab index. The list is reversed, so with
      // five icons numbered 0 to 4, number 4 sits at position 0. If nothing matches, the selection
      // stays as it was.
      foreach(item_position ip in Store_Item_Positions) {
        if(ip.number == new_angle) {
          selected_item_index = number;
          break;
        }
        ++number;
      }      

      // Saved so that the rebuild after a purchase returns to this item.
      PlayerInfo.Last_Store_Item = selected_item_index;
      // Turns by the position difference, for example 1.4 rad from position 1 to 3; delta_angle is
      // not changed, so Update does not move the index again.
      Rotate(arc_angle * (selected_item_index - old_angle));

      // The popup receives the tab number and the index in the tab list, both parsed from the icon
      // name.
      item_info_popup.Setup(UTILITY.STRING_TO_INT(parsed[0]), UTILITY.STRING_TO_INT(parsed[1]));
      POPUP = true;
      Item_Name.Setup("");
      Item_Description.Setup("");
    } else {
      int tab_number = 0;
      foreach(Button_Info bi in tab_info) {
        if(bi.name == button_name) {
          // Tab "6" is not entered by tapping it; the coins button does that.
          if(button_name == "6") { 
            return; 
          }
          // Tapping the tab that is already shown does nothing.
          if(PlayerInfo.Last_Store_Tab == tab_number) { return; }
          Sound.m.Play("MenuSelect");
          bi.off.active = false;
          bi.on.active = true;
          foreach(Button_Info bi2 in tab_info) {
            if(bi2.name != button_name) {
              bi2.off.active = true;
              bi2.on.active = false;
            }
          }
          // A new tab always starts at its first item.
          PlayerInfo.Last_Store_Item = -1;
          PlayerInfo.Last_Store_Tab = tab_number;
          StartCoroutine(Populate_Store());
          break;
        } else {
          ++tab_number;
        }
      }
    }
  }

  
  /// <summary>
  /// Does nothing during a rebuild, and during the tutorial only "purchase" acts. Names not listed
  /// in the switch are forwarded to StoreKitListener.m.
  /// </summary>
  public void Button_Pressed(string button_name) {
    if(POPULATING) { return; }

    if(PlayerInfo.Tutorial_Level <= PlayerInfo.MAX_TUTORIAL) {
      if(button_name == "purchase") {
        Debug.Log("Got tutorial purchase");
        Sound.m.Play("MenuSelect");
        Purchase();
        tutorial_store.Bought_Trap();
      }
      return;
    }
    switch(button_name) {
      case "exit":    // Back
        // Leaving the store is ignored while a popup is open, and the name and description are
        // cleared before the loading screen starts.
        if(POPUP) { return; }
        Sound.m.Play("MenuSelect");
        Item_Name.Setup("");
        Item_Description.Setup("");
        LoadingScreen.m.LoadingBegins("YourCamp", true);
        break;
      case "purchase":
        Sound.m.Play("MenuSelect");
        Purchase();
        break;
      case "cancel":
        Sound.m.Play("MenuSelect");
        // Closes the info popup and restores the selected item's text; POPUP is cleared only on
        // the next frame, so Update keeps ignoring input until then.
        item_info_popup.Close();
        SelectItem();
        StartCoroutine(Remove_Popup());
        break;
      case "coins":
        if(POPUP) { return; }
        Sound.m.Play("MenuSelect");
        // Switches to coin tab 6 and swaps the label and the enabled button; "other" below
        // reverses this and returns to tab 1.
        if(PlayerInfo.Last_Store_Tab != 6) {
          PlayerInfo.Last_Store_Tab = 6;
          Caching_Text.text = "BACK TO STORE";
          Caching_Text.Commit();
          Coin_Button.ENABLE(false);
          Other_Button.ENABLE(true);
          StartCoroutine(Populate_Store());
        }
        break;
      case "other":
        if(POPUP) { return; }
        Sound.m.Play("MenuSelect");
        if(PlayerInfo.Last_Store_Tab == 6) {
          PlayerInfo.Last_Store_Tab = 1;
          Caching_Text.text = "BUY CAJUN COINS";
          Caching_Text.Commit();
          Coin_Button.ENABLE(true);
          Other_Button.ENABLE(false);
          StartCoroutine(Populate_Store());
        }
        break;
      default:
        StoreKitListener.m.Button_Pressed(button_name);
        break;
    }
  }

  /// <summary>
  /// Clears POPUP one frame after being started, so the touch that closed a popup is not read by
  /// Update in the same frame.
  /// </summary>
  IEnumerator Remove_Popup() {
    yield return null;
    POPUP = false;
  }

  /// <summary>
  /// Shows the name and description of the item at the selected position, or closes both texts when
  /// the tab has no icons.
  /// </summary>
  void SelectItem() {                                                         // select item!
    List<StoreItem> store_list = PlayerInfo.StoreItems[PlayerInfo.Last_Store_Tab];
    if(Store_Item_Positions.Count == 0) { 
      Item_Name.Close();
      Item_Description.Close();
      return;
    }
    item_position ip = Store_Item_Positions[selected_item_index];                   // get the store item from the position

    // Maps the ring position back to the tab list; position 0 holding number 4 shows
    // StoreItems[tab][4].
    int real_index = ip.number;

    Item_Name.Setup(store_list[real_index].Name);
    Item_Description.Setup(PlayerInfo.StoreItems[PlayerInfo.Last_Store_Tab][real_index].Desc);
  }
  /// <summary>
  /// Clamps the request so current_angle stays within [0, right_angle]; at 1.3 of 1.4, a request of
  /// 0.3 turns only 0.1. Every tracked icon angle moves by the applied amount, and that amount is
  /// returned.
  /// </summary>
  float Rotate(float angle) {                                                       // called every touch
    if(angle+current_angle > right_angle) {               // Stop at the right!
      angle = right_angle - current_angle;
    } else if(angle+current_angle < 0.0f) {               // stop at the left!
      angle = -current_angle;
    }
    transform.RotateAround(Vector3.up, angle);

    foreach(item_position ip in Store_Item_Positions) {
      ip.angle += angle;
    } 
    current_angle += angle;

    return angle;
  }
  /// <summary>
  /// Scales each icon by sqrt(1 - |angle| / 1.57) and hides it entirely beyond about 90 degrees, so
  /// angle 0 gives 1 and 0.7 gives about 0.74. Resetting the world rotation keeps the icons facing
  /// the camera however the ring has turned.
  /// </summary>
  void SetFacingCamera() {                                                          // called every touch
    if(POPULATING) { return; }
    float positiveX; 
    foreach(item_position ip in Store_Item_Positions) {
      positiveX = Mathf.Abs(ip.angle);
      if(positiveX > 1.57f) { 
        positiveX = 0.0F;
      } else {
        positiveX = Mathf.Pow(1.0f - positiveX / 1.57f, 0.5f);
      }
      ip.t.localScale = new Vector3(positiveX, positiveX, 1.0f);
      ip.t.eulerAngles = new Vector3(0, 0, 0);
    }
  }


  /// <summary>
  /// Marks two opposite corners of RotateBox in the editor so the swipe area can be tuned.
  /// </summary>
  void OnDrawGizmos() {
    Gizmos.DrawSphere(transform.position - new Vector3(RotateBox.width / 2, RotateBox.height / 2, 0.0f) + new Vector3(RotateBox.x, RotateBox.y, 0.0f), 0.05f);
    Gizmos.DrawSphere(transform.position + new Vector3(RotateBox.width / 2, RotateBox.height / 2, 0.0f) + new Vector3(RotateBox.x, RotateBox.y, 0.0f), 0.05f);
  }
  /// <summary>
  /// Buys the item at the selected position. Outside tab 6 it checks the level, both currencies and
  /// the quantity before granting the item. On tab 6 it either trades coins for SwampBucks or
  /// starts a store purchase with real money.
  /// </summary>
  private void Purchase() {
    Debug.Log("Purchase begins");
    item_position ip = Store_Item_Positions[selected_item_index];                   // get the store item from the position
    StoreItem store_item = PlayerInfo.StoreItems[PlayerInfo.Last_Store_Tab][ip.number];               // gets the item (still)  
    TestPurchase = store_item;


    if(PlayerInfo.Last_Store_Tab != 6) {
      // Owned items that fail the level or bucks check return at once, without a popup.
      if(store_item.RequiredLevel > PlayerInfo.Level) {                   // not enough players - hey is that a line from suite life of zack and cody?
        if(PlayerInfo.PlayerOwnedItems.ContainsKey(store_item.ToolID)) { return; }
        Debug.Log("NOT ENOUGH LEVELS");
        // Each failure shows its popup, closes the info popup, restores the item text and returns,
        // so no rebuild or save follows.
        Popup_NotEnoughLevels.localPosition = Vector3.zero;
        item_info_popup.Close();
        SelectItem();
        return;
      } else if(PlayerInfo.CajunCoins < store_item.CajunCoin_Cost) {      // not enough coins
        Debug.Log("NOT ENOUGH COINS");
        Popup_NotEnoughCoins.localPosition = Vector3.zero;
        item_info_popup.Close();
        SelectItem();
        return;
      } else if(PlayerInfo.SwampBucks < store_item.SwampBuck_Cost) {      // not enough bucks
        if(PlayerInfo.PlayerOwnedItems.ContainsKey(store_item.ToolID)) { return; }
        Debug.Log("NOT ENOUGH BUCKS");
        Popup_NotEnoughBucks.localPosition = Vector3.zero;
        item_info_popup.Close();
        SelectItem();
        return;
      } else if(80 < store_item.Quantity + 10) {      // not enough BUCKS or trap isn't found
	      if(PlayerInfo.PlayerOwnedItems.ContainsKey(store_item.ToolID)) { return; }  
	      Debug.Log("NOT ENOUGH BUCKS");
        Popup_NotEnoughBucks.localPosition = Vector3.zero;
        item_info_popup.Close();
        SelectItem();
        return;
      } else {                                                            // Enough coins: case by case analysis!
        // Already owned items stack only on tab 2; on other tabs nothing is bought, but the popup
        // still closes and the tab is rebuilt.
        if(PlayerInfo.PlayerOwnedItems.ContainsKey(store_item.ToolID)) {        // store item already in our inventory
          if(PlayerInfo.Last_Store_Tab == 2) {                              // only inventory we can currently augment is star-fish(trap omg sorry) so don't buy until your inventory is empty bitch!
            // Counts are stored as strings; owning 95 and buying 5 makes 100, which is refused,
            // while 94 + 5 = 99 is allowed.
            int cumulative = UTILITY.STRING_TO_INT(PlayerInfo.PlayerOwnedItems[store_item.ToolID]) + store_item.Quantity;
            if(cumulative > 99) {
	      Debug.Log("NOT ENOUGH ROOM");
              Popup_NotEnoughRoom.localPosition = Vector3.zero;
              item_info_popup.Close();
              SelectItem();
              return;
            } else {
              PlayerInfo.PlayerOwnedItems[store_item.ToolID] = cumulative.ToString();
            }                                                               // STACK THIS SHIT!
            // The inventory is saved as "key:value|" for each entry.
            string data = "";
            foreach(KeyValuePair<string, string> pair in PlayerInfo.PlayerOwnedItems) {
              data += pair.Key + ":" + pair.Value + "|";                      // recompile our string for the inventory object so it can be stored as player pref
            }
            DATA.SET("PlayerOwnedItems", data);                               // write it
            // A stack costs only one currency, SwampBucks when the item has a bucks price and
            // coins otherwise.
            if(store_item.SwampBuck_Cost > 0) {                               // buy with bucks
              PlayerInfo.SwampBucks -= store_item.SwampBuck_Cost;
              DATA.SET("SwampBucks", PlayerInfo.SwampBucks);
            } else if(store_item.CajunCoin_Cost > 0) {                        // buy with coins
              PlayerInfo.CajunCoins -= store_item.CajunCoin_Cost;
              DATA.SET("CajunCoins", PlayerInfo.CajunCoins);
            }
            KONTAGENT.Ingame_Purchase(PlayerInfo.Last_Store_Tab, store_item.Name, store_item.SwampBuck_Cost, store_item.CajunCoin_Cost);
            // Passes Count - number, so with 8 icons and number 3 the value is 5.
            Assign_Purchased_Trap(Store_Item_Positions.Count - ip.number); 
          }
        }
        else {                                                              // we don't own the item!     so buy it, equip it and zap it!
          // Quantity is saved as a string; trap items below replace it with their own Quantity.
          string quantity = "1";                                            // base generic quantity is what's up!
          if(PlayerInfo.Last_Store_Tab == 0) {                              // Boats equip them also!
            // A bought boat becomes the current boat, and its stored value is a five-entry int
            // array of zeros.
            quantity = UTILITY.INT_ARRAY_TO_STRING(new int[5]);
            PlayerInfo.CurrentBoatIndex = ip.number;
            DATA.SET("CurrentBoatIndex", PlayerInfo.CurrentBoatIndex);
          } else if(PlayerInfo.Last_Store_Tab == 1) {                       // Camp shit has to be set index
            Debug.Log("IP NUMBER IS "+ip.number);
            // Counts back from the end of the tab list. The first 3 indices are House, the next 3
            // are Shop and the rest are Dock, so a list of 9 with number 1 gives 7, which is Dock
            // index 1.
            int real_index = PlayerInfo.StoreItems[PlayerInfo.Last_Store_Tab].Count-1 - ip.number;
            Debug.Log("INDEX IS " + real_index);
            string type_store = "";
            int type1 = 3;
            int type2 = 3;
            
            if(real_index >= type1+type2) {
              type_store = "Dock";
              real_index -= type1+type2;
            }
            else if(real_index>=type1) {
              type_store = "Shop";
              real_index -= type1;
            }
            else {
              type_store = "House";
            }
            Debug.Log("setting index of "+type_store+" to "+real_index);
            PlayerInfo.Camp_Buildings[type_store] = real_index;

            // Every camp building entry is saved as "name:index|".
            string camp_data = "";
            foreach(KeyValuePair<string,int> pair in PlayerInfo.Camp_Buildings) {
              camp_data+=pair.Key+":"+pair.Value.ToString()+"|";
            }
            DATA.SET("Camp_Buildings",camp_data);

          } else if(PlayerInfo.Last_Store_Tab == 2) {                       // Number
            // Traps keep the item's Quantity and try to take a free equipment slot.
            quantity = store_item.Quantity+"";
	    Assign_Purchased_Trap(Store_Item_Positions.Count - ip.number);
          } else if(PlayerInfo.Last_Store_Tab == 3) {                       // Bait
	          //color doesn't matter for bait.. so just set it piss off..
	          PlayerInfo.PlayerEquippedItems[5] = (Store_Item_Positions.Count - ip.number).ToString();
          } else if(PlayerInfo.Last_Store_Tab == 5) {
            // Clothing numbers 0–5 are hats, 6–14 pants and 15–23 shirts. The stored value counts
            // down inside each range, so number 2 stores hat 3 and number 8 stores pant 6.
            int max_charlotte_shirt_items      = 9;
            int max_charlotte_pant_items       = 9;
            int max_charlotte_hat_items        = 5;

            Debug.Log(ip.t.name + " " + ip.number);
            if(ip.number >= 0) {
              int charlotte_index = 0;
              int player_index    = 0;
              int number          = 0;
              if(ip.number < max_charlotte_hat_items + 1) {          // if the index is in the hats region
                Debug.Log("is a hat " + (max_charlotte_hat_items - ip.number));
                PlayerInfo.PlayerEquippedItems[2] = (max_charlotte_hat_items - ip.number).ToString();
                player_index = 2;
                charlotte_index = 4;
                number = -max_charlotte_shirt_items-max_charlotte_pant_items;
              } else if( ip.number < max_charlotte_hat_items + max_charlotte_pant_items + 1) {   // if the index is in the pants region
                Debug.Log("is a pant " + (max_charlotte_hat_items + max_charlotte_pant_items - ip.number));
                PlayerInfo.PlayerEquippedItems[1] = (max_charlotte_hat_items + max_charlotte_pant_items - ip.number).ToString();
                player_index = 1;
                charlotte_index = 5;
                number = -max_charlotte_shirt_items;
              } else if(ip.number < max_charlotte_hat_items + max_charlotte_pant_items + max_charlotte_shirt_items + 1) {  // if the index is in the shirts region
                Debug.Log("is a shirt " + (max_charlotte_hat_items + max_charlotte_pant_items + max_charlotte_shirt_items - ip.number));
                PlayerInfo.PlayerEquippedItems[0] = (max_charlotte_hat_items + max_charlotte_pant_items + max_charlotte_shirt_items - ip.number).ToString();
                player_index = 0;
                charlotte_index = 6;
              } else {
                Debug.Log("WTF! " + ip.number);
              }
              // The current character's record is split on '|'. Field 4, 5 or 6 (hat, pants or
              // shirt) gets an option from CharacterOptions[player_index] at Count - number + 2 +
              // offset. With 24 icons, shirt number 20 gives index 6, and hat number 2 gives 24 -
              // 2 + 2 - 18 = 6.
              string[] selected_character_data = PlayerInfo.PlayerOwnedCharacters[PlayerInfo.CurrentCharacterIndex].Split( "|"[0] );
              selected_character_data[charlotte_index] = PlayerInfo.CharacterOptions[player_index][(Store_Item_Positions.Count - ip.number+2) + number].Option;
              //          Idx in char data by clothing type ++ (player ownen index-item-index)
              PlayerInfo.PlayerOwnedCharacters[PlayerInfo.CurrentCharacterIndex] = string.Join("|", selected_character_data);

              Debug.Log("Now: " + PlayerInfo.PlayerOwnedCharacters[PlayerInfo.CurrentCharacterIndex]);
              DATA.SET("PlayerOwnedCharacters", UTILITY.STRING_ARRAY_TO_STRING(PlayerInfo.PlayerOwnedCharacters.ToArray()));
            }
          }
          // Every new-item purchase rewrites the equipped items, whichever tab it came from.
          DATA.SET("PlayerEquippedItems", UTILITY.STRING_ARRAY_TO_STRING(PlayerInfo.PlayerEquippedItems.ToArray()));

          // Both prices are charged, so a price of 0 leaves that currency unchanged.
          PlayerInfo.SwampBucks -= store_item.SwampBuck_Cost;
          DATA.SET("SwampBucks", PlayerInfo.SwampBucks);
          PlayerInfo.CajunCoins -= store_item.CajunCoin_Cost;
          DATA.SET("CajunCoins", PlayerInfo.CajunCoins);
          PlayerInfo.PlayerOwnedItems.Add(store_item.ToolID, quantity);          // added new item.

          string data = "";
          foreach(KeyValuePair<string, string> pair in PlayerInfo.PlayerOwnedItems) {
            data += pair.Key + ":" + pair.Value + "|";                          // compiled new string for write
          }
          DATA.SET("PlayerOwnedItems", data);                                    // wrote new string.. 
          
          Debug.Log("I purchased an item i did not already own!");
          KONTAGENT.Ingame_Purchase(PlayerInfo.Last_Store_Tab, store_item.Name, store_item.SwampBuck_Cost, store_item.CajunCoin_Cost);   // analytics bitch, ANALYTICS!.. - don't judge my analytems
        }
        // The popup flag is cleared a frame later; the code after this if-chain then closes the
        // popup, rebuilds and saves.
        StartCoroutine(Remove_Popup());
      }
    } else if(store_item.CajunCoin_Cost > 0) {                            // trade coins for bucks
      if(PlayerInfo.CajunCoins < store_item.CajunCoin_Cost) {
        Debug.Log("NOT ENOUGH COINS");
        Popup_NotEnoughCoins.localPosition = Vector3.zero;
        item_info_popup.Close();
        SelectItem();
        return;
      }
      PlayerInfo.CajunCoins -= store_item.CajunCoin_Cost;
      DATA.SET("CajunCoins", PlayerInfo.CajunCoins);
      PlayerInfo.SwampBucks += store_item.SwampBucks_Granted;
      DATA.SET("SwampBucks", PlayerInfo.SwampBucks);
      KONTAGENT.Ingame_Purchase(PlayerInfo.Last_Store_Tab, store_item.Name, store_item.SwampBuck_Cost, store_item.CajunCoin_Cost);
      StartCoroutine(Remove_Popup());
    } else {                                                              // real money through the android store
      // Product ids are the ToolID with '-' replaced by '_', so "a-b" becomes "a_b"; the
      // processing popup stays up and POPUP stays set until something else clears them.
      string product_id = store_item.ToolID.Replace("-", "_");
      POPUP = true;
      Popup_Processing.localPosition = Vector3.zero;
      StoreKitListener.m.LISTEN();
      Debug.Log("Attempting Android store purchase " + product_id);
      IABAndroid.purchaseProduct(product_id);
    }

    // Reached by every path that did not return early: it remembers the position so the rebuild
    // turns back to it, then saves.
    item_info_popup.Close();          // done purchase
    PlayerInfo.Last_Store_Item = selected_item_index;

    StartCoroutine(Populate_Store());
    DATA.SaveData();
  }
  /// <summary>
  /// Reads equipment entry 4 as an int array and scans slots 1 to 5, never slot 0. If the number is
  /// already there, nothing changes. Otherwise it goes into the first slot holding -1 and is saved
  /// at once, so slots 4, -1, -1, 7, -1 with number 9 put 9 in slot 2. If no slot is free, only a
  /// log line results.
  /// </summary>
  public void Assign_Purchased_Trap(int number) {   // slot ids with no trap yet are -1 default!
    bool found = false;
    int[] equipped_items = UTILITY.STRING_TO_INT_ARRAY(PlayerInfo.PlayerEquippedItems[4]);
    for(int i = 1; i < 6; i++) {            // check to make sure we don't have this trap equipped
      if(equipped_items[i] == number) {
        found = true;
        break;
      }
    }       
    if(!found) { 
      for(int i = 1; i < 6; i++) {          // if it not equipped put in the slot of the first empty slot
        if(equipped_items[i] == -1) {
          Debug.Log("Found an empty slot");
          found = true;
          equipped_items[i] = number;
          PlayerInfo.PlayerEquippedItems[4] = UTILITY.INT_ARRAY_TO_STRING(equipped_items);
          Debug.Log(UTILITY.STRING_ARRAY_TO_STRING(PlayerInfo.PlayerEquippedItems.ToArray()));
          DATA.SET("PlayerEquippedItems", UTILITY.STRING_ARRAY_TO_STRING(PlayerInfo.PlayerEquippedItems.ToArray()));
          break;
        }
      }
      if(!found) {                          // When nothing is found..
        Debug.Log("NO SLOT FOUND");
      }
    } else {
      Debug.Log("We already equipped this item");
    }
  }
}
