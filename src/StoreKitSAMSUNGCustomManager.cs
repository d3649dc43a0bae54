/*
 * Store manager variant for the Samsung in-app agent that allows buying only in the ok step. Its
 * Awake destroys the GameObject instead of registering as manager. An editor context-menu command
 * sorts the products by consumption type and copies their store codes and groupID onto the agent.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class StoreKitSAMSUNGCustomManager : StoreKitCustomManager {

	public enum STEP {
		wait,
		ok,
		nok
	};
	
	[HideInInspector]
	public STEP step;

	public SamsungIAPAgent samsungIAPAgent; 	// samsungIAPAgent child of this GO !
	public string groupID;

	private bool _debug = true;


	[ContextMenu("Copy Product IDs to IAP Agent")]
	void CopyProductIDsToIAP_Agent() {
		if ( samsungIAPAgent == null ) {
			samsungIAPAgent = GetComponentInChildren<SamsungIAPAgent>();
		}
		
		if ( samsungIAPAgent != null ) {

			List<string> consumables = new List<string>();
			List<string> nonconsumables = new List<string>();

			for (int i=0; i<products.Count; i++) {
				PRODUCT prod = products[i];
				switch (prod.conso) {
				case CONSO_TYPE.consommable:
					consumables.Add(prod.storeCode);
					break;
				case CONSO_TYPE.nonConsommable:
					nonconsumables.Add(prod.storeCode);
					break;
				default:
					break;
				}
			}

			samsungIAPAgent.groupId = groupID;
			samsungIAPAgent.consumableProductSkus = consumables.ToArray();
			samsungIAPAgent.nonconsumableProductSkus = nonconsumables.ToArray();

			// Count() here is the LINQ extension on the copied arrays, so the log shows how many
			// SKUs of each kind the agent now holds.
			Debug.Log(samsungIAPAgent.consumableProductSkus.Count ().ToString() + " consumable products ID copied and " + samsungIAPAgent.nonconsumableProductSkus.Count ().ToString() + " non-consumable products ID copied successfuly" );
		}
		else {
			Debug.LogError( "samsungIAPAgent is null in StoreKitSAMSUNGCustomManager" );
		}
	}


	public override bool canBuy {
		get {
			return step == STEP.ok;
		}
	}

	#region Unity Awake/Start/Update/Destroy
	public override void Awake () {
		Destroy (gameObject);
	}
	#endregion
}
