/*
 * Drives a character customization screen. Start lays out a scrollable row of option buttons, then
 * waits up to ten seconds for CharacterGenerator to become ready, builds a generator from the
 * current character's '|'-separated config string and spawns the model. Update follows the first
 * touch: it raycasts through two GUI cameras to find a pressed button by the part of the hit
 * object's name before '_', and turns horizontal drags inside two boxes into row scrolling or
 * character spin. Releasing a button calls TouchedButton, which edits one config field through
 * SetConfig; SetConfig persists the string with DATA.SET and rebuilds the model through
 * UpdateConfig. A popup flag blocks most buttons until "ok" is pressed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class ConfigureCharacter_Tutorial : MonoBehaviour {
  public Camera GUI_Camera_one;
  public Camera GUI_Camera_two;
  public GameObject Option_Prefab;
  public Transform CharacterPosition;
  private GameObject character;
  private CharacterGenerator generator;
  /// <summary>
  /// Option buttons are recognized in TouchedButton by this value as a name prefix, while
  /// PopulateTab writes the literal "3" into their names, so the two must match.
  /// </summary>
  private int Current_Tab = 3;
  /// <summary>
  /// Drag area for scrolling the option row: x and y offset the box centre from this object's
  /// position, and width and height extend half each way, in GUI_Camera_one world space.
  /// </summary>
  public Rect RotateBox;
  /// <summary>
  /// Same geometry as RotateBox; horizontal drags that start inside it spin CharacterPosition.
  /// </summary>
  public Rect CharacterRotateBox;
  public Button_Info[] button_info;
  /// <summary>
  /// Name prefix of the button touched when the current touch began; while it is non-empty, drags
  /// do not reach the rotate boxes.
  /// </summary>
  private string hit_name = string.Empty;
  /// <summary>
  /// Starts as "male" regardless of the saved config, and each "gender" press flips it.
  /// </summary>
  private string gender = "male";
  /// <summary>
  /// Touch position from the previous frame, so the drag amounts in Update are per-frame deltas.
  /// </summary>
  private Vector3 touch_position;
  /// <summary>
  /// Maps the item index passed to SetConfig (3 for options, 4 for skin, 6 for gender) to the
  /// position of the field it replaces in the '|'-separated character string.
  /// </summary>
  public int[] translator;
  public Transform left_face,right_face;
  /// <summary>
  /// The x where the first option is spawned, and the x limit that the row's first and last options
  /// are clamped against while scrolling.
  /// </summary>
  public float ViewDistance = 5.0f;
  public GameObject black_on,black_off,pale_on,pale_off,tan_on,tan_off,white_on,white_off,female_on,male_on;
  private bool EDITINGNAME = false;
  public ScrollText NameText;
  private iPhoneKeyboard keyboard;
  /// <summary>
  /// The row is populated before the wait, so options appear even if the generator never becomes
  /// ready; after ten seconds generator stays null, and SetConfig then only updates stored data.
  /// </summary>
  IEnumerator Start(){
    PopulateTab();
    float Timer = Time.time + 10.0f;
    while(!CharacterGenerator.ReadyToUse && Time.time < Timer) yield return null;
    if(Time.time < Timer){
      generator = CharacterGenerator.CreateWithConfig("cc-",PlayerInfo.PlayerOwnedCharacters[PlayerInfo.CurrentCharacterIndex],PlayerInfo.DefaultCharacterConfig);
      yield return StartCoroutine(UpdateConfig());
    }
    // The loading screen is finished whether or not a model was generated, and the name text is
    // set up only once the loading screen is gone.
    LoadingScreen.m.LoadingFinished();
    while(LoadingScreen.ENABLED) yield return null;
    NameText.Setup("YOUR NAME HERE");
  }
  private Transform category_container;
  public Transform Selector;
  public List<Transform> Options;
  /// <summary>
  /// Gender is read from field 2 of the first owned character's string: "male" shows entries 0 to
  /// 5, and anything else shows entries from 6 onward. Displayed options are numbered from 0, so
  /// for a female the entry at i = 6 gets index 0, and that index (not i) is compared with equipped
  /// item 3 and stored when tapped.
  /// </summary>
  public void PopulateTab(){
    // The Selector may be a child of an option in the old container, so it is moved back under
    // this object first; otherwise destroying that container would take it along.
    Selector.transform.parent = transform;
    Options = new List<Transform>();
    bool left_face_set = false;
    POPULATING = true;
    if(category_container!=null) Destroy(category_container.gameObject);
    int count = 0;
    // If the loop places nothing, right_face ends up as this object's transform.
    GameObject option = this.gameObject;
    CharacterOption[] category = PlayerInfo.CharacterOptions[3];
    category_container = new GameObject("3").transform;
    category_container.parent = transform;
    bool female_check = PlayerInfo.PlayerOwnedCharacters[0].Split('|')[2]!="male";
    bool male_check = PlayerInfo.PlayerOwnedCharacters[0].Split('|')[2]=="male";
    int index = 0;
    for(int i=0;i<category.Length;i++){
      if((female_check && i<6)) continue;
      if((male_check && i>5)) break;
      // Options are spaced 0.3 apart starting at ViewDistance, so the third placed option (count
      // 2) sits at ViewDistance + 0.6.
      option = (GameObject)Instantiate(Option_Prefab,new Vector3((count*0.3f)+ViewDistance,0.336f,0.0f),Quaternion.identity);
      // The name has the form "3-index-option", which TouchedButton splits on '-'; children get
      // the same name, so a ray hitting a child collider resolves to the same button.
      option.name = "3-"+index.ToString()+"-"+ category[i].Option;
      foreach(Transform child in option.transform){
        child.name = "3-"+index.ToString()+"-"+ category[i].Option;
      }
      option.GetComponent<tk2dSprite>().spriteId = category[i].SpriteId;
      option.transform.parent = category_container;
      if(index == UTILITY.STRING_TO_INT(PlayerInfo.PlayerEquippedItems[3])){
        Selector.transform.parent = option.transform;
        Selector.transform.localPosition = new Vector3(-0.045f,-0.35f,-0.1f);
      }
      Options.Add(option.transform);
      count++;
      if(!left_face_set){
        left_face_set = true;
        left_face = option.transform;
      }
      index++;
    }
    right_face = option.transform;
    category_container.transform.Translate(new Vector3(-0.37999973f,0.0f,0.0f));
    POPULATING = false;
  }
  private bool IN_ROTATE_BOX = false;
  private bool IN_CHARACTER_BOX = false;
  private bool POPUP = false;
  private bool POPULATING = false;
  public GameObject Popup_Background;
  public GameObject Popup_Text;
  public GameObject Popup_OK_Off;
  public GameObject Popup_OK_On;
  public GameObject Popup_OK_Text;
  /// <summary>
  /// Only the first touch is read. x (row scroll) and y (character spin) are non-zero only on a
  /// Moved frame of a drag that began inside a box.
  /// </summary>
  public void Update(){
    if(LoadingScreen.ENABLED) return;
    if(POPULATING) return;
    float x = 0.0f;
    float y = 0.0f;
    if (Input.touchCount > 0) {
      Touch touch = Input.GetTouch(0);
      RaycastHit hit = new RaycastHit();
      Ray ray = GUI_Camera_one.ScreenPointToRay(touch.position);
      Ray ray2 = GUI_Camera_two.ScreenPointToRay(touch.position);
      // A hit through either camera counts as touching a button, and hit holds the result of
      // whichever ray succeeded.
      if(Physics.Raycast(ray,out hit,1024.0f) || Physics.Raycast(ray2,out hit,1024.0f)){
        switch (touch.phase)
        {
          case TouchPhase.Began:
            Vector3 actual_location = GUI_Camera_one.ScreenToWorldPoint(touch.position);
            // A point is inside when it lies within the centre (transform.position plus box.x and
            // box.y) plus or minus half the width and height: with transform x 0, box x 1 and
            // width 2, x is accepted between 0 and 2.
            if(actual_location.x > transform.position.x - RotateBox.width/2+RotateBox.x){
              if(actual_location.x < transform.position.x + RotateBox.width/2+RotateBox.x){
                if(actual_location.y > transform.position.y - RotateBox.height/2+RotateBox.y){
                  if(actual_location.y < transform.position.y + RotateBox.height/2+RotateBox.y){
                    IN_ROTATE_BOX = true;
                  }
                }
              }
            }
            if(actual_location.x > transform.position.x - CharacterRotateBox.width/2+CharacterRotateBox.x){
              if(actual_location.x < transform.position.x + CharacterRotateBox.width/2+CharacterRotateBox.x){
                if(actual_location.y > transform.position.y - CharacterRotateBox.height/2+CharacterRotateBox.y){
                  if(actual_location.y < transform.position.y + CharacterRotateBox.height/2+CharacterRotateBox.y){
                    IN_CHARACTER_BOX = true;
                  }
                }
              }
            }
            // Only the part before '_' identifies the button, so objects whose names differ only
            // after '_' count as the same button; its pressed visual is shown at once.
            hit_name=hit.transform.name.Split('_')[0];
            Button_Toggle(hit_name);
            break;
          case TouchPhase.Ended:
          case TouchPhase.Canceled:
            // Lifting the finger while still on any collider fires the held button, and hit_name
            // is not cleared here.
            if(!string.IsNullOrEmpty(hit_name)){
              TouchedButton(hit_name);              
            }
            IN_CHARACTER_BOX = false;
            IN_ROTATE_BOX = false;
            break;
          case TouchPhase.Moved:
            if(!string.IsNullOrEmpty(hit_name)){
              // Sliding onto a differently named collider cancels the press: the visual is toggled
              // back and hit_name is cleared, so the release does nothing.
              if(hit.transform.name.Split('_')[0] != hit_name){
                Button_Toggle(hit_name);               
                hit_name = string.Empty; 
              }
            }else if(IN_ROTATE_BOX){
              // With this scaling, a 40-pixel drag in one frame gives x = 0.2 world units.
              x = (touch.position.x - touch_position.x) * 0.005f;
            }else if(IN_CHARACTER_BOX){
              y = (touch.position.x - touch_position.x) * 0.005f;
            }
            break;
        }
      }else{
        switch (touch.phase)
        {
          case TouchPhase.Began:              
            hit_name = string.Empty;
            Vector3 actual_location = GUI_Camera_one.ScreenToWorldPoint(touch.position);
            if(actual_location.x > transform.position.x - RotateBox.width/2+RotateBox.x){
              if(actual_location.x < transform.position.x + RotateBox.width/2+RotateBox.x){
                if(actual_location.y > transform.position.y - RotateBox.height/2+RotateBox.y){
                  if(actual_location.y < transform.position.y + RotateBox.height/2+RotateBox.y){
                    IN_ROTATE_BOX = true;
                  }
                }
              }
            }
            if(actual_location.x > transform.position.x - CharacterRotateBox.width/2+CharacterRotateBox.x){
              if(actual_location.x < transform.position.x + CharacterRotateBox.width/2+CharacterRotateBox.x){
                if(actual_location.y > transform.position.y - CharacterRotateBox.height/2+CharacterRotateBox.y){
                  if(actual_location.y < transform.position.y + CharacterRotateBox.height/2+CharacterRotateBox.y){
                    IN_CHARACTER_BOX = true;
                  }
                }
              }
            }
            break;
          case TouchPhase.Ended:
          case TouchPhase.Canceled:
            // Releasing off every collider cancels a held button, restoring its visual without
            // firing it.
            if(!string.IsNullOrEmpty(hit_name)){
              Button_Toggle(hit_name);
              hit_name = string.Empty;
            }
            IN_CHARACTER_BOX = false;
            IN_ROTATE_BOX = false;
            break;
          case TouchPhase.Moved:              
            if(IN_ROTATE_BOX){
              x = (touch.position.x - touch_position.x) * 0.005f;
            }else if(IN_CHARACTER_BOX){
              y = (touch.position.x - touch_position.x) * 0.005f;
            }
            break;
        }
      }
      touch_position = touch.position;
    }
    // While editing, the keyboard text is filtered each frame and mirrored into CharacterNames and
    // NameText; once the keyboard is done, the final name is shown and editing stops.
    if(EDITINGNAME){
      if(!keyboard.done){
        string tmp_text = string.Empty;
        int count = 0;
        // Only the first 12 characters are scanned, and only ASCII letters are kept and
        // uppercased: "ab1-cd" becomes "ABCD". Writing the result back to keyboard.text makes the
        // filtered text what the user sees.
        foreach(char c in keyboard.text.ToCharArray()){
          if(c >= 65 && c <= 90) tmp_text+=c;
          else if(c >= 97 && c <= 122) tmp_text+=c.ToString().ToUpper();
          count++;
          if(count == 12) break;
        }
        keyboard.text = tmp_text;
        PlayerInfo.CharacterNames[PlayerInfo.CurrentCharacterIndex]=keyboard.text.ToUpper();
        NameText.first_string = PlayerInfo.CharacterNames[PlayerInfo.CurrentCharacterIndex];
      }else{
        NameText.first_string = PlayerInfo.CharacterNames[PlayerInfo.CurrentCharacterIndex];
        EDITINGNAME = false;
      }
    }
    // Runs every frame before the early return: y = 0.2 at a deltaTime of 0.02 turns the character
    // -5 degrees about the vertical axis.
    CharacterPosition.transform.Rotate(new Vector3(0.0f,-y*1250.0f*Time.deltaTime,0.0f));
    if(x==0.0f) return;
    // Scrolling right stops when the first option would pass ViewDistance: with left_face at 4.9,
    // ViewDistance 5 and x 0.2, x becomes 0.1.
    if(x > 0.0f){
      if(left_face.position.x + x > ViewDistance){
        x = ViewDistance-left_face.position.x;
      }
    }else if(x < 0.0f){
      // Scrolling left stops in the same way, when the last option would move below ViewDistance.
      if(right_face.position.x + x < ViewDistance){
        x = ViewDistance-right_face.position.x;
      }
    }
    category_container.transform.Translate(new Vector3(x,0.0f,0.0f));
  }
  /// <summary>
  /// Option buttons are matched by the tab prefix and all others by exact name. While the popup is
  /// up, most buttons do nothing, and "exit" and "complete" only release their visual.
  /// </summary>
  private void TouchedButton(string button_name){
    if(LoadingScreen.ENABLED) return;
    if(button_name.StartsWith(Current_Tab.ToString())){
      if(POPUP){
        return;
      }
      string[] split = button_name.Split('-');
      // Names without at least two '-' separators are ignored.
      if(split.Length < 3){ 
        return;
      }
      // The display index string is stored and then parsed back to pick the Selector's new parent,
      // so Options must contain that index; the option name itself goes to config slot 3.
      PlayerInfo.PlayerEquippedItems[Current_Tab] = split[1];
      Selector.transform.parent = Options[UTILITY.STRING_TO_INT(PlayerInfo.PlayerEquippedItems[3])].transform;
      Selector.transform.localPosition = new Vector3(-0.045f,-0.35f,-0.1f);
      SetConfig(split[2],3);
      return;
    }
    switch(button_name){
      // The four skin on/off pairs are kept exclusive so only the chosen one shows as on, and each
      // skin button writes its skin name into slot 4.
      case "black":
        if(POPUP) break;
        Sound.m.Play("MenuSelect",false);
        SetConfig("skinblack",4);
        black_on.active = true; black_off.active = false;
        pale_on.active = false; pale_off.active = true;
        tan_on.active = false; tan_off.active = true;
        white_on.active = false; white_off.active = true;
        break;
      case "pale":
        if(POPUP) break;
        Sound.m.Play("MenuSelect",false);
        SetConfig("skinpale",4);
        pale_on.active = true; pale_off.active = false; 
        black_on.active = false; black_off.active = true; 
        tan_on.active = false; tan_off.active = true;
        white_on.active = false; white_off.active = true;
        break;
      case "tan":
        if(POPUP) break;
        Sound.m.Play("MenuSelect",false);
        SetConfig("skintan",4);
        tan_on.active = true; tan_off.active = false;
        black_on.active = false; black_off.active = true;
        pale_on.active = false; pale_off.active = true;
        white_on.active = false; white_off.active = true;
        break;
      case "white":
        if(POPUP) break;
        Sound.m.Play("MenuSelect",false);
        SetConfig("skinwhite",4);
        white_on.active = true; white_off.active = false;
        black_on.active = false; black_off.active = true; 
        pale_on.active = false; pale_off.active = true;
        tan_on.active = false; tan_off.active = true;
        break;
      case "gender":
        if(POPUP) break;
        Sound.m.Play("MenuSelect",false);
        if(gender == "male"){
          gender = "female";
          female_on.active = true;
          male_on.active = false;
        }else{
          gender = "male";
          female_on.active = false;
          male_on.active = true;
        }
        // After gender is written to slot 6, the row is rebuilt, and PopulateTab re-reads the
        // gender from field 2 of the first owned character.
        SetConfig(gender,6);
        PopulateTab();
        break;
      case "editname":
        if(POPUP) break;
        Sound.m.Play("MenuSelect",false);
        EDITINGNAME = true;
        // Update polls this keyboard every frame while EDITINGNAME is set.
        keyboard = iPhoneKeyboard.Open (string.Empty,iPhoneKeyboardType.Default,false,false,false,false,"Enter Your Name Here");
        break;
      case "exit":
        if(POPUP){
          Button_Toggle(button_name);
        }else{
          NameText.Close();
          LoadingScreen.m.LoadingBegins("MainMenu",true);
        }
        break;
      case "ok":
        // Closing the popup re-creates the name text, which "complete" closed when it opened the
        // popup.
        POPUP = false;
        Sound.m.Play("MenuSelect",false);
        Popup_Background.active = false; 
        Popup_Text.active = false; 
        Popup_OK_Text.active = false;
        Popup_OK_Off.active = false; 
        Popup_OK_On.active = false;
        NameText.Setup(PlayerInfo.CharacterNames[PlayerInfo.CurrentCharacterIndex]);
        break;
      case "complete":
        if(POPUP){
          Button_Toggle(button_name);
        }else{
          Sound.m.Play("MenuSelect",false);
          // The placeholder text or an empty name opens the popup instead of finishing, and POPUP
          // then blocks the other buttons until "ok".
          if(PlayerInfo.CharacterNames[PlayerInfo.CurrentCharacterIndex] == "YOUR NAME HERE"){
            Popup_Background.active = true; 
            Popup_Text.active = true; 
            Popup_OK_Text.active = true;
            Popup_OK_Off.active = true; 
            Popup_Text.GetComponent<ScrollText>().Setup("Please enter a name to finish.");
            POPUP = true;
            NameText.Close();
            Button_Toggle(button_name);
          }else if(PlayerInfo.CharacterNames[PlayerInfo.CurrentCharacterIndex].Length == 0){
            Popup_Background.active = true; 
            Popup_Text.active = true; 
            Popup_OK_Text.active = true;
            Popup_OK_Off.active = true; 
            Popup_Text.GetComponent<ScrollText>().Setup("Your character name must be at least 1 character long.");
            POPUP = true;
            NameText.Close();
            Button_Toggle(button_name);
          }else{
            Button_Toggle(button_name);
            // The names are stored and the tutorial level advanced before SaveData, so both are
            // saved before the Tutorial scene loads.
            DATA.SET("CharacterNames",UTILITY.STRING_ARRAY_TO_STRING(PlayerInfo.CharacterNames.ToArray()));
            PlayerInfo.Tutorial_Level++;
            NameText.Close();
            DATA.SaveData();
            LoadingScreen.m.LoadingBegins("Tutorial",true);
          }
        }
        break;
      default:
        // Unrecognized names are logged and their visual toggled back, so a pressed look does not
        // stick.
        Debug.Log("Unknown button "+button_name);
        Button_Toggle(button_name);
        break;
    }
  }
  /// <summary>
  /// Flips the first Button_Info whose name matches exactly, showing "on" while pressed and "off"
  /// otherwise; names without an entry are ignored. Two calls restore the original state, which
  /// Update relies on to cancel a press.
  /// </summary>
  private void Button_Toggle(string button_name){
    foreach(Button_Info btn in button_info){
      if(button_name == btn.name){
        btn.pressed = !btn.pressed;
        btn.on.active = btn.pressed;
        btn.off.active = !btn.pressed;
        break;
      }
    }
  }
  /// <summary>
  /// Draws the two touch boxes in the editor with the same centre and extents that Update tests.
  /// </summary>
  private void OnDrawGizmos() {
    DrawBox(RotateBox);
    DrawBox(CharacterRotateBox);
  }
  private void DrawBox(Rect box){
    Vector3 tr = transform.position + new Vector3(box.width/2,box.height/2,0) + new Vector3(box.x,box.y,0);
    Vector3 tl = transform.position + new Vector3(-box.width/2,box.height/2,0) + new Vector3(box.x,box.y,0);
    Vector3 bl = transform.position + new Vector3(-box.width/2,-box.height/2,0) + new Vector3(box.x,box.y,0);
    Vector3 br = transform.position + new Vector3(box.width/2,-box.height/2,0) + new Vector3(box.x,box.y,0);
    Gizmos.DrawSphere(tr,0.05f); Gizmos.DrawSphere(tl,0.05f); Gizmos.DrawSphere(bl,0.05f); Gizmos.DrawSphere(br,0.05f);
    Gizmos.DrawLine(tl,tr); Gizmos.DrawLine(tr,br); Gizmos.DrawLine(br,bl); Gizmos.DrawLine(bl,tl);
  }
  /// <summary>
  /// Splits the current character's string on '|', replaces field translator[item_index], joins it
  /// back and persists every character: with translator[4] = 1, "a|b|c" and "skintan" give
  /// "a|skintan|c". Without a generator, it stops after saving the data.
  /// </summary>
  private void SetConfig(string item_name,int item_index){
    Debug.Log("Was: "+PlayerInfo.PlayerOwnedCharacters[PlayerInfo.CurrentCharacterIndex]);
    string[] split = PlayerInfo.PlayerOwnedCharacters[PlayerInfo.CurrentCharacterIndex].Split('|');
    split[translator[item_index]] = item_name;
    PlayerInfo.PlayerOwnedCharacters[PlayerInfo.CurrentCharacterIndex] = string.Join("|",split);
    Debug.Log("Now: "+PlayerInfo.PlayerOwnedCharacters[PlayerInfo.CurrentCharacterIndex]);
    DATA.SET("PlayerOwnedCharacters",UTILITY.STRING_ARRAY_TO_STRING(PlayerInfo.PlayerOwnedCharacters.ToArray()));
    if(generator == null) return;
    generator.PrepareConfig(PlayerInfo.PlayerOwnedCharacters[PlayerInfo.CurrentCharacterIndex]);
    StartCoroutine(UpdateConfig());
  }
  /// <summary>
  /// Waits up to ten seconds for ConfigReady and keeps the current model on timeout. Otherwise it
  /// replaces the model with a fresh one under CharacterPosition, resets its local transform, puts
  /// every object in it on layer 11 and loops the idle clip if one exists.
  /// </summary>
  private IEnumerator UpdateConfig(){
    float Timer = Time.time + 10.0f;
    while(!generator.ConfigReady && Time.time < Timer) yield return null;
    if(Time.time > Timer) yield break;
    Debug.Log("After: "+generator.GetConfig());
    if(character!=null) Destroy(character);
    character = generator.Generate();
    character.transform.parent = CharacterPosition;
    character.transform.localPosition = Vector3.zero;
    character.transform.localEulerAngles = Vector3.zero;
    character.transform.localScale = Vector3.one;
    character.name = character.name+"(Clone)";
    SetLayerRecursively(character,11);
    string animation_name = "generic_standing_idle1";
    // A missing clip is only logged; the model stays in place without animation.
    if(character.animation.GetClip(animation_name) == null){
      Debug.Log("Animation not present "+animation_name);
    }else{
      character.animation[animation_name].wrapMode = WrapMode.Loop;
      character.animation.Play(animation_name);
    }
  }
  /// <summary>
  /// Recurses depth-first, so every descendant gets the layer, not just direct children.
  /// </summary>
  private void SetLayerRecursively(GameObject obj, int newLayer){
    obj.layer = newLayer;    
    foreach (Transform child in obj.transform){
      SetLayerRecursively(child.gameObject, newLayer);
    }
  }
}
