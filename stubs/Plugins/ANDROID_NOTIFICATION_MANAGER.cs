// Stand-in for the device bridge that schedules Android local notifications: it keeps what is scheduled (text, seconds from then).
using System.Collections.Generic;

public static class ANDROID_NOTIFICATION_MANAGER
{
	public static List<KeyValuePair<string, int>> Scheduled = new List<KeyValuePair<string, int>>();
	public static void Schedule_Pushes(string pushes)
	{
		Scheduled.Clear();
		foreach (string p in pushes.Split('|'))
		{
			int i = p.LastIndexOf(';');
			if (i >= 0) Scheduled.Add(new KeyValuePair<string, int>(p.Substring(0, i), int.Parse(p.Substring(i + 1))));
		}
	}
	public static void Cancel_All() { Scheduled.Clear(); }
}
