/*
 * On a Button_Pressed message, the first Camp3dObject named like the button moves the main camera
 * to its Camera_Position and loads its scene, leaving the new scene to end the loading; other
 * names do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class Camp3dObjects : MonoBehaviour {

	public List<Camp3dObject> m_Objects = new List<Camp3dObject>();

	void Button_Pressed(string button_name){
		foreach(Camp3dObject obj in m_Objects){
			if(obj.name != button_name) continue;
			Camera.main.transform.position = obj.Camera_Position.position;
			Camera.main.transform.rotation = obj.Camera_Position.rotation;
			LoadingScreen.m.LoadingBegins(obj.SceneToLoad, true);
			return;
		}
	}
}
