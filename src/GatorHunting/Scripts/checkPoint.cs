/*
 * Race checkpoint trigger: an unfinished boat entering the checkpoint GetAiNextCheckPoint names
 * after its last one records it; the last (numCheckPoints - 1) also counts a lap, finishes the
 * boat at tweakRACE_laps laps with the race time, and calls OnLap before OnCheckPoint.
 */
using UnityEngine;

public class checkPoint : MonoBehaviour {
	public int checkPointID;

	void OnTriggerEnter(Collider other) {
		Boat_Controller boat = GameUtil.FindParentBoat(other.transform);
		if (boat == null) return;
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
