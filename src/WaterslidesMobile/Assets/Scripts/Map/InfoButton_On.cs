/*
 * Leaving or releasing swaps back to the off object and deactivates this one; only a release
 * reports this GameObject's name to InfoPopup.
 */
using UnityEngine;

public class InfoButton_On : MonoBehaviour
{
	public InfoPopup Info_Popup;
	public GameObject off;

	public void OnMouseExit()
	{
		Debug.Log("On Mouse Exit");
		
		off.active = true;
		gameObject.active = false;
	}
	
	public void OnMouseUp()
	{
		Debug.Log("On Mouse Up");
		
		off.active = true;
		gameObject.active = false;
		Info_Popup.Button_Pressed(gameObject.name);
	}
	
	public void OnMouseDown()
	{
		Debug.Log("On Mouse Down");
	}
}
