/*
 * Plays a level-up sequence from a single Start coroutine. The splash and text fade in, hold for
 * one second and fade out. Then a banner announces, one after another, each unowned level and each
 * store item whose required level equals the player's level. Each banner sets its type and name
 * text, fades in, holds for 1.5 seconds and fades out before the next one starts, because every
 * step yields within the same coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelGained : MonoBehaviour {
  public tk2dSprite splash,text,Level_Background;
  public tk2dTextMesh Level_Type,Level_Unlocked,Level_Name;
  IEnumerator Start(){
    Color color = Color.white;
    color.a = 0.0f;
    while(color.a < 1.0f){
      splash.color = color;
      text.color = color;
      // Alpha rises by 0.02 per frame, so each fade takes about 50 frames and its duration depends
      // on the frame rate.
      color.a+=0.02f;
      yield return null;
    }
    yield return new WaitForSeconds(1.0f);
    while(color.a > 0.0f){
      splash.color = color;
      text.color = color;
      color.a-=0.02f;
      yield return null;
    }
    // Levels already in PlayerOwnedItems are skipped, and only those whose RequiredLevel equals
    // the current level get a banner.
    foreach(KeyValuePair<string,LevelDetails> ld in PlayerInfo.LevelRequirements){
      if(PlayerInfo.PlayerOwnedItems.ContainsKey(ld.Key)) continue;
      LevelDetails ld_detail = ld.Value;
      if(ld_detail.RequiredLevel == PlayerInfo.Level){
        color = Color.white;
        color.a = 0.0f;
        // Keys starting with "Race" are labelled as race levels, and any other key as a hunt
        // level.
        if(ld.Key.StartsWith("Race")){
          Level_Type.text = "NEW RACE LEVEL";
          Level_Type.Commit();
        }else{
          Level_Type.text = "NEW HUNT LEVEL";
          Level_Type.Commit();
        }
        Level_Name.text = ld_detail.DisplayName.ToUpper();
        Level_Name.Commit();
        while(color.a < 1.0f){
          // The background sprite takes the colour directly, while each text mesh is committed
          // after its colour changes.
          Level_Unlocked.color = color; Level_Unlocked.Commit();
          Level_Background.color = color;
          Level_Name.color = color; Level_Name.Commit();
          Level_Type.color = color; Level_Type.Commit();
          color.a+=0.02f;
          yield return null;
        }
        yield return new WaitForSeconds(1.5f);
        while(color.a > 0.0f){
          Level_Unlocked.color = color; Level_Unlocked.Commit();
          Level_Background.color = color;
          Level_Name.color = color; Level_Name.Commit();
          Level_Type.color = color; Level_Type.Commit();
          color.a-=0.02f;
          yield return null;
        }
      }
    }
    foreach(KeyValuePair<int,List<StoreItem>> store_items in PlayerInfo.StoreItems){
      foreach(StoreItem store_item in store_items.Value){
        //NEW STORE ITEM
        if(store_item.RequiredLevel == PlayerInfo.Level){
          color = Color.white;
          color.a = 0.0f;
          Level_Type.text = "NEW STORE ITEM";
          Level_Type.Commit();
          Debug.Log(store_item.Name);
          Level_Name.text = store_item.Name.ToUpper();
          Level_Name.Commit();
          while(color.a < 1.0f){
            Level_Unlocked.color = color; Level_Unlocked.Commit();
            Level_Background.color = color;
            Level_Name.color = color; Level_Name.Commit();
            Level_Type.color = color; Level_Type.Commit();
            color.a+=0.02f;
            yield return null;
          }
          yield return new WaitForSeconds(1.5f);
          while(color.a > 0.0f){
            Level_Unlocked.color = color; Level_Unlocked.Commit();
            Level_Background.color = color;
            Level_Name.color = color; Level_Name.Commit();
            Level_Type.color = color; Level_Type.Commit();
            color.a-=0.02f;
            yield return null;
          }
        }
      }
    }
  }
}
