/*
 * Builds and animates a generated player character under this object. Start waits for
 * CharacterGenerator, picks a pipe-separated config string from one of several sources, creates a
 * generator with it and runs UpdateConfig, which instantiates the model, parents it here, replays
 * the stored clip and notifies any owner registered through GetMyChar; DONE turns true after that.
 * EquipGun needs that model to exist.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class PlayerManager : MonoBehaviour {
	
    public string Player_Config = string.Empty;
	/// <summary>
	/// Last clip passed to Animate while a model existed; UpdateConfig replays it looping on each
	/// newly generated model.
	/// </summary>
	private string MyAnimation = "generic_standing_idle1";

    public string CONFIG;
    public string SPECIAL;
    public bool RANDOM;
	// a handle to the character once loaded, we save it here for detachment and compatibility with rest of the code
	GameObject character;
	
	CharacterGenerator generator;
	public bool DONE = false;
	
	GameObject charOwner;
	
	public GameObject my_Gun_GameObject;
	
	
	
	
	IEnumerator Start () {
        while(!CharacterGenerator.ReadyToUse) {
			yield return null;	
		}
			
        if (PlayerInfo.CharacterOptions == null) {
			// The global can be NULL when Unity reloads the 'game' screen.
			Debug.Log ("NULL");
			Player_Config = "|swamppeople|male|skinwhite|nohat|jeans_blue|tank_black|head1";
		}
		else if (RANDOM) {
			// Random look: a random gender and skin, then one random option from each of the first
			// four CharacterOptions groups, e.g. |swamppeople|female|skintan followed by four
			// options.
			Player_Config = "|swamppeople";
			var seedStr = new[] {"male", "female"};
			Player_Config += "|" + seedStr[Random.Range(0, seedStr.Length)];
			seedStr = new[] {"skinblack", "skinpale", "skintan", "skinwhite"};
			Player_Config += "|" + seedStr[Random.Range(0, seedStr.Length)];
			for (var i = 0; i < 4; i++) {
				var sub_options = PlayerInfo.CharacterOptions[i];
				Player_Config += "|" + sub_options[Random.Range(0, sub_options.Length)].Option;

			}
		}
		else if (!string.IsNullOrEmpty(SPECIAL)) {
			Debug.Log("SPECIAL");
            // Every SPECIAL value, BASE or not, yields the same base config.
            switch (SPECIAL) {
                case "BASE":
                    Player_Config = "|swamppeople|male|skinwhite|nohat|jeans_blue|tank_black|head1";
                    break;
                default:
                    Player_Config = "|swamppeople|male|skinwhite|nohat|jeans_blue|tank_black|head1";
                    break;
            }
			
			
        }
        else if (string.IsNullOrEmpty(CONFIG)) {
            // Uses the owned character at CurrentCharacterIndex when the index is within the list;
            // otherwise Player_Config keeps whatever value it already had.
            if (PlayerInfo.CurrentCharacterIndex <= PlayerInfo.PlayerOwnedCharacters.Count - 1) {
                Debug.Log("Got Character Config: " + PlayerInfo.PlayerOwnedCharacters[PlayerInfo.CurrentCharacterIndex]);
                Player_Config = PlayerInfo.PlayerOwnedCharacters[PlayerInfo.CurrentCharacterIndex];
            }
        }
        else {
            Player_Config = CONFIG;
        }

        generator = CharacterGenerator.CreateWithConfig("cc-", Player_Config, PlayerInfo.DefaultCharacterConfig);
		yield return StartCoroutine(UpdateConfig(string.Empty));
		DONE = true;
	}
	
	public GameObject getCharacter() {
		return character;
	}
	
	/// <summary>
	/// Waits until the generator's config is ready, destroys any earlier model so only one stays
	/// attached, then generates the new one and zeroes its local transform under this object.
	/// </summary>
	private IEnumerator UpdateConfig(string new_item) {
		while (!generator.ConfigReady) {
			yield return null;	
		}
		// we destroy any older instance of the character
		if (character != null){
			Destroy(character);
		}
		character = generator.Generate();
		character.transform.parent = transform;
		character.transform.localPosition = Vector3.zero;
		character.transform.localEulerAngles = Vector3.zero;
		character.transform.localScale = Vector3.one;
		character.name += "(Clone)";
		Player_Config = generator.GetConfig();
		Animate(MyAnimation, WrapMode.Loop, 0);
		// An owner registered before the model existed is told here; GetMyChar covers the other
		// order.
		if (charOwner != null) {
				charOwner.SendMessageUpwards("onCharReady");	
		}
		
	}
	
	/// <summary>
	/// Registers who receives onCharReady; if the model already exists the message goes out now,
	/// otherwise UpdateConfig sends it once generation ends.
	/// </summary>
	public void GetMyChar(GameObject owner) {
		charOwner = owner;
		if(character != null) {
			charOwner.SendMessageUpwards("onCharReady");	
		}
	}

	/// <summary>
	/// Returns the clip length in seconds, or 0 when there is no model, the clip is missing or
	/// reading it throws; blendTime of 0 or less plays at once, above 0 crossfades over that time.
	/// </summary>
	public float Animate(string animation, WrapMode wrapMode,float blendTime) 
	{
		if (character == null) {
			return 0f;	
		}
		
		float lengthTime = 0f;
		MyAnimation = animation;
		try
        {
            if (character.animation.GetClip(animation) == null)
            {
				Debug.Log("Animation not present " + animation);
				return 0f;
			}
			character.animation[animation].wrapMode = wrapMode;
			lengthTime = character.animation[animation].length;
		}
		catch
		{
			Debug.Log("failed animPlay ");
			return 0f;
		}
		
		if(blendTime <= 0) {
			character.animation.Play(animation);
		}
		else {
			character.animation.CrossFade(animation, blendTime);	
		}
		
		return lengthTime;
	}
	
	
	public void EquipGun() {
		
		
		Transform Bip01R_hand = GameUtil.FindChildTransform(character.transform, "Bip01 R Finger0"); //this should be named differently maybe,, cause it's the hand
		if (Bip01R_hand == null) {
			Debug.Log("cant find shooter's hand 'Bip01 R Hand'");
			return;
		}
         
		
		// StoreItems[3] is indexed in reverse of the equipped number: with 5 items and
		// PlayerEquippedItems[5] = "1", ItemID = 5 - 1 - 1 = 3.
		int ItemID = PlayerInfo.StoreItems[3].Count - 1 - UTILITY.STRING_TO_INT(PlayerInfo.PlayerEquippedItems[5]);
		string gunName = string.Empty;
		
		if(PlayerInfo.StoreItems[3][ItemID].stats.ContainsKey("Prefab")){
            gunName = PlayerInfo.StoreItems[3][ItemID].stats["Prefab"];
		}
               
        
        if (string.IsNullOrEmpty(gunName)) {
            Debug.Log("No Prefab Name");
            return;   
        }
			
		GameObject gunPrefab = Resources.Load("guns/" + gunName) as GameObject;
		
		if(gunPrefab == null) {
			Debug.Log("No gun found! guns/" + gunName);
			return;	
		}
		
		my_Gun_GameObject = Instantiate(gunPrefab, Bip01R_hand.position, Quaternion.identity) as GameObject;
		 
		Transform tr = my_Gun_GameObject.transform;
		
		// Parenting to the bone makes the gun follow the hand's animation; the fixed local values
		// set its pose relative to that bone.
		tr.parent = Bip01R_hand;

		tr.localRotation = Quaternion.Euler(77.09836f, 231.9365f,204.4342f);
		tr.localPosition = new Vector3(0.007661271f, 0.0234459f, 0.01817007f);
		tr.localScale = new Vector3(1f, 1f, 1f);

	}
}
