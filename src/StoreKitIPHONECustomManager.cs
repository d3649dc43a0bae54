/*
 * Store manager variant that allows buying only once productInfosHaveBeenFetched is true; its
 * Awake destroys the GameObject instead of registering as manager.
 */
using UnityEngine;

public class StoreKitIPHONECustomManager : StoreKitCustomManager {

	[HideInInspector]
	public bool productInfosHaveBeenFetched = false;

	public int nMaxTriesFetchProducts;
	public float durationBetween2TriesFetchProducts;

	int nTries = 0;

	#region Unity Awake/Start/Update/Destroy
	public override void Awake () {
		Destroy (gameObject);
	}
	#endregion

	public override bool canBuy {
		get {
			return productInfosHaveBeenFetched;
		}
	}
}
