/*
 * Bridges in-app purchase events to the store carousel's popups. Start sets the shared instance m
 * and subscribes to purchase and receipt events. Connect_To_Store attaches a carousel and starts
 * CheckFloats, and each LISTEN call adds a 60-second deadline and starts the dot animation.
 * Purchase callbacks set POPUP_RESPONSE, which ends the animation and lets CheckFloats drop
 * pending deadlines, then move the processing popup aside to x=100 and bring a result popup to the
 * origin. A successful purchase of the selected tab-6 item credits CajunCoins and appends a record
 * to the saved transactions string.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


[System.Serializable]
public class item_position {
	public int number;
	public Transform t;
	public float angle;
	public item_position(Transform new_t) {
		t = new_t;
	}
}

[System.Serializable]
public class Button_Info {
	public string name;
	public GameObject on;
	public GameObject off;
	public bool pressed;
}

public class StoreKitListener : MonoBehaviour 
{
	/// <summary>
	/// Set in Start; other scripts reach this listener through it.
	/// </summary>
	public static StoreKitListener m;
	public Store_Carousel store_carousel;
	/// <summary>
	/// Each entry is a Time.time deadline added by LISTEN; CheckFloats removes it on expiry or once
	/// a response arrives.
	/// </summary>
	public List<float> TransactionTimeOuts;
	/// <summary>
	/// Guards ProcessingPopup so only one dot animation runs at a time.
	/// </summary>
	bool POPUP_PROCESSING;
	/// <summary>
	/// Cleared by LISTEN and set by every purchase callback and the "timeout" button.
	/// </summary>
	public bool POPUP_RESPONSE;
	bool RESTORING_TRANSACTIONS;
	
	void Start()
	{
		m = this;
		// Keeps the listener and its event subscriptions alive across scene loads.
		DontDestroyOnLoad(gameObject);

		// Register the methods in this class to the purchase and receipt validation events
		IABAndroidManager.purchaseSucceededEvent += purchaseSuccessful;
		IABAndroidManager.purchaseCancelledEvent += purchaseCancelled;
		IABAndroidManager.purchaseFailedEvent += purchaseFailed;
		StoreKitManager.receiptValidationFailed += receiptValidationFailed;
		StoreKitManager.receiptValidationRawResponseReceived += receiptValidationRawResponseReceived;
		StoreKitManager.receiptValidationSuccessful += receiptValidationSuccessful;
		
		TransactionTimeOuts = new List<float>();
	}
	
	public void Connect_To_Store (Store_Carousel sc) {
		Debug.Log("Connecting to store listener");
		// Starts from an empty deadline list so deadlines left from an earlier carousel cannot
		// fire on this one.
		TransactionTimeOuts = new List<float>();
		store_carousel = sc;
		StartCoroutine(CheckFloats());
	}

	public void LISTEN () {
		// Cleared before the deadline is added so CheckFloats does not discard the new deadline as
		// already answered.
		POPUP_RESPONSE = false;
		TransactionTimeOuts.Add(Time.time+60);
		StartCoroutine(ProcessingPopup());
	}
	
	public IEnumerator ProcessingPopup () {
		if (POPUP_PROCESSING) {yield break;}
		POPUP_PROCESSING = true;
		int out_index = 0;
		string out_text = string.Empty;
		float timer = 0f;
		while (!POPUP_RESPONSE && store_carousel!=null) {
			if (Time.time>timer) {
				timer = Time.time+1f;
				// out_index cycles 1, 2, 3, 0, so the text shows ".", "..", "...", "" and repeats,
				// one step per second.
				if (out_index==3) {out_index=0;}
				else {out_index++;}
				out_text = string.Empty;
				for (int i = 0; i < out_index; i++) {
					out_text += ".";
				}
				store_carousel.Popup_Processing_Text.text = out_text;
				store_carousel.Popup_Processing_Text.Commit();
			}
			yield return null;
		}
		POPUP_PROCESSING = false;
	}
	
	public IEnumerator CheckFloats () {
		while (store_carousel!=null) {
			List<int> remove_timeouts = new List<int>();
			// A passed deadline swaps the processing popup for the timeout popup. Once a response
			// has arrived, remaining deadlines are dropped without showing anything.
			for (int i = 0; i < TransactionTimeOuts.Count; i++) {
				if (Time.time>TransactionTimeOuts[i]) {
					store_carousel.Popup_Processing.localPosition = new Vector3(100f,0f,0f);
					store_carousel.Popup_Timeout.localPosition = Vector3.zero;
					remove_timeouts.Add(i);
				} else if (POPUP_RESPONSE) {
					remove_timeouts.Add(i);
				}
			}
			// Indices were gathered in ascending order; removing from the highest down keeps the
			// lower indices pointing at the same entries.
			remove_timeouts.Reverse();
			foreach (int rt in remove_timeouts) {
				TransactionTimeOuts.RemoveAt(rt);
			}
			yield return null;
		}
	}

	public void OnStoreKitPurchase(object[] param)
	{
		string productIdentifierOrError = param[0] as string;
		// Underscores become hyphens before the identifier is compared with the store item's
		// ToolID.
		productIdentifierOrError = productIdentifierOrError.Replace("_","-");
		Debug.Log("OnStoreKitPurchase() iOS CALLBACK RECEIVED product:"+productIdentifierOrError);
		Debug.Log("Got productIdentifierOrError as " + productIdentifierOrError);
		
		int typeReply = (int)param[1];
		Debug.Log("Got typeReply as " + typeReply.ToString());
		// A typeReply of 0 is handled as success; any other value shows the failed popup.
		if (typeReply==0) {
			// The expected product is the carousel's selected item, looked up in store tab 6 by
			// its position number.
			StoreItem SI = PlayerInfo.StoreItems[6][store_carousel.Store_Item_Positions[store_carousel.selected_item_index].number];
			if (productIdentifierOrError != SI.ToolID) {
				Debug.Log("Wrong Item "+productIdentifierOrError+"!="+SI.ToolID);
				if (store_carousel!=null) {
					store_carousel.Popup_Processing.localPosition = new Vector3(100f,0f,0f);
					store_carousel.Popup_WrongItem.localPosition = Vector3.zero;
				}
				return;
			}
			
			int Revenue = 0;
			// Identifiers not listed here report revenue 0.
			switch (productIdentifierOrError) {
			case "16e9cfc4-9e7c-40ef-a888-b6ba4f47b97b":
				Revenue = 499;
				break;
			case "f8dcbb5b-3ba7-46ff-ad40-e702a6e78a2b":
				Revenue = 999;
				break;
			case "2c4f426b-2d53-411a-b420-7f03006be785":
				Revenue = 2499;
				break;
			case "11a8d7f8-8264-43ce-879e-61244d7de552":
				Revenue = 4999;
				break;
			default:
				break;
			}
			
			KONTAGENT.RMT(Revenue);
			PlayerInfo.CajunCoins += SI.CajunCoins_Granted;
			DATA.SET("CajunCoins",PlayerInfo.CajunCoins);
			Debug.Log("PURCHASE SUCCESS !!!! ="+productIdentifierOrError);
			Sound.m.Play("cash_register");
			string transactions = string.Empty; DATA.GET("transactions",out transactions);
			int count = 0;
			// Counts the pieces of the stored string to number the new record. An empty string
			// splits into one piece, so the first record becomes "|1:ID,1"; the next split gives
			// two pieces, so the string grows to "|1:ID,1|2:ID,1".
			foreach (string tx in transactions.Split("|"[0])) {
				count++;
			}
			DATA.SET("transactions",transactions+"|"+count+":"+SI.ToolID+",1");
			DATA.SaveData();
			if (store_carousel!=null) {
				store_carousel.Popup_Processing.localPosition = new Vector3(100f,0f,0f);
				store_carousel.Popup_Success.localPosition = Vector3.zero;
			}

		} else {
			Debug.Log("OnStoreKitPurchase() ERROR message received "+typeReply);
			if (store_carousel!=null) {
				store_carousel.Popup_Processing.localPosition = new Vector3(100f,0f,0f);
				store_carousel.Popup_Failed.localPosition = Vector3.zero;
			}
		}
	}
	
	void purchaseFailed(string error)
	{
		POPUP_RESPONSE = true;
		Debug.Log("purchase failed with error: " + error);
		if (store_carousel!=null) {
			store_carousel.Popup_Processing.localPosition = new Vector3(100f,0f,0f);
			store_carousel.Popup_Failed.localPosition = Vector3.zero;
		}
	}
	
	
	void purchaseCancelled(string error)
	{
		POPUP_RESPONSE = true;
		Debug.Log("purchase cancelled with error: " + error);
		if (store_carousel!=null) {
			store_carousel.Popup_Processing.localPosition = new Vector3(100f,0f,0f);
			store_carousel.Popup_Cancelled.localPosition = Vector3.zero;
		}
	}
	
	private void purchaseSuccessful(string info)
	{
		POPUP_RESPONSE = true;
		Debug.Log("Got SendMessage Purchase " + info );
		
		// Forwards with an empty receipt and a quantity of 1.
		purchaseSuccessful(info, string.Empty,1);
	}
	
	private void purchaseSuccessful(string productIdentifier, string receipt, int quantity)
	{
		POPUP_RESPONSE = true;
		Debug.Log("purchased product: " + productIdentifier + ", quantity: " + quantity);
		if (store_carousel!=null) {
			store_carousel.Popup_Processing.localPosition = new Vector3(100f,0f,0f);
		}
		// Passing 0 as the reply type sends the product through the success branch of
		// OnStoreKitPurchase.
		OnStoreKitPurchase(new object[]{productIdentifier,0});
	}
	
	private void receiptValidationSuccessful()
	{
		Debug.Log("receipt validation successful");
	}
	
	
	private void receiptValidationFailed( string error )
	{
		Debug.Log("receipt validation failed with error: " + error );
	}
	
	
	void receiptValidationRawResponseReceived( string response )
	{
		Debug.Log("receipt validation raw response: " + response );
	}
	
	
	
	
	/// <summary>
	/// Each result popup's button moves that popup aside and then clears the carousel's POPUP flag.
	/// "timeout" also sets POPUP_RESPONSE so the dot animation and any other pending deadlines end.
	/// </summary>
	public void Button_Pressed(string button_name) {
		switch (button_name) {
		case "notenoughcoins":
			store_carousel.Popup_NotEnoughCoins.localPosition = new Vector3(100f,0f,0f);
			StartCoroutine(Remove_Popup());
			break;
		case "notenoughbucks":
			store_carousel.Popup_NotEnoughBucks.localPosition = new Vector3(100f,0f,0f);
			StartCoroutine(Remove_Popup());
			break;
		case "notenoughlevels":
			store_carousel.Popup_NotEnoughLevels.localPosition = new Vector3(100f,0f,0f);
			StartCoroutine(Remove_Popup());
			break;
		case "notenoughroom":
			store_carousel.Popup_NotEnoughRoom.localPosition = new Vector3(100f,0f,0f);
			StartCoroutine(Remove_Popup());
			break;
		case "success":
			store_carousel.Popup_Success.localPosition = new Vector3(100f,0f,0f);
			StartCoroutine(Remove_Popup());
			break;
		case "failure":
			store_carousel.Popup_Failed.localPosition = new Vector3(100f,0f,0f);
			StartCoroutine(Remove_Popup());
			break;
		case "wrongitem":
			store_carousel.Popup_WrongItem.localPosition = new Vector3(100f,0f,0f);
			StartCoroutine(Remove_Popup());
			break;
		case "cancelled":
			store_carousel.Popup_Cancelled.localPosition = new Vector3(100f,0f,0f);
			StartCoroutine(Remove_Popup());
			break;
		case "timeout":
			POPUP_RESPONSE = true;
			store_carousel.Popup_Timeout.localPosition = new Vector3(100f,0f,0f);
			StartCoroutine(Remove_Popup());
			break;
		default:
			Debug.LogWarning("Unknown clickable "+button_name);
			break;
		}
	}
	
	IEnumerator Remove_Popup () {
		yield return null;
		// Runs one frame after the button press.
		store_carousel.POPUP = false;
	}
	
	
	
	
	// Helper Methods
	public void RestoreTransactions()
	{
		// The flag stops a second restore from subscribing the handlers twice; both restore
		// handlers clear it.
		if (RESTORING_TRANSACTIONS) {return;}
		RESTORING_TRANSACTIONS = true;
		// Listen for the restore event since that is the user initiating the restore
		IABAndroidManager.transactionRestoreFailedEvent += restoreTransactionsFailed;
		IABAndroidManager.transactionsRestoredEvent += restoreTransactionsFinished;
		
		// Kick off the restore process
		IABAndroid.restoreTransactions();
	}
	
	
	private void restoreTransactionsFailed( string error )
	{
		Debug.Log("restoreTransactionsFailed: " + error );
		IABAndroidManager.transactionRestoreFailedEvent -= restoreTransactionsFailed;
		IABAndroidManager.transactionsRestoredEvent -= restoreTransactionsFinished;
		RESTORING_TRANSACTIONS = false;
	}
	
	
	private void restoreTransactionsFinished()
	{
		string transactions = string.Empty;
		DATA.GET("transactions",out transactions);
		// Each record has the form "number:ToolID,1"; records that are empty or lack a ToolID or a
		// second comma field are skipped.
		foreach (string tx in transactions.Split("|"[0])) {
			if (string.IsNullOrEmpty(tx)) {continue;}
			string[] item = tx.Split(":"[0]);
			if (string.IsNullOrEmpty(item[0])) {continue;}
			if (string.IsNullOrEmpty(item[1])) {continue;}
			string[] item_properties = item[1].Split(","[0]);
			if (item_properties.Length <2) {continue;}
			// Credits the coins of the first tab-6 item whose ToolID matches the record.
			foreach (StoreItem SI in PlayerInfo.StoreItems[6]) {
				if (SI.ToolID!=item_properties[0]) {continue;}
				PlayerInfo.CajunCoins += SI.CajunCoins_Granted;
				break;
			}
		}
		
		
		IABAndroidManager.transactionRestoreFailedEvent -= restoreTransactionsFailed;
		IABAndroidManager.transactionsRestoredEvent -= restoreTransactionsFinished;
		RESTORING_TRANSACTIONS = false;
	}	
}
