/*
 * Tests for posting results to Facebook and Twitter, and for Game Center boards and scores.
 * ResultsScene builds only the social parts of the results scene, after setting the level and
 * place the post is worded from. TapFacebook then sends the cursor messages INPUT would and runs a
 * frame. Test hooks on FacebookAndroid, TwitterBinding and GameCenterManager set whether sign-in
 * or posting works. The tests then read what was posted, shown or reported.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SocialTests : Fresh
{
	SocialNetworkListener listener;
	GameObject results;

	// The results scene's social parts: the listener with its popup, and the results screen (its Start left out,
	// only its buttons used) holding the facebook button (a Report_Button with FacebookButton).
	void ResultsScene(string level, int place)
	{
		Boot();
		PlayerInfo.CurrentPlayLevel = level; PlayerInfo.MyPlace = place;
		// Inactive while its popup fields are set, so it starts with them in place.
		var go = new GameObject("SocialNetworkListener"); go.active = false;
		listener = go.AddComponent<SocialNetworkListener>();
		listener.Popup_Background = new GameObject("Popup_Background");
		listener.Popup_Text = new GameObject("Popup_Text").AddComponent<tk2dTextMesh>();
		go.active = true;
		results = new GameObject("Results"); results.active = false;
		results.AddComponent<ConfigureCharacter_Results>().enabled = false;
		var fb = new GameObject("facebook");
		fb.AddComponent<Report_Button>(); fb.AddComponent<FacebookButton>();
		fb.transform.parent = results.transform;
		results.active = true;
	}

	// The player taps the facebook button (the cursor messages INPUT sends).
	void TapFacebook()
	{
		var fb = GameObject.Find("facebook");
		// A down followed by an up on the same button counts as a tap.
		fb.SendMessage("OnCursorDown", 0); fb.SendMessage("OnCursorUp", 0);
		Host.Frame();
	}

	[Fact]
	public void PostingTheScoreSignsInPostsTheMessageAndRemovesTheButton()
	{
		ResultsScene("Hunt_Bayou", 0);
		PlayerInfo.GatorProfits = 200;
		FacebookAndroid.TestSignsIn = true;
		TapFacebook();
		// Place 0 reads as "1st", and the level name Hunt_Bayou becomes "Bayou Hunt".
		Assert.Equal("I just got 1st place and earned 200 Swamp Bucks in Bayou Hunt. ", FacebookAndroid.TestPostedMessage);
		Assert.Contains("Swamp People on iOS and Android", FacebookAndroid.TestPostedCaption);
		Assert.Null(GameObject.Find("facebook"));
		Assert.False(listener.POPUP_OPEN);
	}

	[Theory]
	[InlineData(false, "FACEBOOK LOGIN FAILED")]
	[InlineData(true, "FACEBOOK POST FAILED")]
	public void AFailedSignInOrPostShowsTheFailurePopupAndKeepsTheButton(bool signsIn, string shown)
	{
		ResultsScene("Hunt_Bayou", 0);
		FacebookAndroid.TestSignsIn = signsIn; FacebookAndroid.TestPostFails = true;
		TapFacebook();
		Assert.Equal(shown, listener.Popup_Text.text);
		// On failure the popup comes to the origin. Ok sends it back to x 500.
		Assert.Equal(Vector3.zero, listener.Popup_Background.transform.position);
		Assert.NotNull(GameObject.Find("facebook"));
		listener.Button_Pressed("ok");
		Assert.Equal(new Vector3(500, 0, 0), listener.Popup_Background.transform.position);
	}

	[Fact]
	public void TwitterPostsTheMessageOnceSignedIn()
	{
		ResultsScene("Hunt_Bayou", 0);
		listener.LoginTwitter("Caught a giant gator");
		// Nothing is posted while the sign-in is still pending.
		Assert.Null(TwitterBinding.TestPosted);
		listener.gameObject.SendMessage("twitterLogin"); // the plugin's sign-in answer
		Assert.True(listener.TWITTER);
		Assert.Equal("Caught a giant gator", TwitterBinding.TestPosted);
		Assert.Contains(Host.LogLines, l => l.EndsWith("Successfully posted to Twitter"));
	}

	[Theory]
	[InlineData(true, "Race_Bayou", "Race_Bayou")]
	[InlineData(true, "", "")]
	[InlineData(false, "Race_Bayou", null)]
	public void LeaderboardsShowsTheGameCenterBoardOnlyForASignedInPlayer(bool signedIn, string level, string board)
	{
		Boot();
		GameCenterManager.TestSignIn(signedIn);
		// An empty level string still opens a board with an empty name, as long as the player is
		// signed in.
		PlayerInfo.selected_level_string = level;
		new GameObject("Leaderboards").AddComponent<Leaderboards>();
		Host.Frame();
		Assert.Equal(board, GameCenterBinding.TestShownBoard);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void AFinishedRaceReportsItsTimeForASignedInPlayer(bool signedIn)
	{
		Boot();
		GameCenterManager.TestSignIn(signedIn);
		GatorHunting_Controller race = null;
		Host.Scene("Race_Bayou", () =>
		{
			new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
			new GameObject("GUI Camera").AddComponent<Camera>();
			var go = new GameObject("GatorHunting_Controller"); go.active = false;
			race = go.AddComponent<GatorHunting_Controller>();
			// Set while the object is inactive, so the controller starts as a race with its
			// characters counted as loaded.
			race.RACING = true; race.LOADEDCHARACTERS = 8;
			go.active = true;
		});
		Application.LoadLevel("Race_Bayou");
		Host.Frame();
		// Never activated; only its fields are read when the finish line is crossed.
		var b = new GameObject("PlayerBoat"); b.active = false;
		var boat = b.AddComponent<Boat_Controller>();
		boat.player = true; boat.race_finished = true; boat.finishTime = 75.5f;
		race.boats.Add(boat);
		race.OnCheckPoint(boat); // the finish line, as the checkpoint calls it
		Host.Frame();
		// Worked numbers: 75.5 s is written as 01:15:50 (minutes, seconds, hundredths) and
		// reported as 7550 hundredths.
		Assert.Equal("01:15:50", PlayerInfo.BestTime);
		var expected = signedIn ? new[] { new KeyValuePair<string, long>("Race_Bayou", 7550) } : new KeyValuePair<string, long>[0];
		Assert.Equal(expected, GameCenterBinding.TestScores);
	}

	[Theory]
	[InlineData("Hunt_Cypress", 2, 35, "", "I just got 3rd place and earned 35 Swamp Bucks in Cypress Hunt. ")]
	[InlineData("Hunt_Atchafalaya", 4, 10, "", "I just got 5 place and earned 10 Swamp Bucks in Atchafalaya Hunt. ")]
	[InlineData("Race_Bayou", 1, 0, "01:15:50", "I just got 2nd place in 1 minutes and 15 seconds in Bayou Race. ")]
	[InlineData("Race_Cypress", 3, 0, "0:42", "I just got 4th place in 0 minutes and 42 seconds in Cypress Race. ")]
	[InlineData("Race_Cypress", 0, 0, "42", "I just got 1st place in 42 seconds in Cypress Race. ")]
	[InlineData("Hunt_Nowhere", 0, 5, "", "I just got 1st place and earned 5 Swamp Bucks. ")]
	public void ThePostTellsPlaceProfitsOrTimeAndTheLevelName(string level, int place, int profits, string time, string text)
	{
		ResultsScene(level, place);
		PlayerInfo.GatorProfits = profits; PlayerInfo.BestTime = time;
		FacebookAndroid.TestSignsIn = true;
		TapFacebook();
		Assert.Equal(text, FacebookAndroid.TestPostedMessage);
	}

	[Fact]
	public void NothingIsPostedAfterALevelWhoseNameIsNotKindAndPlace()
	{
		ResultsScene("GatorHunting", 0); // the practice hunt
		FacebookAndroid.TestSignsIn = true;
		TapFacebook();
		Assert.Null(FacebookAndroid.TestPostedMessage);
		Assert.NotNull(GameObject.Find("facebook"));
	}

	[Fact]
	public void TheFacebookButtonIsRemovedInTutorialLevels()
	{
		ResultsScene("Tutorial_Hunt", 0);
		// One frame is enough for the button to be removed and the listener's reference to it
		// cleared.
		Host.Frame();
		Assert.Null(GameObject.Find("facebook"));
		Assert.Null(listener.Facebook_Button);
	}
}
