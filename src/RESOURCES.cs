/*
 * Reference-counted resource loading with delayed unloading, plus asset bundle download through
 * Unity's cache. LOAD returns a cached object and bumps its count, or loads it from Resources or
 * from a texture stored in PlayerPrefs. UNLOAD decrements the count and queues the name at zero. A
 * repeating GarbageCollect later drops queued entries that are still at zero and calls
 * Resources.UnloadUnusedAssets. Bundles are loaded by a coroutine into ASSETBUNDLE_TEMP, and
 * RETRIEVE_ASSETBUNDLE then takes them out.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// A cached object and the number of outstanding LOAD calls for it; one is counted at creation.
/// </summary>
public struct ResourceData
{
  public int linkers;
  public Object m_Object;
  
  public ResourceData(Object obj)
  {
    linkers = 1;
    m_Object = obj;
  }
}

// Basic resource loading class
public class RESOURCES : MonoBehaviour
{
	/// <summary>
	/// Counts dictionary removals across GarbageCollect runs and resets only once
	/// Resources.UnloadUnusedAssets is called.
	/// </summary>
	private int removed_assets = 0;
	
	public static Dictionary<string, AssetBundle> ASSETBUNDLE_TEMP;
	
	public static Dictionary<string, ResourceData> DICT;
	
	public static List<string> UnloadUnusedAssets;
	
	void Awake()
	{
		DICT = new Dictionary<string, ResourceData>();
		ASSETBUNDLE_TEMP = new Dictionary<string, AssetBundle>();
		UnloadUnusedAssets = new List<string>();
		// 90 * 60 * 10 = 54000 seconds, used as both the first delay and the repeat interval.
		int seconds = 90*60*10;
		InvokeRepeating("GarbageCollect", seconds, seconds);
	}
	
	public void GarbageCollect()
	{
		if(UnloadUnusedAssets.Count > 0)
		{
			foreach(string resource_name in UnloadUnusedAssets)
			{
				if(DICT.ContainsKey(resource_name))
				{
					// A name reloaded after being queued has linkers above zero again and is kept.
					if(DICT[resource_name].linkers <= 0)
					{
						DICT.Remove(resource_name);
						removed_assets++;
					}
				}
			}
			
			if(removed_assets >= 5)
			{
				Resources.UnloadUnusedAssets();
				removed_assets = 0;
			}
		}
	}
	
	public static string URL = "www.website.com";
  
  /// <summary>
  /// Call only after LOAD_ASSETBUNDLE has finished successfully for this name; the dictionary
  /// indexer throws if the name is absent. Removing the entry lets the same name be loaded again,
  /// since Add would throw on a duplicate.
  /// </summary>
  public static AssetBundle RETRIEVE_ASSETBUNDLE(string assetbundle_name)
  {
    AssetBundle result = ASSETBUNDLE_TEMP[assetbundle_name];
    ASSETBUNDLE_TEMP.Remove(assetbundle_name);
    return result;
  }
  
  /// <summary>
  /// Nothing is stored if caching is disabled or the download reports an error. If the version
  /// query fails, the lowest cached version from 0 to 99 is used, and 0 is used if none is cached.
  /// </summary>
  public static IEnumerator LOAD_ASSETBUNDLE(string assetbundle_name)
  {
	if(!Caching.enabled)
    {
     yield break;
    }
    
    int version_number = 0;
    string version_url = URL+assetbundle_name+".assetbundle";
    
    WWW versionWWW = new WWW(URL+"BundleVersions.php?assetbundle="+assetbundle_name);
    yield return versionWWW;
    if(string.IsNullOrEmpty(versionWWW.error))
    {
     version_number = UTILITY.STRING_TO_INT(versionWWW.text);
    }
    else
    {
      for(int i = 0; i < 100; i++)
      {
       if(Caching.IsVersionCached(version_url, i))
       {
        version_number = i;
        break;
       }
      }
    }
    
    WWW bundleWWW = WWW.LoadFromCacheOrDownload(version_url, version_number);
    yield return bundleWWW;

    if(string.IsNullOrEmpty(bundleWWW.error))
    {
      ASSETBUNDLE_TEMP.Add(assetbundle_name, bundleWWW.assetBundle);
    }
  }
  
  /// <summary>
  /// A name that Resources cannot load and has no PlayerPrefs entry is still cached as null with
  /// one linker. A stored entry with an unknown type tag returns null without caching.
  /// </summary>
  public static Object LOAD(string resource_name)
  {
    if(DICT.ContainsKey(resource_name))
    {
      ResourceData resource = DICT[resource_name];
      resource.linkers++;
      DICT[resource_name] = resource;
      return resource.m_Object;
    }
    
    Object result = Resources.Load(resource_name);
    if(result == null)
    {
      string temp_result = PlayerPrefs.GetString("L"+resource_name,string.Empty);
      
      if(temp_result != string.Empty)
      {
        // Stored entries are a type tag, a '|', then the data; only the tag "T" (texture) is
        // handled.
        string[] temp_array = temp_result.Split('|');
        switch(temp_array[0])
        {
          case "T":
            
            Texture2D tex = new Texture2D(512,512);
            tex.LoadImage(Encoding.ASCII.GetBytes(temp_array[1]));
            result = tex;
            break;
            
          default:
            return null;
        }
      }
    }
    DICT.Add(resource_name, new ResourceData(result));
	
    return result;
  }
  
  public static void UNLOAD(string resource_name)
  {
    if(!DICT.ContainsKey(resource_name))
      {
      return;
    }
   
    ResourceData resource = DICT[resource_name];
    // Decrements the stored copy, because ResourceData is a struct and must be written back to the
    // dictionary.
    resource.linkers--;
    DICT[resource_name] = resource;
    // Only the exact move to zero queues the name, so a further UNLOAD below zero does not queue
    // it twice.
    if(resource.linkers == 0)
      UnloadUnusedAssets.Add(resource_name);
  }
}
