using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using UnityEngine;

public class NewMap : MonoBehaviour
{
	private IEnumerator Start ()
	{
		yield return null;
		LoadingScreen.m.LoadingFinished();
	}
}
