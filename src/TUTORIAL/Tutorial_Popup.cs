/*
 * Setup pauses the game and starts each scroll text on its first string with the given camera;
 * Close unpauses.
 */
using UnityEngine;

public class Tutorial_Popup : MonoBehaviour {

	public ScrollText[] m_ScrollTexts;
	
	public void Setup( Camera main_camera ) {
		PlayerInfo.PAUSED = true;
		foreach(ScrollText scr in m_ScrollTexts) {
			scr.mainCamera = main_camera;
			scr.Setup(scr.first_string);
		}
	}
	
	public void Close() {
		PlayerInfo.PAUSED = false;
	}
}
