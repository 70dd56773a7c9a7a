/*
 * Runs a camp screen. Start ends the loading screen one frame in, and the Android back button
 * plays a sound and loads the YourCamp scene.
 */
using UnityEngine;
using System.Collections;

public class ConfigureCamp : MonoBehaviour
{
	private Vector3 touch_position;
	public Rect DockBox;
	public Rect HouseBox;
	public Rect ShopBox;
	
	public Camera GUI_Camera_one;
	
	IEnumerator Start ()
	{
		yield return null;
		
		LoadingScreen.m.LoadingFinished();
	}
	
	
	private void Update ()
	{
		// CHECK FOR ANDROID BACK BUTTON
		if(GameUtil.BackButtonPressed())
		{
			Button_Pressed ("exit");
		}
		
	}
	
	private void Button_Pressed (string button_name)
	{
		switch (button_name)
		{
			case "exit":
				Sound.m.Play("MenuSelect",false);
				LoadingScreen.m.LoadingBegins("YourCamp", true);
			break;
		}
	}
}
