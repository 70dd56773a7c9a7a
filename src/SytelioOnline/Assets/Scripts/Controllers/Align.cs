/*
 * Snaps the object once at start to a screen anchor, converting a screen point through the GUI
 * camera into world space while keeping its local depth.
 */
using UnityEngine;

public class Align : MonoBehaviour {
	
	public Camera GUI_Camera;
	
	public AlignVertical Vertical;
	public AlignHorizontal Horizontal;
	
	public float VerticalOffset;
	public float HorizontalOffset;
	
	// Use this for initialization
	void Start ()
	{
		if(GUI_Camera == null)
		{
			GameObject found_camera = GameObject.Find("GUI Camera");
			
			if(found_camera != null)
			{
				GUI_Camera = found_camera.GetComponent<Camera>();
			}
		}
			
		// Centre is the default; None uses the top and left edges, Bottom and Right the other
		// edges, plus offsets: an 800-wide screen, Right and offset -30 give x 770.
		float y_pos = Screen.height / 2.0f;
		if (Vertical == AlignVertical.None)
		{
			y_pos = Screen.height + VerticalOffset;
		}
		else if(Vertical == AlignVertical.Bottom)
		{
			y_pos = VerticalOffset;
		}
		
		float x_pos = Screen.width / 2.0f;
		if(Horizontal == AlignHorizontal.Right)
		{
			x_pos = Screen.width + HorizontalOffset;
		}
		else if (Horizontal == AlignHorizontal.None)
		{
			x_pos = HorizontalOffset;
		}
		
		// Setting the world position also rewrites local z, so z is saved here and restored
		// afterwards.
		float z_pos = transform.localPosition.z;

		transform.position = GUI_Camera.ScreenToWorldPoint(new Vector3(x_pos, y_pos, 0.0f));
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, z_pos);
	}
}
