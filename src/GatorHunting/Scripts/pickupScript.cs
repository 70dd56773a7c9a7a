using UnityEngine;

public class pickupScript : MonoBehaviour {
	public pickupTypes pickupType;

	void OnTriggerEnter(Collider other) {
		Transform t = other.transform;
		while (t != null && t.GetComponent<Boat_Controller>() == null) {
			t = t.parent;
		}
		if (t == null) return;
		Boat_Controller boat = t.GetComponent<Boat_Controller>();
		GatorHunting_Controller hc = boat.huntController;
		if (hc == null) return;
		boat.gotPickup(pickupType);
		hc.PlaySound(hc.sound_pickup, transform.position, 1, 1, false, null, 1);
		Destroy(gameObject);
	}
}
