/*
 * Sends game event values to a server as JSON form posts, and keeps any message that fails in
 * PlayerPrefs so it can be sent again later. Failed messages are stored as "value|timestamp"
 * records joined by '/'. They go under "unsent_in" until the first merge and under "unsent_out"
 * after it. Clear_Buffers merges the two and resends them, and it saves its progress after each
 * send so a flush that stops early picks up where it left off. When a new day starts while the
 * server cannot be reached, the pending text is moved to a per-day key; "dates" and "dates_count"
 * list those days and record how far each has been replayed, and Clear_Old_Buffers replays them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Metrics : MonoBehaviour {
	/// <summary>
	/// Once a store count goes over this limit, Store_Unsent_Message drops the stored text before
	/// the first '/' before appending. With the default of 100, the 102nd record stored under a key
	/// is the first to trim.
	/// </summary>
	public int Max_Messages_Stored = 100;
	/// <summary>
	/// Converted to seconds for the repeat interval, so 5 gives 300; zero or less turns the repeat
	/// off.
	/// </summary>
	public int Minutes_Between_Clear_Buffer = 5;
	public int Maximum_Dates_To_Buffer = 3;
	/// <summary>
	/// Failed posts raise Connection_Attempts up to this value, and the next failure sets
	/// UNABLE_TO_CONNECT. With 10, errors one to ten are only counted and the eleventh sets the
	/// flag.
	/// </summary>
	public int Connection_Attempts_Before_Fail = 10;
	public bool SEND_MESSAGES_ON_LEVEL_LOAD;

	public string Debugstring = string.Empty;
	public string URL = "http://api.game.example:8080/santaapi/api/json/v2";

	/// <summary>
	/// Ends both replay loops early; only Clear_Buffers clears it.
	/// </summary>
	private bool UNABLE_TO_CONNECT = false;
	/// <summary>
	/// Chooses which key new failures go to; it is only ever set to true.
	/// </summary>
	private bool FINISHED_WITH_BUFFER = false;

	private int Unsent_In_Count = 0;
	private int Unsent_Out_Count = 0;
	private int Connection_Attempts = 0;

	private IEnumerator Start () {
		DontDestroyOnLoad(gameObject);
		METRIC.m = this;
		PUSH.RUN();
		// Waits for the first flush to finish, so the date check below sees whether it reached the
		// server.
		yield return Clear_Buffers();

		string last_run_date = Retrieve_Local_Data("last_run_date", string.Empty);
		System.DateTime time_now = System.DateTime.Now;
		// Day, month and year are joined without separators; the result is only compared with the
		// stored value and used as a key suffix.
		string current_run_time = time_now.Day.ToString() + time_now.Month.ToString() + time_now.Year.ToString();

		// Archives only when the day has changed and the flush just failed; otherwise today's
		// buffers are left as they are.
		if (current_run_time != last_run_date && UNABLE_TO_CONNECT)
		{
			string unsent_messages = Merge_Buffers();

			Store_Local_Data("unsent_" + last_run_date, unsent_messages);
			// Cleared after the copy so the archived messages are not also sent from unsent_out.
			Store_Local_Data("unsent_out", string.Empty);

			string dates_to_buffer = Retrieve_Local_Data("dates", string.Empty);
			if (dates_to_buffer != string.Empty)
			{
				dates_to_buffer += "/";
			}
			dates_to_buffer += last_run_date;
			Store_Local_Data("dates", dates_to_buffer);

			string dates_to_buffer_count = Retrieve_Local_Data("dates_count", string.Empty);
			if (dates_to_buffer_count != string.Empty)
			{
				dates_to_buffer_count += "/";
			}
			// Each archived day gets a matching count entry at the same position, and "0" means
			// none of its messages have been sent yet.
			dates_to_buffer_count += "0";
			Store_Local_Data("dates_count", dates_to_buffer_count);
		}
		Store_Local_Data("last_run_date", current_run_time);

		StartCoroutine( Clear_Old_Buffers() );

		if (0 < Minutes_Between_Clear_Buffer)
		{
			float seconds_between_clear_buffer = 60 * Minutes_Between_Clear_Buffer;
			InvokeRepeating("Clear_Buffers", seconds_between_clear_buffer, seconds_between_clear_buffer);
		}

		yield break;
	}

	private IEnumerator Clear_Old_Buffers()
	{
		// The two lists are read by the same index. An empty "dates" value splits into one empty
		// entry.
		string[] dates_to_buffer = Retrieve_Local_Data("dates", string.Empty).Split('/');
		string[] dates_to_buffer_count = Retrieve_Local_Data("dates_count", string.Empty).Split('/');
		for (int l = 0; l < dates_to_buffer.Length; l++ )
		{
			string unsent_messages = Retrieve_Local_Data("unsent_" + dates_to_buffer[l], string.Empty);
			if (unsent_messages != string.Empty)
			{
				int sent_messages_count = 0;
				if ( !int.TryParse(dates_to_buffer_count[l], out sent_messages_count) )
				{
					sent_messages_count = 0;
				}

				// Skips the messages a run that stopped early already sent.
				int skip_messages = sent_messages_count;
				sent_messages_count = 0;

				foreach (string unsent_message in unsent_messages.Split('/'))
				{
					if (sent_messages_count < skip_messages)
					{
						sent_messages_count++;
					}
					else
					{
						yield return sendFromBuffer(unsent_message);

						if (UNABLE_TO_CONNECT)
						{
							// Stops with "dates" and "dates_count" still holding this day's
							// progress, so the next run resumes at the same message.
							yield break;
						}

						sent_messages_count++;

						dates_to_buffer_count[l] = sent_messages_count.ToString();
						// Writes only the counts from this day onward, because earlier days were
						// already removed from storage.
						Store_Local_Data("dates_count", string.Join("/", dates_to_buffer_count, l, dates_to_buffer_count.Length - l));
					}
				}
			}

			// Keeps only the entries after index l. For example, with three days and l = 0,
			// entries 1 and 2 remain.
			string[] temp_dates_to_buffer_count = new string[dates_to_buffer_count.Length - 1 - l];
			for (int i = 0; i < dates_to_buffer_count.Length - 1 - l; i++)
			{
				temp_dates_to_buffer_count[i] = dates_to_buffer_count[i + 1 + l];
			}
			Store_Local_Data("dates_count", string.Join("/", temp_dates_to_buffer_count));

			string[] temp_dates_to_buffer = new string[dates_to_buffer.Length - 1 - l];
			for (int i = 0; i < dates_to_buffer.Length - 1 - l; i++)
			{
				temp_dates_to_buffer[i] = dates_to_buffer[i + 1 + l];
			}
			Store_Local_Data("dates", string.Join("/", temp_dates_to_buffer));

			// The day's messages are done, so its key is deleted.
			Deallocate_Local_Data("unsent_" + dates_to_buffer[l]);
		}

		yield break;
	}

	private string Merge_Buffers()
	{
		string messages_in = Retrieve_Local_Data("unsent_in", string.Empty);
		Store_Local_Data("unsent_in", string.Empty);

		string messages_out = Retrieve_Local_Data("unsent_out", string.Empty);
		// Set before combining, so any failure recorded from here on is appended to unsent_out.
		FINISHED_WITH_BUFFER = true;

		int messages_in_to_remove = Max_Messages_Stored - Unsent_In_Count;
		int index_of_message_start = 0;
		for (int count = Unsent_In_Count - messages_in_to_remove; 0 < count; count--)
		{
			index_of_message_start = messages_out.IndexOf('/', index_of_message_start);
		}
		messages_out = messages_out.Substring(index_of_message_start);

		// A '/' is added only when both parts have text, so the joined string never starts or ends
		// with a separator.
		if (messages_in != string.Empty && messages_out != string.Empty)
		{
			messages_in += "/";
		}

		messages_in += messages_out;

		Store_Local_Data("unsent_out", messages_in);

		return messages_in;
	}

	private IEnumerator Clear_Buffers()
	{
		// Each flush starts with a full set of retries.
		Connection_Attempts = 0;
		UNABLE_TO_CONNECT = false;
		string unsent_messages = Merge_Buffers();

		// Saved after every success so an interrupted flush does not resend the same messages.
		int sent_messages_count = Retrieve_Local_Data("sent_messages_count", 0);
		int skip_messages = sent_messages_count;
		sent_messages_count = 0;

		foreach (string unsent_message in unsent_messages.Split('/'))
		{
			if (sent_messages_count < skip_messages)
			{
				sent_messages_count++;
			}
			else
			{
				yield return sendFromBuffer(unsent_message);

				if (UNABLE_TO_CONNECT)
				{
					break;
				}

				sent_messages_count++;
				Store_Local_Data("sent_messages_count", sent_messages_count);
			}
		}

		// Cuts the sent records off the front of unsent_out, keeping anything appended during the
		// flush. For example, "a|1/b|2/c|3" with 2 sent removes "a|1/b|2" (7 characters), and
		// trimming the leading '/' leaves "c|3".
		string sent_messages = string.Join("/", unsent_messages.Split('/'), 0, sent_messages_count);
		sent_messages_count = 0;
		Store_Local_Data("sent_messages_count", sent_messages_count);
		Store_Local_Data("unsent_out", Retrieve_Local_Data("unsent_out", string.Empty).Substring(sent_messages.Length).TrimStart('/'));

		FINISHED_WITH_BUFFER = true;

		yield break;
	}

	public void SendData(string value)
	{
		// The timestamp is whole seconds since PUSH's reference time.
		string timestamp = PUSH.Get_Current_Time().ToString();
		StartCoroutine( send(value, timestamp, false) );
	}

	public IEnumerator sendFromBuffer(string data)
	{
		string[] send_data = data.Split('|');
		// A record with no '|' is dropped without being sent, and the caller counts it as sent.
		if (send_data.Length < 2) yield break;
		string value = send_data[0];
		string timestamp = send_data[1];
		yield return send(value, timestamp, true);
	}

	public IEnumerator send(string value, string timestamp, bool buffered)
	{
		string jsonString = (
				"{\"_t\":\"mfmessage\"," +
				"\"header\":{\"_t\":\"mfheader\"}," +
				"\"body\":{" +
				"\"_t\":\"postEvent\"," +
				"\"event\":{" +
				"\"uuid\":\"" + SystemInfo.deviceUniqueIdentifier.ToString() + "\"," +
				"\"value\":\"" + value + "\"," +
				"\"sendtime\":\"" + timestamp + "\"" +
				"}" +
				"}" +
				"}"
			);

		WWWForm form = new WWWForm();
		form.AddField("json", jsonString);

		WWW www = new WWW(URL, form);
		yield return www;

		if (null != www.error)
		{
			if (Connection_Attempts < Connection_Attempts_Before_Fail)
			{
				Connection_Attempts++;
			}
			else
			{
				UNABLE_TO_CONNECT = true;
			}

			// A live send is always stored. A buffered one is stored again only until the
			// connection counts as failed, because it is still in its buffer.
			if (!buffered || !UNABLE_TO_CONNECT)
			{
				Store_Unsent_Message(value + "|" + timestamp);
			}
		}
		else
		{
			// A reply of "failure" also keeps the message, but it does not count toward the
			// connection limit.
			if (www.text == "failure")
			{
				Store_Unsent_Message(value + "|" + timestamp);
			}
		}

		yield break;
	}

	private void Store_Unsent_Message(string unsent_message)
	{
		string messages = string.Empty;
		if (FINISHED_WITH_BUFFER)
		{
			if (Unsent_Out_Count > Max_Messages_Stored)
			{
				if (Unsent_In_Count > Max_Messages_Stored)
				{
					messages = Retrieve_Local_Data("unsent_out", string.Empty);
					messages = messages.Substring(messages.IndexOf('/'));
				}
				else
				{
					messages = Retrieve_Local_Data("unsent_out", string.Empty);
				}
			}
			else
			{
				messages = Retrieve_Local_Data("unsent_out", string.Empty);
			}

			// These counts are kept only in memory and start at 0 on every run.
			Unsent_Out_Count++;
		}
		else
		{
			if (Unsent_In_Count > Max_Messages_Stored)
			{
				messages = Retrieve_Local_Data("unsent_in", string.Empty);
				messages = messages.Substring(messages.IndexOf('/'));
			}
			else
			{
				messages = Retrieve_Local_Data("unsent_in", string.Empty);
			}

			Unsent_In_Count++;
		}

		if (messages != string.Empty)
		{
			messages += "/";
		}
		messages += unsent_message;

		if (FINISHED_WITH_BUFFER)
		{
			Store_Local_Data("unsent_out", messages);
		}
		else
		{
			Store_Local_Data("unsent_in", messages);
		}
	}

	private IEnumerator OnLevelWasLoaded(int level)
	{
		if (SEND_MESSAGES_ON_LEVEL_LOAD)
		{
			// Flushes again only when a flush has already finished before; replaying archived days
			// starts either way.
			if (FINISHED_WITH_BUFFER)
			{
				yield return Clear_Buffers();
			}
			StartCoroutine( Clear_Old_Buffers() );
		}
		yield break;
	}

	private void Store_Local_Data(string name, int value)
	{
		PlayerPrefs.SetInt(name, value);
	}

	private void Store_Local_Data(string name, string value)
	{
		PlayerPrefs.SetString(name, value);
	}

	private int Retrieve_Local_Data(string name, int value)
	{
		return PlayerPrefs.GetInt(name, value);
	}

	private string Retrieve_Local_Data(string name, string value)
	{
		return PlayerPrefs.GetString(name, value);
	}
	
	private void Deallocate_Local_Data(string name)
	{
		PlayerPrefs.DeleteKey(name);
	}

	private void OnApplicationQuit()
	{
		// Schedules a reminder 259200 seconds (three days) out; PUSH.RUN cancels it on the next
		// start. PlayerPrefs.Save then writes everything to disk.
		PUSH.scheduleLocalNotification("missu", "Hey come back to the swamp!", 3 * 24 * 60 * 60);
		PUSH.QUIT();
		PlayerPrefs.Save();
	}
}
