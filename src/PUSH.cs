using System;
using System.Collections.Generic;
using UnityEngine;

public static class PUSH
{
	public static Dictionary<string, KeyValuePair<string, int>> SendBuffer;
	
	public static bool STARTED = false;
	public static DateTime ReferenceTime;
	public static int Last_Toy_Sent_Time = 0;
	
	public static string action = "Check it out!";

	public static void scheduleLocalNotification(string GUID, string text, int secondsFromNow)
	{
		if (!STARTED)
		{
			return;
		}
		
		if (string.IsNullOrEmpty(GUID))
		{
			return;
		}
#if UNITY_ANDROID || UNITY_IOS || UNITY_IPHONE
		try
		{
			if (SendBuffer.ContainsKey(GUID))
			{
				SendBuffer.Remove(GUID);
			}
			SendBuffer.Add
			(
				GUID,
				new KeyValuePair<string, int>
				(
					text,
					Get_Current_Time() + secondsFromNow
					)
				);

			DeviceScheduleNotification(secondsFromNow, text, action);
		}
		catch
		{
			Debug.Log ("FAILED to schedule a local notification");
		}
#endif
	}
	
	public static void unscheduleLocalNotification(string GUID)
	{
		if (!STARTED)
		{
			return;
		}
		
		if (string.IsNullOrEmpty(GUID))
		{
			return;
		}

		Debug.Log("---------------------CANCLED ONE "+GUID);

#if UNITY_ANDROID || UNITY_IOS || UNITY_IPHONE
		try
		{
			SendBuffer.Remove(GUID);
			
			REFRESH(false);
		}
		catch
		{
			Debug.Log("FAILED to unschedule a local notification");
		}
#endif
	}
	
	public static void CLEAR()
	{
		DeviceClearNotifications();

		SendBuffer = new Dictionary<string, KeyValuePair<string, int>>();
	}
	
	public static void REFRESH(bool isDroidRescheduleHack)
	{
		if (!STARTED)
		{
			return;
		}
		
		int currentTime = Get_Current_Time();

		DeviceClearNotifications();

		string newSendBuffer = string.Empty;
		int secondsFromNow = 0;
		
		Dictionary<string, KeyValuePair<string, int>> new_dictionary = new Dictionary<string, KeyValuePair<string, int>>();
		Dictionary<string, KeyValuePair<string, int>> too_long_dictionary = null;
		if (isDroidRescheduleHack)
		{
			too_long_dictionary = new Dictionary<string, KeyValuePair<string, int>>();
		}
		
		foreach (KeyValuePair<string, KeyValuePair<string, int>> pair in SendBuffer)
		{
			secondsFromNow = pair.Value.Value - currentTime;
			if (0 < pair.Value.Value && (0 < secondsFromNow))
			{
				if (null != too_long_dictionary && 30 < secondsFromNow)
				{
					too_long_dictionary.Add(pair.Key, pair.Value);
				}
				new_dictionary.Add(pair.Key, pair.Value);
				newSendBuffer += pair.Key + "," + pair.Value.Key + "," + pair.Value.Value.ToString() + ";";
			}
		}
		
		SendBuffer          = new_dictionary;
		if (null != too_long_dictionary)
		{
			SendBuffer = too_long_dictionary;
		}
		DeviceScheduleNotification(0, string.Empty, string.Empty);
		if (null != too_long_dictionary)
		{
			SendBuffer = new_dictionary;
		}

		PlayerPrefs.SetString("push_buffer", newSendBuffer);
	}
	
	public static int Get_Current_Time()
	{
		return (int)((DateTime.Now) - ReferenceTime).TotalSeconds;
	}

	public static void SetLastToySentTime()
	{
		Last_Toy_Sent_Time = Get_Current_Time();
		PlayerPrefs.SetInt("last_toy_sent_time", Last_Toy_Sent_Time);
	}
	
	public static void RUN()
	{
		ReferenceTime = DateTime.Parse("2011-01-01T00:00:00");

		unscheduleLocalNotification("missu");

		Last_Toy_Sent_Time = PlayerPrefs.GetInt("last_toy_sent_time", 0);

		DeviceClearNotifications();

		int currentTime = Get_Current_Time();
		string         sendBufferData = PlayerPrefs.GetString("push_buffer", string.Empty);

		SendBuffer = new Dictionary<string, KeyValuePair<string, int>>();

		string[] batch = sendBufferData.Split(';');
		foreach (string pair in batch)
		{
			if (string.IsNullOrEmpty(pair))
			{
				continue;
			}
			
			string[] data = pair.Split(',');
			int fireTime = 0;
			if (!int.TryParse(data[2], out fireTime))
			{
				continue;
			}
			if ((fireTime - currentTime) <= 0)
			{
				continue;
			}
			
			SendBuffer.Add
			(
				data[0],
				new KeyValuePair<string, int>(data[1], fireTime)
			);
		}

		DeviceScheduleNotification(0, string.Empty, string.Empty);
		
		STARTED = true;
	}
	
	public static void QUIT()
	{
		if (!STARTED)
		{
			return;
		}
		
		int currentTime = Get_Current_Time();

		DeviceClearNotifications();

		string         newSendBuffer = string.Empty;
		int secondsFromNow = 0;
		
		foreach (KeyValuePair<string, KeyValuePair<string, int>> pair in SendBuffer)
		{
			secondsFromNow = pair.Value.Value - currentTime;
			if (0 < secondsFromNow)
			{
				newSendBuffer += pair.Key + "," + pair.Value.Key + "," + pair.Value.Value.ToString() + ";";
			}
		}
		
		PlayerPrefs.SetString("push_buffer",       newSendBuffer);

		STARTED = false;
	}

	internal static void DeviceScheduleNotification(int secondsFromNow, string text, string action)
	{
		List<KeyValuePair<string,int>> all_pushes       = new List<KeyValuePair<string,int>>();
		int currentTime = Get_Current_Time();

		foreach (KeyValuePair<string,KeyValuePair<string,int>> pair in SendBuffer)
		{
			int validPushFromNow = pair.Value.Value - currentTime;	
			if (0 < pair.Value.Value && (0 < validPushFromNow))
			{
				all_pushes.Add(pair.Value);
			}
		}
		
		all_pushes.Sort((a, b) => (a.Value == b.Value ? 0 : (a.Value < b.Value ? -1 : 1)));
		
		string notification_string  = string.Empty;
		for (int i = 0; i < all_pushes.Count; i++)
		{
			KeyValuePair<string,int> kv = all_pushes[i];
			notification_string += kv.Key + ";" + (kv.Value-Get_Current_Time());
			
			if (i+1 < all_pushes.Count)
			{
				notification_string += "|";
			}
		}		

#if UNITY_ANDROID && !UNITY_EDITOR

		ANDROID_NOTIFICATION_MANAGER.Schedule_Pushes(notification_string);
#endif
	}
	
	internal static void DeviceClearNotifications()
	{
#if UNITY_ANDROID && !UNITY_EDITOR

		ANDROID_NOTIFICATION_MANAGER.Cancel_All();
#endif
	}
}
