// Stand-in for the Prime31 Google In-App Billing plugin for Android (GoogleIAB, GoogleIABManager, GooglePurchase,
// GoogleSkuInfo). Billing is supported and the inventory answers with a price for each asked sku, but a purchase
// is not paid: it ends in purchaseFailedEvent ("User cancelled"). Only tests may set testPurchasesSucceed, which
// makes a purchase succeed (the item is then owned until consumed). Answers arrive on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public string orderId;
	public string productId;
	public int purchaseState;
	public string purchaseToken;

	public override string ToString()
	{
		return "<GooglePurchase> productId: " + productId + ", orderId: " + orderId + ", purchaseState: " + purchaseState + ", purchaseToken: " + purchaseToken;
	}
}

public class GoogleSkuInfo
{
	public string title;
	public string price;
	public string type;
	public string description;
	public string productId;
}

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void BillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
	internal static void BillingNotSupported(string e) { if (billingNotSupportedEvent != null) billingNotSupportedEvent(e); }
	internal static void QueryInventorySucceeded(List<GooglePurchase> p, List<GoogleSkuInfo> s) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(p, s); }
	internal static void QueryInventoryFailed(string e) { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(e); }
	internal static void PurchaseSucceeded(GooglePurchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
	internal static void PurchaseFailed(string e) { if (purchaseFailedEvent != null) purchaseFailedEvent(e); }
	internal static void ConsumeSucceeded(GooglePurchase p) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }
	internal static void ConsumeFailed(string e) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(e); }
}

public static class GoogleIAB
{
	// Tests only: when true, purchases are paid and succeed.
	public static bool testPurchasesSucceed;

	// The store catalogue's price, the same for every sku.
	const string price = "$0.99";

	static bool initialized;
	static int orderCount;
	/// <summary>
	/// Ownership is kept only in memory, so it is lost when the application restarts, unlike Google
	/// Play, which keeps unconsumed purchases on the account.
	/// </summary>
	static readonly Dictionary<string, GooglePurchase> owned = new Dictionary<string, GooglePurchase>();

	public static void init(string publicKey)
	{
		Prime31.NextFrame.Run(delegate {
			if (string.IsNullOrEmpty(publicKey))
			{
				initialized = false;
				GoogleIABManager.BillingNotSupported("Missing public key");
				return;
			}
			initialized = true;
			GoogleIABManager.BillingSupported();
		});
	}

	public static void queryInventory(string[] skus)
	{
		Prime31.NextFrame.Run(delegate {
			if (!initialized) { GoogleIABManager.QueryInventoryFailed("Billing is not initialized"); return; }
			List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
			List<GooglePurchase> purchases = new List<GooglePurchase>();
			foreach (string sku in skus)
			{
				// Every asked sku gets details, with its id as title and description; Google Play
				// returns details only for products defined in its store, with their own texts.
				infos.Add(new GoogleSkuInfo { productId = sku, title = sku, description = sku, price = price, type = "inapp" });
				GooglePurchase p;
				if (owned.TryGetValue(sku, out p)) purchases.Add(p);
			}
			GoogleIABManager.QueryInventorySucceeded(purchases, infos);
		});
	}

	public static void purchaseProduct(string sku)
	{
		Prime31.NextFrame.Run(delegate {
			if (!initialized) { GoogleIABManager.PurchaseFailed("Billing is not initialized"); return; }
			if (owned.ContainsKey(sku)) { GoogleIABManager.PurchaseFailed("Item already owned: " + sku); return; }
			if (!testPurchasesSucceed) { GoogleIABManager.PurchaseFailed("User cancelled"); return; }
			orderCount++;
			GooglePurchase p = new GooglePurchase {
				orderId = "local." + orderCount,
								productId = sku,
				purchaseState = 0,
				purchaseToken = "token." + orderCount
			};
			owned[sku] = p;
			GoogleIABManager.PurchaseSucceeded(p);
		});
	}

	public static void consumeProduct(string sku)
	{
		Prime31.NextFrame.Run(delegate {
			GooglePurchase p;
			if (!owned.TryGetValue(sku, out p)) { GoogleIABManager.ConsumeFailed("Item not owned: " + sku); return; }
			owned.Remove(sku);
			GoogleIABManager.ConsumeSucceeded(p);
		});
	}
}
