/*
 * Static helpers: an Escape key check for this frame, a depth-first search below a transform, a
 * walk up the parents to the nearest Boat_Controller, and notification calls passed on to PUSH.
 */
using UnityEngine;

public static class GameUtil {
	public static bool smallTexOn = false;

	public static bool BackButtonPressed(){
		return Input.GetKeyDown(KeyCode.Escape);
	}

	/// <summary>
	/// A child's whole subtree is searched before its next sibling, so the first match in that
	/// order wins; parent itself is never tested.
	/// </summary>
	public static Transform FindChildTransform(Transform parent, string name){
		foreach(Transform child in parent){
			if(child.name == name) return child;
			Transform found = FindChildTransform(child, name);
			if(found != null) return found;
		}
		return null;
	}

	// The boat a collider belongs to: the first Boat_Controller up its parents, null if none.
	public static Boat_Controller FindParentBoat(Transform t){
		while(t != null && t.GetComponent<Boat_Controller>() == null) t = t.parent;
		return t == null ? null : t.GetComponent<Boat_Controller>();
	}

	public static void DeviceClearNotifications(){
		PUSH.DeviceClearNotifications();
	}

	public static void DeviceScheduleNotification(int secondsFromNow, string text, string action){
		PUSH.DeviceScheduleNotification(secondsFromNow, text, action);
	}
}
