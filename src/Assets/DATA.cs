/*
 * A Unity component that wraps PreviewLabs_PlayerPrefs, with typed SET and GET overloads passing
 * keys and values straight through. It writes to disk on quit, on pause and on a repeating timer
 * started in Awake. RESET clears both Unity's PlayerPrefs and the PreviewLabs store, then destroys
 * PlayerInfo.m.
 */
using UnityEngine;
using System.Security.AccessControl;
using System.Collections.Generic;

public class DATA : MonoBehaviour
{
    public static Dictionary<string, string> STRING = new Dictionary<string, string>();
    public static Dictionary<string, int> INT = new Dictionary<string, int>();
    public static Dictionary<string, float> FLOAT = new Dictionary<string, float>();

    private void Awake()
    {
        int time = 54000;
        // InvokeRepeating counts in seconds, so the first flush and each repeat come 54000 seconds
        // (15 hours) apart; it finds SaveData by name, so renaming that method quietly stops the
        // timer.
        InvokeRepeating("SaveData", time, time);
    }

    public static void SaveData()
    {
        PreviewLabs_PlayerPrefs.Flush();
    }

    //__SET

    public static void SET(string NAME, string VALUE)
    {
        PreviewLabs_PlayerPrefs.SetString(NAME, VALUE);
    }
    public static void SET(string NAME, int VALUE)
    {
        PreviewLabs_PlayerPrefs.SetInt(NAME, VALUE);
    }
    public static void SET(string NAME, float VALUE)
    {
        PreviewLabs_PlayerPrefs.SetFloat(NAME, VALUE);
    }

    //__GET

    public static void GET(string NAME, out string VALUE)
    {
        // The out variable's declared type picks the overload, so reading an int key needs an int
        // variable.
        VALUE = PreviewLabs_PlayerPrefs.GetString(NAME);
    }
    public static void GET(string NAME, out int VALUE)
    {
        VALUE = PreviewLabs_PlayerPrefs.GetInt(NAME);
    }
    public static void GET(string NAME, out float VALUE)
    {
        VALUE = PreviewLabs_PlayerPrefs.GetFloat(NAME);
    }

    public static void RESET()
    {
        PlayerPrefs.DeleteAll();
        PreviewLabs_PlayerPrefs.DeleteAll();
        Destroy(PlayerInfo.m);
    }

    // Writes the player prefs to the disk when the application quits.
    void OnApplicationQuit()
    {
        SaveData();
    }

    // Writes the player prefs to the disk when the application is paused
    void OnApplicationPause(bool pause)
    {
        // The pause flag is ignored, so data is flushed both when pausing and when resuming.
        SaveData();
    }
}
