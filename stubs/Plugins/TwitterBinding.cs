// Stand-in for Prime31's TwitterBinding: a status update is answered by the message twitterPost to the scene's objects, as the native plugin does.
using UnityEngine;

public static class TwitterBinding
{
	public static void postStatusUpdate(string status)
	{
		foreach (GameObject g in Object.FindObjectsOfType(typeof(GameObject))) if (g.active) g.SendMessage("twitterPost", SendMessageOptions.DontRequireReceiver);
	}
}
