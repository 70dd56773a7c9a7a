/*
 * Forwards mouse down, up and exit events to the parent GameObject, so a child collider acts as
 * the parent's button.
 */
using UnityEngine;

public class MouseClick : MonoBehaviour
{
	public void OnMouseDown()
	{
		transform.parent.gameObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnMouseUp()
	{
		transform.parent.gameObject.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnMouseExit()
	{
		transform.parent.gameObject.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
	}
}
