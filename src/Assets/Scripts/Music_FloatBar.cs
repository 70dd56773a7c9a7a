/*
 * Lets the player set the music level by dragging a knob between the Left and Right markers. Start
 * places the knob from the saved "music_level" fraction. While a single touch that began on m_Bar
 * is held, Update follows the finger, saves the new fraction and tells Music to update its volume.
 */
using UnityEngine;

public class Music_FloatBar : MonoBehaviour {

public Camera GUI_Camera;

public Transform Left;
public Transform Right;
public Transform Slider;


public Transform m_Bar;
public float float_value = 0;
	
	bool SLIDING = false;
	
	Vector3 touch_position;

Music m_Music;
	
	void Start () {
		m_Music = GameObject.Find("Music").GetComponent<Music>();
		
		string percentage = "0.0";
		DATA.GET("music_level", out percentage);
		
		// Maps a fraction onto the bar: with Left at x=-2 and Right at x=2, a saved 0.25 puts the
		// knob at -1.
		Slider.transform.position = new Vector3( UTILITY.STRING_TO_FLOAT(percentage) * (Right.position.x - Left.position.x) + Left.position.x
						, Slider.transform.position.y, Slider.transform.position.z);
	
	}
	
	void Update () {
		
		// Input is ignored while a loading screen is showing.
		if(LoadingScreen.ENABLED){
			return;
		}
		
		int touchCount = Input.touchCount;
		if (touchCount == 1){
			Touch touch = Input.GetTouch(0);
			
		    RaycastHit hit = new RaycastHit();
			Ray ray = GUI_Camera.ScreenPointToRay(touch.position);

			if (Physics.Raycast(ray, out hit, 1024f)){
				switch(touch.phase){
				case TouchPhase.Began:
					if(hit.transform == m_Bar){
						SLIDING = true;
					}
					break;
				case TouchPhase.Canceled:
				case TouchPhase.Ended:
					SLIDING = false;
					break;
				}
			}
			
			// The position is recorded even when the ray misses, so dragging continues after the
			// finger leaves the bar.
			touch_position = touch.position;
			
		}else{
		
			// No touches, or more than one, end the drag.
			SLIDING = false;
			
		}
		
		if(SLIDING){
			
			float update_value = GUI_Camera.ScreenToWorldPoint(touch_position).x;
			
			// The knob stays between the two markers, so float_value stays between 0 and 1.
			update_value = Mathf.Clamp(update_value, Left.position.x, Right.position.x);
			
			Slider.transform.position = new Vector3(update_value
					,Slider.transform.position.y, Slider.transform.position.z);
			
			// This inverts the Start mapping: with x=-1 on a bar from -2 to 2, the value is 1/4 =
			// 0.25.
			float_value = (update_value - Left.position.x) / (Right.position.x - Left.position.x);
			
			// The level is saved on every frame of the drag, before Music reads it.
			DATA.SET("music_level",float_value.ToString());
			m_Music.ChangeVolume();
		}
	
	}
}
