/*
 * Removes itself in tutorial levels; otherwise registers its GameObject with
 * SocialNetworkListener.m as the Facebook button.
 */
using UnityEngine;

public class FacebookButton : MonoBehaviour {
  private void Awake(){
    if(PlayerInfo.CurrentPlayLevel.StartsWith("Tutorial")){
      Destroy(this.gameObject);
      return;
    }
    SocialNetworkListener.m.Facebook_Button = this.gameObject;
  }
}
