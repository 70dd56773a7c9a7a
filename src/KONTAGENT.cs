/*
 * Queues analytics events as comma-joined strings, e.g. Complete_Level("w", "l", 5, 2, 1) gives
 * "Complete_Level,w,l,5,2,1". Events wait while METRIC.m is null; the first event after it is set
 * sends the whole queue, oldest first, then clears it.
 */
using System.Collections.Generic;

public static class KONTAGENT {
	static List<string> waiting = new List<string>();

	public static void Tutorial_Begins(){ Send("Tutorial_Begins"); }
	public static void Tutorial_Finished(){ Send("Tutorial_Finished"); }
	public static void Premium_Tap(string tab){ Send("Premium_Tap", tab); }
	public static void RMT(int cents){ Send("RMT", cents); }
	public static void Ingame_Purchase(int tab, string name, int bucks, int coins){ Send("Ingame_Purchase", tab, name, bucks, coins); }
	public static void Complete_Level(string world, string level, int profits, int gators, int place){ Send("Complete_Level", world, level, profits, gators, place); }

	static void Send(params object[] data){
		waiting.Add(string.Join(",", data));
		if(METRIC.m == null) return;
		foreach(string value in waiting) METRIC.m.SendData(value);
		waiting.Clear();
	}
}
