/*
 * Opens TheMap's camp popup when clicked, unless a popup is already open; TheMap is looked up one
 * frame after start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CampButton : MonoBehaviour
{
	public TheMap themap;
	
	private IEnumerator Start ()
	{
		yield return null;
		if( PlayerInfo.m == null ) yield break;
		themap = GameObject.Find("TheMap").GetComponent<TheMap>();
	}
	
	public void OnMouseDown()
	{
		if( themap.POPUP ) return;
		themap.CampSelect();
	}
}
