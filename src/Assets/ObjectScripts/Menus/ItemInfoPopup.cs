/*
 * Shows one store item's icon, name, description and stats by moving the popup to x = 0, and hides
 * it again by moving it to x = 50 and blanking all three text fields.
 */
using UnityEngine;

public class ItemInfoPopup : MonoBehaviour {
	
	public tk2dSprite icon = null;
	public ScrollText item_name = null;
	public ScrollText item_stats = null;
	public ScrollText item_tooltip = null;
	
	StoreItem m_StoreItem = null;
	
	public void Setup(int item_type, int item_index)
	{
		transform.position = new Vector3(0.0f,transform.position.y,transform.position.z);
		
		m_StoreItem = PlayerInfo.StoreItems[item_type][item_index];
		// The sprite id is the integer before the first '-' in the icon string. For example,
		// "12-3" gives sprite 12.
		icon.spriteId = UTILITY.STRING_TO_INT(m_StoreItem.icon.Split(new char[]{'-'})[0]);
		
		item_name.Setup(m_StoreItem.Name);
		item_tooltip.Setup(m_StoreItem.Desc);
		
		// The generated info must contain a '|', because the two pieces on either side of it fill
		// the stats text.
		string[] info = UTILITY.GENERATEINFO(m_StoreItem).Split(new char[]{'|'});
		item_stats.Setup(info[0], info[1]);
	}
	
	public void Close()
	{
		transform.position = new Vector3(50.0f,transform.position.y,transform.position.z);
		
		item_name.Setup(string.Empty);
		item_tooltip.Setup(string.Empty);
		item_stats.Setup(string.Empty,string.Empty);
	}
}
