/*
 * Draws up to four strings with Unity's immediate-mode GUI inside a screen rectangle framed by two
 * marker transforms. A Setup overload stores the strings, works out the rectangle and turns
 * drawing on, and Close clears the strings and turns it off. OnGUI chooses one layout and style
 * from the first true flag. Update lets one cursor from INPUT.Cursors claim the box and adds its
 * vertical drag to the scroll position when SCROLLABLE is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollText : MonoBehaviour {

/// <summary>
/// When SETUP is true, Awake shows first_string as it was set in the inspector.
/// </summary>
public bool SETUP = false;

public bool CENTEREDWHITE = false;
public bool CENTEREDBLACK = false;
public bool SCROLLABLE = false;
public bool DUAL = false;
public bool TRIBLACK = false;
public bool QUADBROWN = false;
public bool CENTEREDBROWN = false;
public bool LEFTWHITE = false;
public bool LEFTBLACK = false;
	
	public Camera mainCamera = null;
	
	
	public string first_string = string.Empty;
	public string second_string = string.Empty;
	
	public string third_string = string.Empty;
	public string fourth_string = string.Empty;
	
	/// <summary>
	/// The screen-space area handed to GUILayout.BeginArea, with its origin at the top left.
	/// </summary>
	public Rect ScrollDimensions;

	public Transform m_Sphere_topleft;

	public Transform m_Sphere_bottomright;
	
	GUISkin m_Skin= null;
	public Color m_Color;
	
	public string[] Display_Text = new string[4];
	float screen_width;
	Vector2 update_scrollPosition = Vector2.zero;
	bool ENABLED = false;
		
	Vector3 touch_position; 
	
	/// <summary>
	/// Holds the key of the cursor that owns scrolling, or -1 when no cursor owns it.
	/// </summary>
	int SCROLLING = -1;
	float last_y;
	
	Input_Cursor touch;

	void Awake(){
		if(PlayerInfo.m!=null){
			m_Skin = PlayerInfo.m.m_Skin;
		}else{
			Debug.LogError("ERROR ScrollText PlayerInfo.m == null  ERROR");
			// Without the skin, Setup is not run here and the object stays disabled.
			return;
		}
		
		if(SETUP)
			Setup(first_string);

	}
	
	
	public void Setup(string firststring){
	
		// With no camera, the call returns without storing text or enabling drawing.
		if(mainCamera==null)
		{
			Debug.Log(firststring  );
			return;
		}else{
		
			// The rectangle is worked out again only when the screen width has changed.
			// screen_width starts at 0, so the first call always computes it.
			if(Screen.width != screen_width){
				screen_width = Screen.width;
			
				Vector2 first = mainCamera.WorldToScreenPoint(m_Sphere_topleft.position);
		        Vector2 second = mainCamera.WorldToScreenPoint(m_Sphere_bottomright.position);
			
				// Screen y starts at the bottom but GUI y starts at the top, hence the flip. With
				// a screen height of 480, a top-left marker at (100,400) and a bottom-right marker
				// at (300,100), the result is Rect(100,80,200,300).
				ScrollDimensions = new Rect(first.x,Screen.height-first.y, second.x - first.x, first.y-second.y);
			}
		}
		
		
		first_string = firststring;
		
		ENABLED = true;
	}
	
	/// <summary>
	/// Same as the one-string Setup, but it also sets second_string. Strings not passed keep their
	/// earlier values.
	/// </summary>
	public void Setup(string firststring, string secondstring){
		
		if(mainCamera==null)
		{
			Debug.Log("No camera " + firststring );
			return;
		}else{
		
			if(Screen.width != screen_width){
				screen_width = Screen.width;
			
				Vector2 first = mainCamera.WorldToScreenPoint(m_Sphere_topleft.position);
		        Vector2 second = mainCamera.WorldToScreenPoint(m_Sphere_bottomright.position);
			
				ScrollDimensions = new Rect(first.x,Screen.height-first.y, second.x - first.x, first.y-second.y);
			}
		}
		
		
		first_string = firststring;
		second_string = secondstring;
		
		ENABLED = true;
	}
	
	/// <summary>
	/// Sets three strings. fourth_string keeps its earlier value.
	/// </summary>
	public void Setup(string firststring, string secondstring, string thirdstring){
		
		if(mainCamera==null)
		{
			Debug.Log("No camera " + firststring );
			return;
		}else{
		
			if(Screen.width != screen_width){
				screen_width = Screen.width;
			
				Vector2 first = mainCamera.WorldToScreenPoint(m_Sphere_topleft.position);
		        Vector2 second = mainCamera.WorldToScreenPoint(m_Sphere_bottomright.position);
			
				ScrollDimensions = new Rect(first.x,Screen.height-first.y, second.x - first.x, first.y-second.y);
			}
		}
		
		
		first_string = firststring;
		second_string = secondstring;
		third_string = thirdstring;
		
		ENABLED = true;
	}
	
	/// <summary>
	/// Sets all four strings, used by the four-column QUADBROWN layout.
	/// </summary>
	public void Setup(string firststring, string secondstring, string thirdstring, string fourthstring){
		
		if(mainCamera==null)
		{
			Debug.Log("No camera " + firststring );
			return;
		}else{
		
			if(Screen.width != screen_width){
				screen_width = Screen.width;
			
				Vector2 first = mainCamera.WorldToScreenPoint(m_Sphere_topleft.position);
		        Vector2 second = mainCamera.WorldToScreenPoint(m_Sphere_bottomright.position);
			
				ScrollDimensions = new Rect(first.x,Screen.height-first.y, second.x - first.x, first.y-second.y);
			}
		}
		
		
		first_string = firststring;
		second_string = secondstring;
		third_string = thirdstring;
		fourth_string = fourthstring;
		
		ENABLED = true;
	}
	
	public void Close(){
	
		first_string = string.Empty;
		second_string = string.Empty;
		third_string = string.Empty;
		fourth_string = string.Empty;
	
		ENABLED = false;
	}

	
	void OnGUI(){
		if(ENABLED==false){
			return;
		}
		
		if(PlayerInfo.m==null){
			Debug.Log("ScrollText null player info");
			ENABLED=false;
			return;
		}
		
		// The skin comes from PlayerInfo.m in Awake. OnGUI also stops and disables itself if
		// PlayerInfo.m has gone.
		GUI.skin = m_Skin;
		GUI.color = m_Color;

		
        GUILayout.BeginArea(ScrollDimensions);
		
		// BeginScrollView and EndScrollView are both guarded by SCROLLABLE, so they always pair.
		if(SCROLLABLE){
			update_scrollPosition = GUILayout.BeginScrollView(update_scrollPosition, false, false
					,GUILayout.Width(ScrollDimensions.width)
	                ,GUILayout.Height(ScrollDimensions.height) );
		}
		
		
		// Flags are checked in this order and only the first true one is used. Styles 0–3 are
		// single labels, and DUAL and TRIBLACK reuse 2 and 3. QUADBROWN and CENTEREDBROWN need a
		// sixth custom style at index 5, and index 4 is the fallback.
		if(CENTEREDWHITE){
			GUILayout.Label(first_string, m_Skin.customStyles[0]);
		}else if(CENTEREDBLACK){ 
			GUILayout.Label(first_string, m_Skin.customStyles[1]);
		}else if(LEFTWHITE){ 
			GUILayout.Label(first_string, m_Skin.customStyles[2]);
		}else if(LEFTBLACK){ 
			GUILayout.Label(first_string, m_Skin.customStyles[3]);
		}else if(DUAL){
		
			GUILayout.BeginHorizontal();
			GUILayout.Label(first_string, m_Skin.customStyles[2]);
			GUILayout.Label(second_string, m_Skin.customStyles[2]);
			GUILayout.EndHorizontal();
			
		}else if(TRIBLACK){ 
		
		
			GUILayout.Label(first_string, m_Skin.customStyles[3]);
		
			GUILayout.BeginHorizontal();
		
			// The second column gets at least 80 pixels before the third column starts.
			GUILayout.Label(second_string, m_Skin.customStyles[3], GUILayout.MinWidth(80));
			GUILayout.Label(third_string, m_Skin.customStyles[3]);
		
			GUILayout.EndHorizontal();
			
		}else if(QUADBROWN){ 
		
		
			GUILayout.BeginHorizontal();
		
			GUILayout.Label(first_string, m_Skin.customStyles[5]);
			GUILayout.Label(second_string, m_Skin.customStyles[5]);
			GUILayout.Label(third_string, m_Skin.customStyles[5]);
			GUILayout.Label(fourth_string, m_Skin.customStyles[5]);
		
			GUILayout.EndHorizontal();
		
		}else if(CENTEREDBROWN){ 
			
			GUILayout.Label(first_string, m_Skin.customStyles[5]);
						
		}else{ 
		
			GUILayout.Label(first_string, m_Skin.customStyles[4]);
		
		}
		
		
		if(SCROLLABLE){
			GUILayout.EndScrollView();
		}
		
		GUILayout.EndArea();
		
	}
	

	
	
	 void OnDrawGizmos(){
		       
			Vector2 first = m_Sphere_topleft.position;
		    Vector2 second = m_Sphere_bottomright.position;
			 
			// Width and height here hold the bottom-right marker's x and y, not a size, and
			// DrawBox reads them that way as the far corner.
			Rect world_space = new Rect(first.x,first.y, second.x, second.y);
			
			 
		    DrawBox(world_space);
	}
	
	void DrawBox(Rect box)
	{
		    Vector3 topRight	= new Vector3(box.width,	box.y, 0); // 1
		    Vector3 topLeft		= new Vector3(box.x,		box.y, 0); // 2
		    Vector3 botLeft		= new Vector3(box.x,		box.height, 0); // 4
		    Vector3 botRight	= new Vector3(box.width,	box.height, 0); // 3
	
		
			Gizmos.DrawSphere(topRight,				0.01f);
			Gizmos.DrawSphere(topLeft,				0.01f);
			Gizmos.DrawSphere(botLeft,				0.01f);
	        Gizmos.DrawSphere(botRight,				0.01f);
			
	        Gizmos.DrawLine(topLeft, 	topRight);
	        Gizmos.DrawLine(topRight, 	botRight);
	        Gizmos.DrawLine(botRight, 	botLeft);
	        Gizmos.DrawLine(botLeft, 	topLeft);
	}
	
	
	void Update () {
		
		if(INPUT.Cursors==null){
			return;
		}
		float update_y = 0;
		
		bool is_any_cursor_scrolling = false;
		
		// Each cursor is read by its key, and the current one is kept in touch.
		foreach(KeyValuePair<int, Input_Cursor> entry in INPUT.Cursors) {
			
			touch = entry.Value;

			switch(touch.touch_phase){
			case TouchPhase.Began:

				Vector3 temp = mainCamera.ScreenToWorldPoint(touch.current_position);

				// A new cursor claims scrolling only if it lands strictly between the markers in
				// world space and no other cursor holds the claim.
				if(temp.x > m_Sphere_topleft.position.x){

					if(temp.x < m_Sphere_bottomright.position.x){

						if(temp.y < m_Sphere_topleft.position.y){

							if(temp.y > m_Sphere_bottomright.position.y){

								if(SCROLLING==-1){
									is_any_cursor_scrolling = true;
									SCROLLING = entry.Key;
			
									last_y = touch.current_position.y;
								}
							}
						}

					}
				}
				break;
			case TouchPhase.Ended:
			case TouchPhase.Canceled:
				if(SCROLLING == entry.Key)
					SCROLLING = -1;
				break;
			case TouchPhase.Moved:

				if(SCROLLING!=-1)
				{
					if(SCROLLING == entry.Key){
						// The change is in screen pixels since the owner's last frame: going from
						// y=200 to y=230 gives +30, which moves the scroll position down by 30.
						update_y = touch.current_position.y - last_y;
						last_y = touch.current_position.y;
						is_any_cursor_scrolling = true;

					}
				}
			
				break;
			case TouchPhase.Stationary:

				if(SCROLLING!=-1)
				{
					if(SCROLLING == entry.Key){
						is_any_cursor_scrolling = true;
					}
				}
			
					
				break;
			}
				
		}

		// If the owning cursor was not seen this frame, as Moved or Stationary, ownership is
		// released.
		if(!is_any_cursor_scrolling){
			SCROLLING = -1;
			return;
		}else{
			
			
			if(SCROLLABLE)
				update_scrollPosition.y += update_y;
		}
			
		
		
	}

	
	/// <summary>
	/// True when pos lies strictly inside a box of the given size, centred on this transform's
	/// position shifted by box.x and box.y.
	/// </summary>
	bool IsInsideBox(Rect box, Vector2 pos){
		if(pos.x > transform.position.x - (box.width/2) + box.x){
			if(pos.x < transform.position.x + (box.width/2) + box.x){
				if(pos.y > transform.position.y - (box.height/2) + box.y){
					if(pos.y < transform.position.y + (box.height/2) + box.y){
						return true;
					}
				}
			}
		}
		
		return false;
	}
}
