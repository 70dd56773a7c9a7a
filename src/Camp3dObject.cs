using UnityEngine;

/// <summary>
/// Serializable so instances can be edited as fields in the Unity inspector.
/// </summary>
[System.Serializable]
public class Camp3dObject {
	
	
	
	 public string name;
	 public Transform m_Transform;//location of objects in world
	 public Transform Camera_Position;
	 public string text;
	 public string SceneToLoad;
	
	 
	
}
