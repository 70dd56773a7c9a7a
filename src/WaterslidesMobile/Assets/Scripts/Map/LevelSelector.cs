/*
 * Map marker for one level. After a one-frame wait, Start locks the marker when the level isn't
 * owned and its RequiredLevel exceeds the player's level, switching to a locked sprite and
 * blanking the label. Clicking an unlocked marker opens the level popup through TheMap. Clicking a
 * locked one shows the required level and moves TheMap's unlock button next to it. Update restores
 * the marker once TheMap names this level as Unlocked_Level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelSelector : MonoBehaviour
{
	public string level_name = string.Empty;
	public int level_index;
	public int level_icon;
	
	public tk2dSprite m_tk2dSprite;
	public TheMap themap;
	private bool LOCKED = false;
	private bool DOWN = false;
	private string old_name = string.Empty;
	
	public tk2dTextMesh m_tk2dTextMesh;
	
	private IEnumerator Start()
	{
		yield return null;
		if( PlayerInfo.m == null )
		{
			Debug.Log("test worked");
			yield break;
		}
		if(level_icon < 0)
		{
			Debug.Log("Found less than zero in " + level_name);
			level_icon = 0;
		}
		
		themap = GameObject.Find("TheMap").GetComponent<TheMap>();
		if( m_tk2dSprite == null) Debug.Log("Sprite was null!");
		else if( PlayerInfo.LevelRequirements != null && PlayerInfo.PlayerOwnedItems.ContainsKey(level_name) == false)
		{
			if( PlayerInfo.LevelRequirements.ContainsKey(level_name) )
			{
				if( PlayerInfo.LevelRequirements[level_name].RequiredLevel > PlayerInfo.Level )
				{
					LOCKED = true;
					// Locked sprites sit five IDs after the normal ones, so level_icon 2 shows
					// sprite 7.
					m_tk2dSprite.spriteId = (level_icon + 5);
					old_name = m_tk2dTextMesh.text;	
					m_tk2dTextMesh.text = string.Empty;
					m_tk2dTextMesh.Commit();
				}
			}
		}
	}
	
	public void Update()
	{
		// While the map reports MOVED, locked labels are blanked, which removes any REQ LVL text
		// that LoadUnlock wrote.
		if(themap.MOVED && LOCKED)
		{
			m_tk2dTextMesh.text = string.Empty;
			m_tk2dTextMesh.Commit();
			
			if(themap.Unlocked_Level == level_name)
			{
				m_tk2dTextMesh.text = old_name;
				m_tk2dTextMesh.Commit();
				LOCKED = false;
				m_tk2dSprite.spriteId = level_icon;
				themap.Unlocked_Level = string.Empty;
			}
		}
	}
	
	public void OnMouseDown()
	{
		if( themap.POPUP || DOWN ) return;
		themap.MOVED = true;
		if( LOCKED )
		{
			DOWN = true;
			StartCoroutine(LoadUnlock());
		}
		else themap.LevelSelect(level_name, level_icon);
	}
	
	private IEnumerator LoadUnlock()
	{
		yield return null;
		m_tk2dTextMesh.text = ("REQ LVL " + PlayerInfo.LevelRequirements[level_name].RequiredLevel.ToString());
		m_tk2dTextMesh.Commit();
		themap.m_Unlock_Button.position = transform.position + new Vector3(0.1548347f, 0.2473443f, -0.5f);
		themap.selected_level_name = level_name;
	}
	
	public void OnMouseUp()
	{
		if( !DOWN ) return;
		if( LOCKED ) 
		{ 
			DOWN = false;
			return; 
		}		
	}
	
	public void OnMouseExit()
	{
		if( !DOWN ) return;
		if( LOCKED ) { DOWN = false; return; }		
	}
}
