/*
 * Awake loads the current boat's prefab from Resources/boats, spawns it as a child at this
 * object's origin and sets fxOnly on its Boat_Controller; Update re-pins its local position and
 * rotation every frame.
 */
using UnityEngine;

public class SpawnBoat : MonoBehaviour {

	public GameObject g;
	Vector3 Saved_Rotation;
	
	void Awake() {	
		string Prefab_Name = PlayerInfo.StoreItems[0][PlayerInfo.CurrentBoatIndex].stats["Prefab"];
		if(Prefab_Name != string.Empty) {
			GameObject m_Boat = (GameObject)Resources.Load("boats/" + Prefab_Name);
			if(m_Boat != null) {
				g = Instantiate(m_Boat, this.transform.position, this.transform.rotation) as GameObject;
                g.GetComponent<Boat_Controller>().fxOnly = true;
				g.transform.parent = transform;
				g.transform.localPosition = Vector3.zero;
			}
		}
	}

	void Update() {
		if(g == null) return;
		g.transform.localPosition = Vector3.zero;
		g.transform.localEulerAngles = Saved_Rotation;
	}
}
