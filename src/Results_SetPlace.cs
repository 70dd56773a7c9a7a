/*
 * On Awake, activates the entry in places at PlayerInfo.MyPlace, which must be a valid index.
 */
using UnityEngine;

public class Results_SetPlace : MonoBehaviour {
  public GameObject[] places;
  private void Awake(){
    places[PlayerInfo.MyPlace].active = true;
  }
}
