/*
 * Holds the product catalogue and the shared purchase flow that the platform store managers
 * extend. The first instance registers itself in the static manager field and survives scene
 * loads. StartPurchasing resolves a product by its game code and opens a popup, and the subclass
 * then talks to the store. Store callbacks end in PurchaseSuccessful or PurchaseFailed, which set
 * the popup text and schedule its destruction. On success the purchase is passed to the tracking,
 * analytics and ad managers when they exist, then to onSuccessfulPurchaseEvent.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

public class StoreKitCustomManager : MonoBehaviour {

	#region private var manager
	/// <summary>
	/// Subscribers receive the product's game code, not its store code, together with its gain.
	/// </summary>
	public delegate void PurchaseSuccessfulEvent( string productCode, int gain );
	public PurchaseSuccessfulEvent onSuccessfulPurchaseEvent;
	public static StoreKitCustomManager manager;
	
	public GameObject purchasePopupGOPrefab;
	/// <summary>
	/// Set by DisplayPurchasePopup; while it exists, StartPurchasing refuses new purchases.
	/// </summary>
	private StoreKitPurchasePopup purchasePopup;
	#endregion
	
	#region private var
	public List<PRODUCT> products = new List<PRODUCT> ();
	#endregion

	public enum CONSO_TYPE {
		consommable,
		nonConsommable
	};
	
	[System.Serializable]
	public class PRODUCT {
		public string code;
		public string storeCode;
		public int gain;
		public CONSO_TYPE conso;
	};
	
	/// <summary>
	/// Builds a new array on every read, in the order of products, keeping duplicates.
	/// </summary>
	public string[] storeCodes {
		get {
			return products.Select(product => product.storeCode).ToArray();
		}
	}

	/// <summary>
	/// Returns the first product whose code matches, or null when none does.
	/// </summary>
	public PRODUCT GetProdFromCode(string prodCode) {
		PRODUCT prod = products.Find( delegate( PRODUCT p ) { return p.code.Equals(prodCode); } );
		return prod;
	}

	/// <summary>
	/// The same lookup keyed on storeCode; the store callbacks use this one.
	/// </summary>
	public PRODUCT GetProdFromStoreCode(string prodStoreCode) {
		PRODUCT prod = products.Find( delegate( PRODUCT p ) { return p.storeCode.Equals(prodStoreCode); } );
		return prod;
	}
	
	#region Unity Awake/Start/Update/Destroy
	public virtual void Awake() {
		// Only the first instance becomes manager and persists; a later one destroys just this
		// component and leaves its GameObject in place.
		if (!manager) {
			manager = this;
			DontDestroyOnLoad(gameObject);
		}
		else
			Destroy(this);
	}
	#endregion
	
	/// <summary>
	/// Subclasses narrow this; the base allows buying at any time.
	/// </summary>
	public virtual bool canBuy {
		get {
			return true;
		}
	}
	
	#region global
	public void PurchaseSuccessful( string productIdentifier, string developerPayload ) {
		// Unknown identifiers are ignored entirely, so neither the popup nor the listeners hear
		// about them.
		PRODUCT prod = GetProdFromStoreCode(productIdentifier);
		if (prod != null) {
			purchasePopup.SetText("PURCHASE_SUCCESSFUL");
			// The popup object is destroyed three seconds later, and only then does
			// StartPurchasing accept a new purchase.
			purchasePopup.DestroyPopup(3.0f);
			if (InAppPurchaseTracking.manager) {
				InAppPurchaseTracking.manager.TrackInAppBuy(prod.code, prod.gain);
			}
			if (FlurryCustomManager.manager) {
				FlurryCustomManager.manager.LogInAppAchieved(prod.code, prod.gain, (int) CreditsManager.manager.credits);
			}
			if (AdManager.manager) {
				// Sent by name, so AdManager needs a method named NoMorePubs; by default
				// SendMessage logs an error when no receiver exists.
				AdManager.manager.SendMessage("NoMorePubs");
			}
			if (onSuccessfulPurchaseEvent != null) {
				onSuccessfulPurchaseEvent(prod.code, prod.gain);
			}

		}
	}
	
	public void PurchaseFailed( string productIdentifier, string developerPayload ) {
		purchasePopup.SetText("PURCHASE_FAILED");
		purchasePopup.DestroyPopup(3.0f);

		Debug.Log ("StoreKitCustomManager PurchaseFailed: product = " + productIdentifier + "  developerPayload = " + developerPayload);
	}
	
	public void PurchaseCanceled( string productIdentifier, string developerPayload ) {
		purchasePopup.SetText("PURCHASE_CANCELED");
		purchasePopup.DestroyPopup(3.0f);
	}
	
	public void RestoreTransactionsFailed( string error ) {
		purchasePopup.SetText("RESTORING_PURCHASES_FAILED");
		purchasePopup.DestroyPopup(3.0f);
	}
	
	public void RestoreTransactionsSucceeded() {
		Debug.Log ("RestoreTransactionsSucceeded");
	}
	#endregion

	#region EDITOR
	// EDITOR TESTS ONLY -------------- -------------- -------------- -------------- -------------- -------------- -------------- -------------- -------------- -------------- -------------- -------------- -------------- -------------- -------------- --------------
	internal IEnumerator EditorTestPurchaseSuccessful( string productIdentifier ) {
		// Simulates a store round trip by waiting two seconds and then reporting success for the
		// given store code.
		yield return new WaitForSeconds(2.0f);
		PurchaseSuccessful(productIdentifier, string.Empty );
	}
		
	// EDITOR TESTS ONLY -------------- -------------- -------------- -------------- -------------- -------------- -------------- -------------- -------------- -------------- -------------- -------------- -------------- -------------- -------------- --------------
	#endregion
	
	internal void DisplayPurchasePopup() {
		GameObject purchasePopupGO = Instantiate( purchasePopupGOPrefab ) as GameObject;
		purchasePopup = purchasePopupGO.GetComponent<StoreKitPurchasePopup>();
		// Looks for a scene object named CameraGUI and places the popup one unit in front of that
		// camera, or at a fixed point otherwise.
		Camera GUICam = GameObject.Find( "CameraGUI" ).camera;
	    if( GUICam ) {
			purchasePopupGO.transform.position = GUICam.transform.position + GUICam.transform.forward;
	    }
	    else {
			purchasePopupGO.transform.position = new Vector3( 0, 0, -5 );
	    }
	}

	public virtual PRODUCT StartPurchasing(string productCode) {

		// Refuses while a popup exists, so only one purchase or restore runs at a time.
		if (purchasePopup)
			return null;
		Debug.Log ("StartPurchasing " + productCode);
		PRODUCT prod = GetProdFromCode (productCode);
		if (prod != null) {
			DisplayPurchasePopup ();
			purchasePopup.SetText ("PURCHASE_INITIATED");
			// Returns the product so the subclass can send its storeCode to the store.
			return prod;
		} else {
			Debug.LogError("StartPurchasing No product code : " + productCode);
		}
		return null;
	}

	public virtual void RestoreAllTransactions() {

		Debug.Log ("RestoreAllTransactions");
		
		// Reuses an open popup instead of creating a second one.
		if (!purchasePopup) {
			DisplayPurchasePopup();
		}
		purchasePopup.SetText("RESTORING_PURCHASES");
	}
	
}
