// Stand-in for Prime31's FacebookAndroid: it answers by message to the scene's objects, as the native plugin does. Sign-in fails unless a test says the user signs in; posting succeeds unless a test says it fails.
using UnityEngine;

public static class FacebookAndroid
{
	public static bool TestSignsIn, TestPostFails;
	// What the game last asked to post: the message (shown as the link's name) and the caption.
	public static string TestPostedMessage, TestPostedCaption;
	static FacebookAndroid() { Host.ResetParts += () => { TestSignsIn = TestPostFails = false; TestPostedMessage = TestPostedCaption = null; }; }
	public static void init(string appId) {}
	public static void loginWithRequestedPermissions(string[] permissions)
	{
		if (TestSignsIn) Answer("facebookLogin", ""); else Answer("facebookLoginFailed", "login cancelled");
	}
	public static void showPostMessageDialogWithOptions(string link, string linkName, string linkToImage, string caption)
	{
		TestPostedMessage = linkName; TestPostedCaption = caption;
		if (TestPostFails) Answer("facebookDialogDidFailWithError", "post failed"); else Answer("facebookDialogDidComplete", "");
	}
	static void Answer(string method, object arg)
	{
		foreach (GameObject g in Object.FindObjectsOfType(typeof(GameObject))) if (g.active) g.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
	}
}
