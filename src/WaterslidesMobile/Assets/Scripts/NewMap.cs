/*
 * Tells the loading screen to finish one frame after the scene starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NewMap : MonoBehaviour
{
	private IEnumerator Start ()
	{
		yield return null;
		LoadingScreen.m.LoadingFinished();
	}
}
