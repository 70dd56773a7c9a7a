/*
 * Holds the social-sharing state for a scene and posts the player's latest result to Facebook
 * through the FacebookAndroid plugin, with callbacks arriving as methods named after events.
 * PostScore logs in when UserName is empty; the login callbacks set UserName and call PostScore
 * again, which then builds the message and opens the post dialog. SENDING blocks repeat posts
 * until a success or failure callback clears it, and failures show the popup. Twitter support only
 * stores a message that twitterLogin posts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SocialNetworkListener : MonoBehaviour
{
	/// <summary>
	/// Instance set by the most recent Awake.
	/// </summary>
	public static SocialNetworkListener m;
	
	public bool FACEBOOK;
	public bool TWITTER;
	
	public GameObject Popup_Background;
	public tk2dTextMesh Popup_Text;
	public bool POPUP_OPEN;
	
	public GameObject Facebook_Button;
	public bool SENDING;
	
	public string ApplicationID = "YOUR_FACEBOOK_APP_ID";
	public string ApplicationIDDroid = "YOUR_FACEBOOK_ANDROID_APP_ID";
	
	/// <summary>
	/// Empty means not logged in; PostScore branches on it.
	/// </summary>
	public string UserName = string.Empty;
	
	
	private string Facebook_Message_To_Post = string.Empty;
	private string Twitter_Message_To_Post = string.Empty;
	
	void Awake()
	{
		m = this;
		// Starts with the popup hidden.
		ClosePopup();
	}
	
	public void OpenPopup( string message )
	{
		// While the popup is open, later messages are dropped so the first one stays visible.
		if( POPUP_OPEN )
			return;
		
		POPUP_OPEN = true;
		Popup_Text.text = message.ToUpper();
		Popup_Text.Commit();
		Popup_Background.transform.position = Vector3.zero;
	}
	
	public void ClosePopup()
	{
		POPUP_OPEN = false;
		// Hidden by moving it off screen rather than disabling it.
		Popup_Background.transform.position = new Vector3(500,0,0);
	}
	
	public void LoginTwitter( string message_to_post )
	{
		// Only stores the text; twitterLogin posts it once login succeeds.
		Twitter_Message_To_Post = message_to_post;
	}
	
	public void PostScore()
	{
		Debug.Log("Preparing to post score");
		
		if( string.IsNullOrEmpty(UserName) )
		{
			Debug.Log("Not logged in yet");
			
			FacebookAndroid.init(ApplicationIDDroid);
			string[] scope = new string[] {"publish_stream"};
			FacebookAndroid.loginWithRequestedPermissions( scope );
		}
		else if( SENDING )
		{
			return;
		}
		else
		{
			SENDING = true;
			
			string score_text = UserName;
			// MyPlace is zero-based: 0 gives "just got 1st place"; places above 4 get no suffix,
			// for example "5 place".
			int myplace = (PlayerInfo.MyPlace+1);
			score_text += " just got " + myplace;
			switch( myplace )
			{
			case 1: score_text += "st"; break;
			case 2: score_text += "nd"; break;
			case 3: score_text += "rd"; break;
			case 4: score_text += "th"; break;
			default: break;
			}
			score_text += " place";
			
			// Expects two parts such as "Hunt_X"; any other shape aborts and clears SENDING.
			var level_split = PlayerInfo.CurrentPlayLevel.Split("_"[0]);
			
			if( level_split.Length != 2 )
			{
				SENDING = false;
				return;
			}
			else if( level_split[0] == "Hunt" )
			{
				score_text += " and earned " + PlayerInfo.GatorProfits + " Swamp Bucks";
			}
			else if( level_split[0] == "Race" )
			{
				score_text += " in ";
				
				// BestTime "2:15" reads as 2 minutes and 15 seconds; a value without a colon is
				// taken as seconds.
				var time_split = PlayerInfo.BestTime.Split(":"[0]);
					
				if( time_split.Length < 1 )
				{
					return;
				}
				else if( time_split.Length >= 2 )//MINUTES OR SECONDS?
				{
					score_text += UTILITY.STRING_TO_INT(time_split[0]) + " minutes and " + UTILITY.STRING_TO_INT(time_split[1]) + " seconds";
				}
				else
				{
					score_text += UTILITY.STRING_TO_INT(time_split[0]) + " seconds";
				}					
			}
			
			// Adds the level's display name when one is registered.
			if( PlayerInfo.LevelRequirements.ContainsKey( PlayerInfo.CurrentPlayLevel ) )
			{
				score_text += " in " + PlayerInfo.LevelRequirements[PlayerInfo.CurrentPlayLevel].DisplayName;
				score_text += ". ";
			}
			else
			{
				score_text += ". ";
			}
			
			string description = " Join your friends in the bayou, gator hunting and racing in Swamp People on iOS and Android.";
			
			Debug.Log( score_text );
			
			// SENDING stays set until a dialog or post callback clears it.
			FacebookAndroid.showPostMessageDialogWithOptions( "http://www.tvnetwork.example/shows/swamp-people", score_text, "http://cdn.gamestudio.example/swamp-people-app-icon-med.png", description );
		}
	}
	
	void twitterLogin()
	{
		Debug.Log( "Successfully logged in to Twitter" );
		TWITTER = true;
		
		if( ! string.IsNullOrEmpty(Twitter_Message_To_Post) )
		{
			TwitterBinding.postStatusUpdate( Twitter_Message_To_Post );
		}
	}
	
	void twitterLoginFailed( string error )
	{
		Debug.Log( "Twitter login failed: " + error );
	}
	
	void twitterPost()
	{
		Debug.Log( "Successfully posted to Twitter" );
	}
	
	void twitterPostFailed( string error )
	{
		Debug.Log( "Twitter post failed: " + error );
	}
	
	void twitterHomeTimelineFailed( string error )
	{
		Debug.Log( "Twitter HomeTimeline failed: " + error );
	}
	
	void twitterHomeTimelineReceived( ArrayList result )
	{
		Debug.Log( "received home timeline with tweet count: " + result.Count );
	}
	
	void facebookLogin(string data)
	{
		Debug.Log( "Successfully logged in to Facebook" );
		
		// A placeholder name is enough for PostScore to take the posting branch.
		m.UserName = "I";
		Debug.Log("Logged in! " + data);
		PostScore();
	}
	
	void facebookLoginFailed(string error)
	{
		Debug.Log( "Facebook login failed: " + error );
		OpenPopup( "Facebook Login Failed" );
	}
	
	void facebookReceivedUsername( string username )
	{
		Debug.Log( "Facebook logged in users name: " + username );
		UserName = username;
		PostScore();
	}
	
	void facebookUsernameRequestFailed( string error )
	{
		Debug.Log( "Facebook failed to receive username: " + error );
		// Falls back to the same placeholder so the post still goes ahead.
		UserName = "I";
		PostScore();
	}
	
	void facebookPost()
	{
		Debug.Log( "Successfully posted to Facebook" );
		SENDING = false;
		// Removes the share button after a successful post.
		if( Facebook_Button != null )
			Destroy( Facebook_Button );
	}
	
	void facebookPostFailed( string error )
	{
		Debug.Log( "Facebook post failed: " + error );
		SENDING = false;
		OpenPopup("Facebook Post Failed");
	}
	
	void facebookReceivedFriends( ArrayList result )
	{
		Debug.Log( "received total friends: " + result.Count );
	}
	
	void facebookFriendRequestFailed( string error )
	{
		Debug.Log( "facebookFriendRequestFailed: " + error );
	}
	
	void facebokDialogCompleted()
	{
		Debug.Log( "facebokDialogCompleted" );
	}
	
	void facebookDialogDidntComplete()
	{
		Debug.Log( "facebookDialogDidntComplete" );
	}
	
	void facebookDialogFailed( string error )
	{
		Debug.Log( "facebookDialogFailed: " + error );
	}
	
	void facebookReceivedCustomRequest( object obj )
	{
		Debug.Log( "facebookReceivedCustomRequest" );
		SENDING = false;
		if( Facebook_Button != null )
			Destroy( Facebook_Button );
	}
	
	void facebookCustomRequestFailed( string error )
	{
		Debug.Log( "facebookCustomRequestFailed failed: " + error );
		SENDING = false;
		OpenPopup("Facebook Post Failed");
	}
	
	public void Button_Pressed( string button_name )
	{
		switch( button_name )
		{
			// Only "ok" is handled, and it dismisses the popup.
			case "ok": ClosePopup(); break;
		
			default:
				Debug.LogWarning( "Unknown clickable " + button_name );
			break;
		}
	}
	
	//FACEBOOK DIALOG
	public void facebookDialogDidComplete(string empty)
	{
		// Both completion forms of the dialog count as a successful post.
		facebookPost();
	}
	
	public void facebookDialogDidCompleteWithUrl(string url)
	{
		facebookPost();
	}
	
	public void facebookDialogDidNotComplete(string empty)
	{
		// A dismissed or failed dialog goes through the post-failure path, which clears SENDING
		// and shows the popup.
		facebookPostFailed(empty);
	}
	
	public void facebookDialogDidFailWithError(string error)
	{
		facebookPostFailed(error);
	}
	
	public void facebookDidReceiveCustomRequest(string result)
	{
		// A custom request result is treated like a successful post.
		facebookReceivedCustomRequest(null);
	}
	
	public void facebookCustomRequestDidFail(string error)
	{
		facebookCustomRequestFailed(error);
	}
}
