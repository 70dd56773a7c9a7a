/*
 * Press-and-release button: shows the on renderer while held, and reports its GameObject name to
 * InfoPopup only when released without the pointer leaving first.
 */
using UnityEngine;

public class InfoButton_Off : MonoBehaviour
{
	public InfoPopup Info_Popup;
	public MeshRenderer on;
	public MeshRenderer off;
	
	private bool PRESSED;

	public void OnMouseDown()
	{
		PRESSED = true;
		on.enabled = true;
		off.enabled = false;
	}
	
	public void OnMouseExit()
	{
		PRESSED = false;
		off.enabled = true;
		on.enabled = false;
	}
	
	public void OnMouseUp()
	{
		off.enabled = true;
		on.enabled = false;
		if( PRESSED ) Info_Popup.Button_Pressed(gameObject.name);
		PRESSED = false;
	}
}
