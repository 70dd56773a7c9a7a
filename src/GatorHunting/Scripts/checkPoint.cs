using UnityEngine;

public class checkPoint : MonoBehaviour {
	public int checkPointID;

	void OnTriggerEnter(Collider other) {
		Transform t = other.transform;
		while (t != null && t.GetComponent<Boat_Controller>() == null) {
			t = t.parent;
		}
		if (t == null) return;
		Boat_Controller boat = t.GetComponent<Boat_Controller>();
		GatorHunting_Controller hc = boat.huntController;
		if (hc == null || boat.race_finished || checkPointID != hc.GetAiNextCheckPoint(boat.checkPoint)) return;
		boat.checkPoint = checkPointID;
		boat.checkPointsCompleted++;
		if (checkPointID == hc.numCheckPoints - 1) {
			boat.lapsCompleted++;
			if (boat.lapsCompleted >= hc.tweakRACE_laps) {
				boat.race_finished = true;
				boat.finishTime = hc.raceTimer;
			}
			hc.OnLap(boat);
		}
		hc.OnCheckPoint(boat);
	}
}
