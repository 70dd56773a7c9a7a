/*
 * Per-finger record kept by INPUT: positions, last phase, and the object hit for each m_TouchID.
 */
using UnityEngine;
using System.Collections.Generic;

public class Input_Cursor
{
	public Vector3 start_position = Vector3.zero;
	public Vector3 last_position = Vector3.zero;
	public Vector3 current_position = Vector3.zero;
	public TouchPhase touch_phase = TouchPhase.Canceled;
	public Dictionary<int, GameObject> touched_object = new Dictionary<int, GameObject>();
}
