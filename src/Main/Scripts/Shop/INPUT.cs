/*
 * Turns raw touches into cursor messages for GUI objects. The static Cursors map, keyed by finger
 * id, holds one Input_Cursor per finger: each Update drops the cursors flagged last frame, then
 * refreshes or creates entries. Unless the loading screen is up, each cursor is raycast through
 * m_Camera against layer 10. The hit object gets OnCursorEnter and OnCursorExit when the hit
 * changes, and OnCursorDown, Up, Drag or Over by phase. Hits are stored per m_TouchID, so several
 * components with different ids can track one cursor apart.
 */
using UnityEngine;
using System.Collections.Generic;

public class INPUT : MonoBehaviour
{
	public Camera m_Camera;
	
	/// <summary>
	/// Used as the bit mask 1 &lt;&lt; 10, so the raycast sees only this layer.
	/// </summary>
	private int GUI_LAYER = 10;
	
	public static Dictionary<int, Input_Cursor> Cursors;
	private List<int> Remove_Cursors;
	
	public int m_TouchID = 0;
	
	void Awake ()
	{
		Cursors = new Dictionary<int, Input_Cursor>();
		Remove_Cursors = new List<int>();
		
		if (m_Camera == null)
			m_Camera = Camera.mainCamera;
	}
	
	void Update ()
	{
		// Removal waits one frame, so the Ended or Canceled phase is sent as OnCursorUp before the
		// cursor is dropped.
		foreach (int rcursor in Remove_Cursors)
		{
			if (Cursors.ContainsKey(rcursor))
				Cursors.Remove(rcursor);
		}
		Remove_Cursors = new List<int>();
		
		if (Input.touchCount == 0)
			return;

		for (int i=0; i<Input.touchCount; i++) 
		{
			Touch touch = Input.GetTouch(i);
			
			if (Cursors.ContainsKey(touch.fingerId))
			{
				Cursors[touch.fingerId].touch_phase = touch.phase;
				Cursors[touch.fingerId].last_position = Cursors[touch.fingerId].current_position;
				Cursors[touch.fingerId].current_position = touch.position;
			}
			else
			{
				Input_Cursor new_cursor = new Input_Cursor();
				new_cursor.last_position = new_cursor.start_position = new_cursor.current_position = touch.position;
				// A new cursor always starts as Began, so a finger's first frame on a GUI object
				// sends OnCursorDown.
				new_cursor.touch_phase = TouchPhase.Began;
			
				Cursors.Add(touch.fingerId, new_cursor);
			}
		}
		
		if (LoadingScreen.ENABLED)
			return;
		
		foreach (KeyValuePair<int, Input_Cursor> cursor in Cursors)
		{
			Input_Cursor touch = cursor.Value;
			
			RaycastHit hit = new RaycastHit();
			Ray ray = m_Camera.ScreenPointToRay(touch.current_position);
			
			// RAYCAST HIT
			if (Physics.Raycast(ray, out hit, Mathf.Infinity, (1 << GUI_LAYER))) 
			{
				// START NEW GUI TOUCH
				if (!touch.touched_object.ContainsKey(m_TouchID))
				{
					// Add dictionary item with this camera id and the object touched
					touch.touched_object.Add(m_TouchID, hit.transform.gameObject);
				}
				else if (touch.touched_object[m_TouchID] != hit.transform.gameObject)
				{
					// CURRENT TOUCH OBJECT IS NOT WHAT I ALREADY TOUCHED
					// SIMULATE ONMOUSEEXIT OVER ON THE OTHER OBJECT
					// AND EQUATE THE NEW TOUCH
					touch.touched_object[m_TouchID].SendMessage("OnCursorExit", cursor.Key, SendMessageOptions.DontRequireReceiver);
					
					hit.transform.gameObject.SendMessage("OnCursorEnter", cursor.Key, SendMessageOptions.DontRequireReceiver);
					touch.touched_object[m_TouchID] = hit.transform.gameObject;					
				}
				
			
				switch (touch.touch_phase)
				{
					case TouchPhase.Began:
						
						touch.touched_object[m_TouchID].SendMessage("OnCursorDown", cursor.Key, SendMessageOptions.DontRequireReceiver);
						break;
				
					case TouchPhase.Ended:
					case TouchPhase.Canceled:
						
						touch.touched_object[m_TouchID].SendMessage("OnCursorUp", cursor.Key, SendMessageOptions.DontRequireReceiver);
						
						// REMOVE THIS CURSOR ON THE NEXT UPDATE LOOP
						Remove_Cursors.Add(cursor.Key);
						break;
					
					case TouchPhase.Moved:
						
						// Drag sends a world point rather than the finger id the other messages
						// send.
						touch.touched_object[m_TouchID].SendMessage("OnCursorDrag", m_Camera.ScreenToWorldPoint(touch.current_position), SendMessageOptions.DontRequireReceiver);
						break;
					
					case TouchPhase.Stationary:
						
						touch.touched_object[m_TouchID].SendMessage("OnCursorOver", cursor.Key, SendMessageOptions.DontRequireReceiver);
						break;
				}
				
				if (hit.transform != null && hit.transform.gameObject != null)
					touch.touched_object[m_TouchID] = hit.transform.gameObject;				
			}
			else if (touch.touched_object.ContainsKey(m_TouchID))
			{
				if (touch.touched_object[m_TouchID] != null) 
				{
					touch.touched_object[m_TouchID].SendMessage("OnCursorExit", cursor.Key, SendMessageOptions.DontRequireReceiver);
				}
				
				// Leaving every layer 10 collider sends OnCursorExit and forgets the object, so
				// the next hit starts fresh.
				touch.touched_object.Remove(m_TouchID);
			}
		}
	}
}
