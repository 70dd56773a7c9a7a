using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class AnalyticsTests : StartScenes, IDisposable
{
	readonly AnalyticsServer service = new AnalyticsServer();

	// A launch whose Metrics posts to the analytics replacement; the first frame starts Metrics (and PUSH).
	void Launch() { MetricsUrl = service.Url; BootObjects(); Host.Frame(); }
	static void FramesUntil(Func<bool> done) { for (int i = 0; i < 1000 && !done(); i++) { Host.Frame(); Thread.Sleep(10); } Assert.True(done()); }
	bool Arrived(string value) { return service.Received.Any(j => j.Contains("\"value\":\"" + value + "\"")); }

	[Fact]
	public void EventsArriveAtTheAnalyticsServiceWithThoseHeldBeforeMetricsStarted()
	{
		Launch();
		Assert.Empty(service.Received);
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
		if (refused) service.Stop(); else service.Reply = "failure";
		KONTAGENT.Premium_Tap("3");
		FramesUntil(() => PlayerPrefs.GetString("unsent_out").Contains("Premium_Tap,3|") && PlayerPrefs.GetString("unsent_out").Contains("Tutorial_Begins|"));
		string sendtime = PlayerPrefs.GetString("unsent_out").Split('/').First(m => m.StartsWith("Premium_Tap")).Split('|')[1];

		if (refused) service.Start(); else service.Reply = "success";
		while (service.Received.TryDequeue(out _)) { }
		Host.Run(300, 1);
		FramesUntil(() => Arrived("Premium_Tap,3") && Arrived("Tutorial_Begins"));
		Assert.Contains(service.Received, j => j.Contains("Premium_Tap,3\",\"sendtime\":\"" + sendtime + "\""));
		FramesUntil(() => PlayerPrefs.GetString("unsent_out") == "");
	}

	[Fact]
	public void ANotificationIsKeptAcrossLaunchesAndDroppedWhenDue()
	{
		Launch();
		PUSH.scheduleLocalNotification("soon", "Your trap is full!", 2);
		PUSH.scheduleLocalNotification("later", "Bait is cheap today", 600);
		PUSH.unscheduleLocalNotification("later");
		Host.ApplicationPause(true);
		Assert.Equal(new[] { "Your trap is full!" }, ANDROID_NOTIFICATION_MANAGER.Scheduled.Select(p => p.Key));
		Application.Quit();
		Thread.Sleep(2100);

		Relaunch();
		Launch();
		var kept = ANDROID_NOTIFICATION_MANAGER.Scheduled.Single();
		Assert.Equal("Hey come back to the swamp!", kept.Key);
		Assert.InRange(kept.Value, 259190, 259200);
	}

	void IDisposable.Dispose() { service.Stop(); Dispose(); }
}
