/*
 * When a boat with a hunt controller enters, it gets this pickupType, the pickup sound plays here
 * and the pickup destroys itself.
 */
using UnityEngine;

public class pickupScript : MonoBehaviour {
	public pickupTypes pickupType;

	void OnTriggerEnter(Collider other) {
		Boat_Controller boat = GameUtil.FindParentBoat(other.transform);
		if (boat == null) return;
		GatorHunting_Controller hc = boat.huntController;
		if (hc == null) return;
		boat.gotPickup(pickupType);
		hc.PlaySound(hc.sound_pickup, transform.position, 1, 1, false, null, 1);
		Destroy(gameObject);
	}
}
