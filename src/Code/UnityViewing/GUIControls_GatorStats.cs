using UnityEngine;

/// <summary>
/// Holds a GUI camera reference hidden from the Inspector; Update does nothing.
/// </summary>
public class GUIControls_GatorStats : MonoBehaviour 
{
	[HideInInspector]
	public Camera GUI_Camera;
	
    // Update is called once per frame
    void Update () 
    {
	
    }
}
