/*
 * Scrolls its own transform vertically while the first touch drags after beginning inside
 * ScrollRect. Update tracks touch phases in the SCROLLING flag and keeps the last touch position
 * between frames. IsInsideBox tests the touch in GUI_Camera world space against ScrollRect placed
 * relative to this transform, and OnDrawGizmos outlines that same box in the editor.
 */
using UnityEngine;

public class ScrollArea : MonoBehaviour
{
	public Camera GUI_Camera;
	public Camera ScrollCamera;
	public Transform[] ScrollGuides;
	/// <summary>
	/// Centre offset (x, y) from transform.position, with width and height as full sizes; the hit
	/// test and the gizmo share this layout.
	/// </summary>
	public Rect ScrollRect;
	
	public bool SCROLLING;
	
	public Vector2 touch_position;
	
	void Start ()
	{
		
	}
	
	void Update ()
	{
		float push = 0;
		if(Input.touchCount == 0)
			return;
		Touch t = Input.GetTouch(0);
		
		switch(t.phase)
		{
		case TouchPhase.Began:
			if(IsInsideBox(ScrollRect, t.position))
				SCROLLING = true;
			break;
		case TouchPhase.Ended:
		case TouchPhase.Canceled:
			SCROLLING = false;
			break;
		case TouchPhase.Moved:
			if(SCROLLING)
				push = (touch_position.y - t.position.y) * 0.005f;
			break;
		}
		
		touch_position = t.position;
		transform.Translate(new Vector3(0, push, 0));
	}
	
	private bool IsInsideBox( Rect box, Vector3 cursor)
	{
		Vector3 WorldCursor = GUI_Camera.ScreenToWorldPoint(cursor);
		if( WorldCursor.x > ((transform.position.x - (box.width / 2)) + box.x) )
		{
			if( WorldCursor.x < ((transform.position.x + (box.width / 2)) + box.x) )
			{
				if( WorldCursor.y > ((transform.position.y - (box.height / 2)) + box.y) )
				{
					if( WorldCursor.y < ((transform.position.y + (box.height / 2)) + box.y) )
					{
						return true;
					}
				}
			}
		}
		return false;
	}
	
	private void OnDrawGizmos()
	{
		DrawBox(ScrollRect);
	}
	
	private void DrawBox(Rect box)
	{
		Vector3 c = transform.position + new Vector3(box.x, box.y, 0);
		Vector3 ur = c + new Vector3(box.width / 2, box.height / 2, 0);
		Vector3 ul = c + new Vector3(-box.width / 2, box.height / 2, 0);
		Vector3 dl = c + new Vector3(-box.width / 2, -box.height / 2, 0);
		Vector3 dr = c + new Vector3(box.width / 2, -box.height / 2, 0);
		
		Gizmos.DrawSphere(ur, 0.01f);
		Gizmos.DrawSphere(ul, 0.01f);
		Gizmos.DrawSphere(dl, 0.01f);
		Gizmos.DrawSphere(dr, 0.01f);

		Gizmos.DrawLine(ul, ur);
		Gizmos.DrawLine(ur, dr);
		Gizmos.DrawLine(dr, dl);
		Gizmos.DrawLine(dl, ul);
	}
}
