/*
 * Slides Popup to Destination, holds six seconds, slides it back to its starting local position,
 * then destroys itself three seconds later. A "Premium" press picks a store item index for
 * m_StoreTab and loads the Store scene.
 */
using UnityEngine;
using System.Collections;

public class Premium_Popup : MonoBehaviour {

	public int m_StoreTab;
	public int m_StoreIndex;
	public Transform Popup;
	public Transform Destination;
	float Speed = 2f; //units per second
	
	IEnumerator Start () {
		Vector3 old_destination = Popup.localPosition;
		yield return StartCoroutine(Traveling());
		yield return new WaitForSeconds(6f);
		// Destination's own transform is moved to Popup's start, so the second Traveling call
		// heads back there.
		Destination.localPosition = old_destination;
		yield return StartCoroutine(Traveling());
		yield return new WaitForSeconds(3f);
		Destroy(gameObject);

	}

	/// <summary>
	/// Each frame covers Speed × deltaTime of the remaining offset, so the motion slows as it nears
	/// the target. It finishes once the offset is under 0.01.
	/// </summary>
	IEnumerator Traveling () {
		bool ARRIVED = false;
		Vector3 distance = Vector3.zero;
		while (!ARRIVED) {
			distance = Destination.localPosition - Popup.localPosition;
			Popup.Translate(distance * Speed * Time.deltaTime);
			if (distance.magnitude < 0.01f) {
				ARRIVED = true;
			}
			yield return null;
		}
	}

	public void Button_Pressed (string button_name) {
		switch (button_name) {
		case "Premium":
			PlayerInfo.Last_Store_Tab = m_StoreTab;
			int SALE_ITEM_COUNT = -1;
			StoreItem SI = new StoreItem();
			// Walks the tab's items from last to first, counting displayed ones. m_StoreIndex
			// takes that count at the first unowned item with a nonzero coin cost, and keeps its
			// old value if none qualifies.
			for (int i = PlayerInfo.StoreItems[m_StoreTab].Count-1; i >= 0; i--) {
				SI = PlayerInfo.StoreItems[m_StoreTab][i];
				if (!SI.DisplayInStore) {continue;}
				SALE_ITEM_COUNT++;
				if (PlayerInfo.PlayerOwnedItems.ContainsKey(SI.ToolID)) {continue;}
				if (SI.CajunCoin_Cost==0) {continue;}
				m_StoreIndex = SALE_ITEM_COUNT;
				break;
			}
			KONTAGENT.Premium_Tap(m_StoreTab.ToString());
			PlayerInfo.Last_Store_Item = m_StoreIndex;
			LoadingScreen.m.LoadingBegins("Store", true);
			return;
		default:
			Debug.Log("Odd button pressed");
			break;
		}
	}
}
