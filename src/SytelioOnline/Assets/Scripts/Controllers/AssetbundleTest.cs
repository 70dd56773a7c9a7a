/*
 * On-screen test harness for Unity's asset bundle cache. The Download button starts a coroutine
 * that parses the typed version, reports whether it is cached, unloads any bundle already held for
 * the URL, then loads from cache or downloads. It stores the result in AssetBundles and logs the
 * elapsed time and cache usage. Clear empties the cache, and OnGUI redraws every logged line each
 * frame.
 */
using UnityEngine;
using System.Collections;
using System;
 
public class AssetbundleTest : MonoBehaviour {

	public System.Collections.Generic.List<string> Output_Strings;
	
	public System.Collections.Generic.Dictionary<string,AssetBundle> AssetBundles;

	public string Version = "0";

	private void Awake()
	{
		Output_Strings = new System.Collections.Generic.List<string>();
		AssetBundles = new System.Collections.Generic.Dictionary<string,AssetBundle>();
		
		// Logs free plus occupied cache bytes over the maximum disk space, followed by that ratio
		// as a float.
		Output_Strings.Add("CACHING: (" + Caching.spaceFree.ToString() + " + " + Caching.spaceOccupied.ToString() + ") / " + Caching.maximumAvailableDiskSpace.ToString() + " = " + ((float)(Caching.spaceFree + Caching.spaceOccupied) / Caching.maximumAvailableDiskSpace).ToString());
	}

	public void OnGUI()
	{
        if (GUI.Button(new Rect(2, 2, 200, 30), "Download"))
        {
			StartCoroutine(Download());
      	}
		
		Version = GUI.TextField(new Rect(202, 2, 200, 30), Version.ToString());
		
        if (GUI.Button(new Rect(404, 2, 200, 30), "Clear"))
        {
			if(!Caching.CleanCache())
			{
				Output_Strings.Add("Failed to Clear Cache");
			}
			else
			{
				Output_Strings.Add("Cleared Cache");
			}
      	}
		
		
		// Newest line is drawn first, just under the buttons: with three lines, index 2 sits at y
		// 54 and index 0 at y 98.
		for(int i = Output_Strings.Count-1; i >= 0; --i)
		{
			GUI.Label(new Rect(2, 32 + (Output_Strings.Count - i) * 22, 500, 20), Output_Strings[i]);
		}
	}
	
    public IEnumerator Download()
	{
		if(!Caching.enabled)
		{
			yield break;
		}
		
		// Typed text becomes the cache version; a cached entry is reused only when both the URL
		// and this number match.
		int version_number = UTILITY.STRING_TO_INT(Version);
		string version_url = "http://www.game-host.example/WebPlayer_Z-Beach.unity";
	
		if (Caching.IsVersionCached(version_url,version_number))
		{
			Output_Strings.Add("Already Cached (" + version_url + "," + version_number.ToString() + ")");
		}
		else
		{
			Output_Strings.Add("Not Cached (" + version_url + "," + version_number.ToString() + ")");
		}
		
		// Held bundle is unloaded, together with its loaded objects, before it is requested again.
		if(AssetBundles.ContainsKey(version_url))
		{
			Output_Strings.Add("Unloading Assetbundle (" + version_url + ")");
			
			AssetBundles[version_url].Unload(true);
			
			AssetBundles.Remove(version_url);
		}

        WWW bundleWWW = WWW.LoadFromCacheOrDownload(version_url, version_number);
		
		float time = Time.time;
		
        yield return bundleWWW;
		
		if(!string.IsNullOrEmpty(bundleWWW.error))
		{
			Output_Strings.Add("ERROR (" + bundleWWW.error + ")");
			yield break;
		}
		
		// Checked again because a second click can start another Download, which may store a
		// bundle for this URL while this one waits.
		if(AssetBundles.ContainsKey(version_url))
		{
			AssetBundles[version_url].Unload(true);
		}
		
		AssetBundles[version_url] = bundleWWW.assetBundle;
		
		Output_Strings.Add("Time to Retrieve (" + (Time.time - time).ToString() + ")");
		
		Output_Strings.Add("CACHING: (" + Caching.spaceFree.ToString() + " + " + Caching.spaceOccupied.ToString() + ") / " + Caching.maximumAvailableDiskSpace.ToString() + " = " + ((float)(Caching.spaceFree + Caching.spaceOccupied) / Caching.maximumAvailableDiskSpace).ToString());
    }
}
