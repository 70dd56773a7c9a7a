// Stand-in for Prime31's StoreKit plugin (iOS billing): its events are there for the scripts to subscribe to; nothing raises them on Android.
#pragma warning disable 67
using System;
using System.Collections.Generic;

public class StoreKitProduct {}

public static class StoreKitManager
{
	public static event Action<List<StoreKitProduct>> productListReceived;
	public static event Action<string> productListRequestFailed, receiptValidationFailed, receiptValidationRawResponseReceived;
	public static event Action receiptValidationSuccessful;
}
