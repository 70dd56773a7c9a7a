// Stand-in for Prime31's TwitterBinding: a status update is kept (TestPosted) and answered by the message twitterPost to the scene's objects, as the native plugin does.
using UnityEngine;

public static class TwitterBinding
{
	public static string TestPosted; // the last status posted
	static TwitterBinding() { Host.ResetParts += () => TestPosted = null; }
	public static void postStatusUpdate(string status)
	{
		TestPosted = status;
		foreach (GameObject g in Object.FindObjectsOfType(typeof(GameObject))) if (g.active) g.SendMessage("twitterPost", SendMessageOptions.DontRequireReceiver);
	}
}
