/*
 * Repositions and rescales child objects for the screen's aspect ratio. Start picks the nearest
 * supported ratio, loads a text resource named after the object and that ratio, and parses it into
 * a name-to-values map. It then walks the hierarchy depth-first, applying the values.
 * Save_Recursive produces the same "name:position;scale|" format from the current hierarchy. When
 * loading ends, the loading screen is turned off and LOADED is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResolutionManager : MonoBehaviour {

  public bool LOADED = false;
  private float width;
  private float height;
  
  private Dictionary<string,string> m_Dict;

  IEnumerator Start()
  {
    float[] ratios = new float[6]{1.5f,1.67f,1.78f,1.71f,1.6f,1.33f};
    float load_ratio = 1.5f;
    float current_ratio = (float)Screen.width/Screen.height;
    // The strict comparison below keeps the earlier ratio on a tie. For example, 1920x1080 gives
    // 1.7778, which is closest to 1.78, and 1024x768 gives 1.3333, which picks 1.33.
    float best_difference = 5;
    foreach(float ratio in ratios)
    {
      if(Mathf.Abs(ratio - current_ratio) < best_difference)
      {
       best_difference = Mathf.Abs(ratio - current_ratio);
        load_ratio = ratio;
      }
    }
    
    Debug.Log("loading " + load_ratio.ToString());
    TextAsset resolution = Resources.Load(gameObject.name.Replace("(Clone)",string.Empty)+"_"+load_ratio.ToString()) as TextAsset;
    string resolution_text = string.Empty;
    if(resolution != null)
    {
      resolution_text = resolution.text;
    }
    else
    {
     Debug.LogError("NO RATIO FILE FOUND"); 
    }

    m_Dict = new Dictionary<string, string>();
    
    // With no file the text is empty and yields one empty entry that is skipped, so nothing moves
    // but loading still completes.
    string[] configurations = resolution_text.Split('|');
    foreach(string config in configurations)
    {
      string[] config_info = config.Split(':');
      if(config_info.Length >= 2)
      {
        // The first entry for a name wins; later duplicates are ignored.
        if(!m_Dict.ContainsKey(config_info[0]))
        {
         m_Dict.Add(config_info[0], config_info[1]); 
        }
      }
    }
     
    yield return StartCoroutine(Load_Objects(transform));
    
    LoadingScreen.ENABLED = false;
    LOADED = true;
  }
  
  string Save_Recursive(Transform current)
  {
    string result = string.Empty;
    string name = string.Empty;
    
    foreach(Transform child in current)
    {
      name = child.name;
      if(name.IndexOf("(Clone)") != -1)
      {
        continue;
      }
      
      // Each child is written as name:position;scale followed by '|' and then its descendants. A
      // sprite's scale comes from tk2dSprite.scale rather than localScale.
      result += child.name + ":";
      result += UTILITY.VECTOR3_TO_STRING(child.position)+";";
      tk2dSprite sprite = child.gameObject.GetComponent<tk2dSprite>();
      if(sprite != null)
      {
        result += UTILITY.VECTOR3_TO_STRING(sprite.scale);
      }
      else
      {
        result += UTILITY.VECTOR3_TO_STRING(child.localScale)+";";
      }
      
      result += "|" + Save_Recursive(child);
      
    }
    return result;
  }
  
  IEnumerator Load_Objects(Transform current)
  {
    string name = string.Empty;
    foreach(Transform child in current)
    {
      name = child.name;
  
      // Objects whose names contain "(Clone)" are skipped together with their whole subtree.
      if(name.IndexOf("(Clone)") != -1)
      {
        continue;
      }
      
      if(m_Dict.ContainsKey(name))
      {
        string[] child_info = m_Dict[name].Split(';');
       
        if(child_info.Length < 2)
        {
          continue;
        }
        child.position = UTILITY.STRING_TO_VECTOR3(child_info[0]);
        tk2dSprite sprite = child.gameObject.GetComponent<tk2dSprite>();
        if(sprite != null)
        {
         sprite.scale = UTILITY.STRING_TO_VECTOR3(child_info[1]);
        }
        else
        {
          child.localScale = UTILITY.STRING_TO_VECTOR3(child_info[1]);
        }
        // Removing the entry means that when several objects share a name, only the first one
        // reached depth-first is moved.
        m_Dict.Remove(name);
      }
      yield return StartCoroutine(Load_Objects(child));
    }
  }
}
