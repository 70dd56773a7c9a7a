/*
 * Tests Metrics against a local AnalyticsServer. Each test boots the game with Metrics posting to
 * the server's URL, raises events through KONTAGENT, and polls frames until the server's received
 * posts or the PlayerPrefs value unsent_out show the expected outcome. Sends are made to fail by
 * stopping the server or by setting its reply to "failure". Kept events sit in unsent_out as
 * value|sendtime entries joined by '/'. The tests then restart the server or relaunch the game to
 * check that each kept event goes out exactly once. The last test checks which notifications PUSH
 * hands to ANDROID_NOTIFICATION_MANAGER on pause and on the next launch.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class AnalyticsTests : StartScenes, IDisposable
{
	/// <summary>
	/// Each test instance gets its own server on a free port; Dispose stops it.
	/// </summary>
	readonly AnalyticsServer service = new AnalyticsServer();

	// A launch whose Metrics posts to the analytics replacement; the first frame starts Metrics (and PUSH).
	void Launch() { MetricsUrl = service.Url; BootObjects(); Host.Frame(); }
	/// <summary>
	/// Runs at most 1000 frames, sleeping 10 ms after each so the server's background task has time
	/// to answer, and stops as soon as done holds; the assert fails the test if done still does not
	/// hold after the last try.
	/// </summary>
	static void FramesUntil(Func<bool> done) { for (int i = 0; i < 1000 && !done(); i++) { Host.Frame(); Thread.Sleep(10); } Assert.True(done()); }
	/// <summary>
	/// The closing quote in the pattern makes this an exact match of the whole value field, so
	/// "RMT,299" will not match a longer value that starts with it.
	/// </summary>
	bool Arrived(string value) { return service.Received.Any(j => j.Contains("\"value\":\"" + value + "\"")); }
	/// <summary>
	/// Counts the kept events as the non-empty '/'-separated entries of unsent_out; an empty value
	/// gives 0.
	/// </summary>
	static int Kept() { return PlayerPrefs.GetString("unsent_out").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Length; }
	// Each event the service received arrived once; returns how many.
	int ArrivedOnce() { var values = service.Received.Select(j => j.Substring(j.IndexOf("\"value\""))).ToList(); Assert.Equal(values.Count, values.Distinct().Count()); return values.Count; }

	[Fact]
	public void EventsArriveAtTheAnalyticsServiceWithThoseHeldBeforeMetricsStarted()
	{
		Launch();
		Assert.Empty(service.Received);
		// Nothing arrived at launch, so the two posts awaited are the Tutorial_Begins event that
		// was held and this RMT event.
		KONTAGENT.RMT(299);
		FramesUntil(() => service.Received.Count == 2);
		Assert.True(Arrived("Tutorial_Begins") && Arrived("RMT,299"));
		Assert.All(service.Received, j => Assert.Contains("\"uuid\":\"stand-in-device-0001\"", j));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void AFailedEventIsKeptAndGoesOutWithTheNextSend(bool refused)
	{
		Launch();
		// There are two ways for a send to fail: the port refuses connections, or the server
		// answers failure.
		if (refused) service.Stop(); else service.Reply = "failure";
		KONTAGENT.Premium_Tap("3");
		// Waits until both the tapped event and the earlier Tutorial_Begins are kept, each stored
		// as a value|sendtime entry.
		FramesUntil(() => PlayerPrefs.GetString("unsent_out").Contains("Premium_Tap,3|") && PlayerPrefs.GetString("unsent_out").Contains("Tutorial_Begins|"));
		// This is the send time recorded when the event was first kept; the check below requires
		// the resend to carry this same value.
		string sendtime = PlayerPrefs.GetString("unsent_out").Split('/').First(m => m.StartsWith("Premium_Tap")).Split('|')[1];

		if (refused) service.Start(); else service.Reply = "success";
		// Empties what arrived before, so the checks below see only resends.
		while (service.Received.TryDequeue(out _)) { }
		Host.Run(300, 1);
		FramesUntil(() => Arrived("Premium_Tap,3") && Arrived("Tutorial_Begins"));
		Assert.Contains(service.Received, j => j.Contains("Premium_Tap,3\",\"sendtime\":\"" + sendtime + "\""));
		// Once everything has gone out, the kept list is empty.
		FramesUntil(() => PlayerPrefs.GetString("unsent_out") == "");
	}

	[Fact]
	public void ManyEventsKeptWhileTheServiceIsDownAllGoOutOnceWhenItIsBack()
	{
		Launch();
		service.Stop();
		for (int i = 1; i <= 101; i++) KONTAGENT.Premium_Tap(i.ToString());
		// Because nothing arrived before the server stopped, 101 taps plus the held
		// Tutorial_Begins make 102 kept entries.
		FramesUntil(() => Kept() == 102);
		service.Start();
		Host.Run(300, 1);
		FramesUntil(() => PlayerPrefs.GetString("unsent_out") == "");
		// ArrivedOnce fails on any repeated value, so this shows that all 102 went out and none
		// went out twice.
		Assert.Equal(102, ArrivedOnce());
	}

	[Fact]
	public void KeptEventsGoOutOnceEachAcrossAFailedSendAndARelaunch()
	{
		Launch();
		service.Reply = "failure";
		KONTAGENT.Premium_Tap("1"); KONTAGENT.Premium_Tap("2");
		// There are three kept events: the two taps and Tutorial_Begins.
		FramesUntil(() => Kept() == 3);
		string kept = PlayerPrefs.GetString("unsent_out");
		while (service.Received.TryDequeue(out _)) { }
		Host.Run(300, 1); // the service fails the kept ones again: they stay kept
		// Three posts reach the failing server, yet unsent_out ends exactly as it was.
		FramesUntil(() => service.Received.Count == 3 && PlayerPrefs.GetString("unsent_out") == kept);

		service.Reply = "success";
		while (service.Received.TryDequeue(out _)) { }
		Host.Run(300, 1);
		// Waits until sent_messages_count reads 1, that is, until the first kept event has been
		// reported sent, before the relaunch.
		FramesUntil(() => PlayerPrefs.GetInt("sent_messages_count", 0) == 1);
		Relaunch(); // the game closes after the first went out (the second may be on its way)
		Launch();
		FramesUntil(() => PlayerPrefs.GetString("unsent_out") == "");
		var values = kept.Split('/').Select(m => m.Split('|')[0]).ToList();
		Assert.All(values, v => Assert.True(Arrived(v)));
		Assert.Single(service.Received, j => j.Contains("\"value\":\"" + values[0] + "\""));
	}

	[Fact]
	public void EventsKeptOverDaysOfflineGoOutOnceEachWhenTheServiceIsBack()
	{
		Launch();
		service.Stop();
		// Each pass keeps twelve events while offline and relaunches with last_run_date set to
		// that day. The new launch adds that day to the end of dates and sets last_run_date to
		// today, written as day, month and year digits.
		foreach (string day in new[] { "112000", "212000" })
		{
			for (int i = 1; i <= 12; i++) KONTAGENT.Premium_Tap(day + "-" + i);
			FramesUntil(() => Kept() >= 12);
			Relaunch();
			PlayerPrefs.SetString("last_run_date", day); // the player last played on that day
			Launch();
			FramesUntil(() => PlayerPrefs.GetString("dates").EndsWith(day));
			Assert.Equal(DateTime.Now.Day + "" + DateTime.Now.Month + DateTime.Now.Year, PlayerPrefs.GetString("last_run_date"));
		}
		Thread.Sleep(200); Host.Frame(); // the try at the oldest day's events fails

		// This is the first kept event of the later day, read from that day's own unsent_ key; at
		// the end it must have arrived exactly once.
		string first = PlayerPrefs.GetString("unsent_212000").Split('|')[0];
		service.Start();
		Relaunch();
		Launch();
		// Waits until the older day is gone from dates, leaving only the later day, and
		// dates_count reads 1.
		FramesUntil(() => PlayerPrefs.GetString("dates") == "212000" && PlayerPrefs.GetString("dates_count") == "1");
		Relaunch(); // the game closes after the later day's first event went out (the next may be on its way)
		Launch();
		FramesUntil(() => PlayerPrefs.GetString("dates") == "" && !PlayerPrefs.HasKey("unsent_212000"));
		// 24 taps and one further event make 25 distinct posts. One repeat is allowed for the
		// event that was in flight at the relaunch, but the later day's first event must arrive
		// only once.
		Assert.Equal(25, service.Received.Distinct().Count());
		Assert.InRange(service.Received.Count, 25, 26);
		Assert.Single(service.Received, j => j.Contains("\"value\":\"" + first + "\""));
	}

	[Fact]
	public void ANotificationIsKeptAcrossLaunchesAndDroppedWhenDue()
	{
		Launch();
		PUSH.scheduleLocalNotification("soon", "Your trap is full!", 2);
		PUSH.scheduleLocalNotification("later", "Bait is cheap today", 600);
		PUSH.unscheduleLocalNotification("later");
		Host.ApplicationPause(true);
		// Because "later" was unscheduled before the pause, only the text due in 2 seconds reaches
		// the device manager.
		Assert.Equal(new[] { "Your trap is full!" }, ANDROID_NOTIFICATION_MANAGER.Scheduled.Select(p => p.Key));
		Application.Quit();
		// Sleeps past those 2 seconds so "soon" is already due when the game next launches.
		Thread.Sleep(2100);

		Relaunch();
		Launch();
		var kept = ANDROID_NOTIFICATION_MANAGER.Scheduled.Single();
		Assert.Equal("Hey come back to the swamp!", kept.Key);
		// 259200 seconds is three days; the lower bound allows up to ten seconds to pass between
		// scheduling and reading.
		Assert.InRange(kept.Value, 259190, 259200);
	}

	/// <summary>
	/// Stops this test's server first, then runs the inherited Dispose.
	/// </summary>
	void IDisposable.Dispose() { service.Stop(); Dispose(); }
}
