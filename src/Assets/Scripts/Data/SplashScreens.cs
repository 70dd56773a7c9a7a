/*
 * Shows the splash screens one at a time. Update flags a new touch, and the WaitForTap coroutine
 * watches that flag and a timer, then calls Splash_Finished. Splash_Finished either shows the next
 * screen and starts another wait, or, after the last one, spawns the loading screen and loads
 * MainMenu asynchronously.
 */
using UnityEngine;
using System.Collections;

public class SplashScreens : MonoBehaviour {
	
	public GameObject[] Splash_Screens = null;
	public GameObject LoadingScreen_Prefab = null;

	public float Splash_Delay = 10.0f;
	
	bool TAPPED = false;
	
	int Splash_Index = 0;
	GameObject Current_Screen = null;
	
	public void Awake()
	{
		// Splash_Screens needs at least one element.
		Current_Screen = Splash_Screens[Splash_Index];
		Current_Screen.active = true;
		StartCoroutine(WaitForTap());
	}
	
	public void Splash_Finished()
	{
		if(Splash_Index + 1 < Splash_Screens.Length)
		{
			Current_Screen.active = false;
			
			Splash_Index += 1;
			
			Current_Screen = Splash_Screens[Splash_Index];
			Current_Screen.active = true;
			StartCoroutine(WaitForTap());
		}
		else
		{
			Current_Screen.active = false;
			
			// go to main menu
			Instantiate(LoadingScreen_Prefab, Vector3.zero, Quaternion.identity);

			Application.LoadLevelAsync("MainMenu");
		}
	}
	
	
	
	
	
	
	public IEnumerator WaitForTap()
	{
		float time = 0.0f;
		// Clearing the flag stops a tap left over from the previous screen from skipping this one
		// at once.
		TAPPED = false;
		while(true)
		{
			yield return null;
			
			time += Time.deltaTime;
			
			// With the default delay of 10, a screen nobody taps advances after about 10 seconds
			// of accumulated frame time.
			if(time > Splash_Delay)
				break;
			
			if(TAPPED == true)
				break;

		}
		
		Splash_Finished();
	}
	
	private void Update()
	{
		if (Input.touchCount == 0)
		{
			// No input, just return
		}
		else if (Input.GetTouch(0).phase == TouchPhase.Began)
		{
			// Only the first touch counts, and only on the frame it begins.
			TAPPED = true;
		}
	}
}
