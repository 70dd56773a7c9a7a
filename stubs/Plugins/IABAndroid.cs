// Stand-in for Prime31's Google Play billing plugin (IABAndroid, IABAndroidManager). Nothing is paid here: a purchase ends in purchaseFailedEvent; only a test's own call raises a success.
#pragma warning disable 414
using System;
using UnityEngine;

public static class IABAndroid
{
	public static void init(string publicKey) {}
	public static void purchaseProduct(string productId) { if (!Host.BillingWaits) IABAndroidManager.Unpaid(productId); }
	public static void restoreTransactions() { IABAndroidManager.Restored(); }
}

public static class IABAndroidManager
{
	public static event Action<string> purchaseSucceededEvent, purchaseCancelledEvent, purchaseFailedEvent, transactionRestoreFailedEvent;
	public static event Action transactionsRestoredEvent;
	static IABAndroidManager() { Host.ResetParts += () => { purchaseSucceededEvent = purchaseCancelledEvent = purchaseFailedEvent = transactionRestoreFailedEvent = null; transactionsRestoredEvent = null; }; }
	internal static void Unpaid(string productId) { purchaseFailedEvent?.Invoke("payment not completed: " + productId); }
	internal static void Restored() { transactionsRestoredEvent?.Invoke(); }
	public static void TestRaisePurchaseSucceeded(string productId) { purchaseSucceededEvent?.Invoke(productId); }
}
