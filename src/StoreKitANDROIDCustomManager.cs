/*
 * Connects the Google in-app billing plugin's events to the shared purchase flow of
 * StoreKitCustomManager. Start subscribes to the plugin's events and initialises billing with key.
 * When billing is supported, an inventory query runs for every configured store code, and the step
 * field tracks whether buying is allowed. A purchase goes from StartPurchasing to the plugin. On
 * success a consumable is consumed first and only then reported through PurchaseSuccessful, while
 * a non-consumable is reported at once. OnDestroy removes the same eight handlers that Start
 * added.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreKitANDROIDCustomManager : StoreKitCustomManager {

	/// <summary>
	/// Billing readiness: wait until the plugin answers, ok once billing is supported or inventory
	/// is loaded, nok after either failure.
	/// </summary>
	public enum STEP {
		wait,
		ok,
		nok
	};

	[HideInInspector]
	public STEP step;

	/// <summary>
	/// Passed to GoogleIAB.init in Start as the plugin's only initialisation argument.
	/// </summary>
	public string key;

	/// <summary>
	/// Buying is allowed only in the ok step; StartPurchasing checks this and fails the purchase
	/// otherwise.
	/// </summary>
	public override bool canBuy {
		get {
			return step == STEP.ok;
		}
	}
	
	#region Unity Awake/Start/Update/Destroy
	public override void Awake () {
		base.Awake ();
	}
	#endregion
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start () {
		// Reset to wait before subscribing, so canBuy stays false until the plugin reports back.
		step = STEP.wait;

		GoogleIABManager.billingSupportedEvent							+= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent						+= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent 					+= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent 						+= queryInventoryFailedEvent;
		GoogleIABManager.purchaseSucceededEvent         				+= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent                			+= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent                  += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent                     += consumePurchaseFailedEvent;
		
		// Called after every handler is attached, so the answer to init lands on a subscribed
		// handler.
		GoogleIAB.init( key );
	}
	
	/// <summary>
	/// Inventory query succeeded the event.
	/// </summary>
	/// <param name="purchases">Purchases.</param>
	/// <param name="skus">Skus.</param>
	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skuInfos ) {
		Debug.Log( "Android In App Inventory Query SUCCEEDED... " );
		
		// Builds one log line per returned SKU; the result is used only for logging.
		string InventoryString = "Inventory\n";
		foreach( GoogleSkuInfo skuInfo in skuInfos ) {
			InventoryString += "ID = " + skuInfo.productId + " title = " + skuInfo.title + " Descr = " + skuInfo.description + " Price = " + skuInfo.price + " type = " + skuInfo.type + "\n";
		}
		Debug.Log( InventoryString );

		// Set to ok again because billingSupportedEvent already set ok, and the query outcome
		// decides the final step: ok here, nok in the failure handler.
		step = STEP.ok;
	}
	
	/// <summary>
	/// Inventory query failed event.
	/// </summary>
	/// <param name="error">Error.</param>
	void queryInventoryFailedEvent( string error ) {
		Debug.Log( "Android In App Inventory Query FAILED... error = " + error );
		// A failed inventory query blocks purchases even though billing itself was reported
		// supported.
		step = STEP.nok;
	}
	
	/// <summary>
	/// Billing the supported event.
	/// </summary>
	void billingSupportedEvent() {
		Debug.Log( "Android Billing Is Supported ... " );
		// Buying is enabled as soon as billing is supported, before the inventory answer arrives.
		step = STEP.ok;

		// storeCodes builds a fresh array from products on each read, so products must be filled
		// before this event fires.
		string[] ids = storeCodes;
		string InventoryString = "Querying Inventory\n";
		foreach (string id in ids) {
			InventoryString += id  + "\n";
		}
		Debug.Log( InventoryString );
		// The result comes back through queryInventorySucceededEvent or queryInventoryFailedEvent.
		GoogleIAB.queryInventory(ids);
	}
	
	/// <summary>
	/// Billing the not supported event.
	/// </summary>
	/// <param name="error">Error.</param>
	void billingNotSupportedEvent( string error ) {
		Debug.Log( "Android Billing Is Not Supported error = " + error );
		step = STEP.nok;
	}
	
	/// <summary>
	/// Purchase succeeded event.
	/// </summary>
	/// <param name="purchase">Purchase.</param>
	void purchaseSucceededEvent( GooglePurchase purchase ) {
		Debug.Log( "purchaseSucceededEvent: " + purchase );

		// Maps the plugin's product id back to the configured PRODUCT through its storeCode.
		PRODUCT prod = GetProdFromStoreCode(purchase.productId);
		// A consumable must be consumed before success is reported; the consume outcome arrives in
		// consumePurchaseSucceededEvent or consumePurchaseFailedEvent.
		switch (prod.conso) {
			case CONSO_TYPE.consommable:
				GoogleIAB.consumeProduct (purchase.productId);
				break;
			case CONSO_TYPE.nonConsommable:
				PurchaseSuccessful(purchase.productId, string.Empty);
				break;
		}
	}
	
	/// <summary>
	/// Purchase failed event.
	/// </summary>
	/// <param name="error">Error.</param>
	void purchaseFailedEvent( string error ) {
		Debug.Log( "purchaseFailedEvent: " + error );
		// No product id is available here, so an empty identifier is passed and the error goes in
		// the developerPayload slot, which the base class only logs.
		PurchaseFailed(string.Empty, error);
	}

	/// <summary>
	/// Consume purchase succeeded event.
	/// </summary>
	/// <param name="purchase">Purchase.</param>
	void consumePurchaseSucceededEvent( GooglePurchase purchase ) {
		Debug.Log( "consumePurchaseSucceededEvent: " + purchase );
		// Success for a consumable is reported only here, after the consume call completes.
		PurchaseSuccessful(purchase.productId, string.Empty);
	}

	/// <summary>
	/// Consume purchase failed event.
	/// </summary>
	/// <param name="error">Error.</param>
	void consumePurchaseFailedEvent( string error ) {
		Debug.Log( "consumePurchaseFailedEvent: " + error );
		PurchaseFailed(string.Empty, error);
	}

	#region public methods
	public override void RestoreAllTransactions() {
	}

	/// <summary>
	/// The base call looks up the product and opens the popup; it returns null for an unknown code
	/// or while a popup is already open.
	/// </summary>
	public override PRODUCT StartPurchasing(string productCode) {
		PRODUCT prod = base.StartPurchasing(productCode);
		if (prod == null) {
			return null;
		}
		// If billing is not ready, the purchase fails at once and updates the popup that the base
		// call just opened.
		if (!canBuy) {
			PurchaseFailed(prod.storeCode, "canBuy is false");
			return null;
		}

		Debug.Log("Android purchaseProduct productCode = " + prod.storeCode);
		// The outcome arrives later through purchaseSucceededEvent or purchaseFailedEvent.
		GoogleIAB.purchaseProduct (prod.storeCode);

		return prod;
	}

	#endregion 

	#region Unity Awake/Start/Update/Destroy
	void OnDestroy() {
		GoogleIABManager.billingSupportedEvent							-= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent						-= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent 					-= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent 						-= queryInventoryFailedEvent;
		GoogleIABManager.purchaseSucceededEvent         				-= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent                			-= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent                  -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent                     -= consumePurchaseFailedEvent;

		// Also cancels any pending Invoke calls on this component.
		CancelInvoke ();
	}
	#endregion
}
