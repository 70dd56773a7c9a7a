/*
 * Holds a sprite, a text mesh and a timer hidden from the Inspector; Awake does nothing.
 */
using UnityEngine;

public class PickupTimerScript : MonoBehaviour {
  public tk2dSprite spr;
  public tk2dTextMesh tex;
  [HideInInspector]
  public float timer = 0.0f;
  private void Awake(){
  }
}
