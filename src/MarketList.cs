/*
 * Builds and maintains one scrolling shop list from a dictionary of item categories, and routes
 * row clicks and action-button clicks coming back from its rows. InitMarketList creates a header
 * row, the sorted item rows and a spacer row per category. Each item row remembers its own
 * position in the list, so a click can swap that row in place for its expanded or collapsed form.
 * After any change, ResetAllMarketListItems recomputes every row's button label and check mark
 * from the current purchase and equipment state. Credit and DNA purchases are paid here before
 * MarketManager.PurchaseSuccessful applies them, while real-money purchases are only started here.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MarketList : MonoBehaviour {

	/// <summary>
	/// The action travels as text: MarketListItem sends action.ToString() and
	/// ItemActionButtonHasBeenHit turns it back with Enum.Parse, so both ends always use these
	/// member names.
	/// </summary>
	public enum BUTTONACTION {acheter,equiper,retirer,none}
	
	public UIScrollList scrollList;
	/// <summary>
	/// These three codes are keys given to PrefabsManager.GetPrefab for the expanded row, the
	/// collapsed row and the category header.
	/// </summary>
	public string listItemSelectedPrefabCode;
	public string listItemNotSelectedPrefabCode;
	public string listCategoryPrefabCode;

	/// <summary>
	/// Rows whose root object has no MarketListItem are skipped. The second argument ("bought") is
	/// true for a rewarded reward accessory or a one-time item bought at least once. The third
	/// ("used") is true for an accessory in the current configuration, or for an Upgrade, Bonus,
	/// Credit or Package with boughtQty above zero.
	/// </summary>
	public void ResetAllMarketListItems ()
	{

		for (int i=0; i<scrollList.Count; i++)
		{
			IUIListObject itemScrollList = scrollList.GetItem (i);
			MarketListItem marketListItem = itemScrollList.gameObject.GetComponent<MarketListItem>();
			if (marketListItem)
			{
				marketListItem.ResetMarketListItem(GetButtonAction(marketListItem.marketItem),
				                             (marketListItem.marketItem is Accessory && (marketListItem.marketItem as Accessory).isReward && (marketListItem.marketItem as Accessory).hasBeenRewarded) || (marketListItem.marketItem.oneTimeBuy && marketListItem.marketItem.boughtQty>0),
				                             (marketListItem.marketItem is Accessory && AccessoriesManager.manager.IsPartOfConfig(marketListItem.marketItem as Accessory))
				                             || (marketListItem.marketItem is Upgrade && marketListItem.marketItem.boughtQty>0)
				                             || (marketListItem.marketItem is Bonus && marketListItem.marketItem.boughtQty>0)
				                             || (marketListItem.marketItem is Credit && marketListItem.marketItem.boughtQty>0)
					                         || (marketListItem.marketItem is Package && marketListItem.marketItem.boughtQty>0)
				                             );
			}
		}

	}

	/// <summary>
	/// The child is detached from the container before it is destroyed, so the container keeps no
	/// reference to a dead object. DestroyImmediate is used because Destroy waits until the end of
	/// the frame, and the later FindChildRecursive lookups in InstantiateListItem would still find
	/// the child and fill it in.
	/// </summary>
	private void RemoveAndDestroyImmediateFromListContainer (GameObject listItemGO, string childName)
	{
		UIListItemContainer uiListItemContainer = listItemGO.GetComponent<UIListItemContainer>();
		Transform child = listItemGO.transform.Find(childName);
		if (child)
		{
			uiListItemContainer.RemoveChild(child.gameObject);
			DestroyImmediate(child.gameObject);
		}
	}


	/// <summary>
	/// Repeatable items always show the buy action, and so do one-time items not yet bought. A
	/// bought one-time accessory toggles between equip and remove depending on whether it is in the
	/// current configuration. Other bought one-time types get no action, which hides the button.
	/// Any other type falls back to buy.
	/// </summary>
	public BUTTONACTION GetButtonAction (MarketItem marketItem)
	{
		if (marketItem.oneTimeBuy)
		{
			if (!marketItem.bought)
				return BUTTONACTION.acheter;
			
			if (marketItem is Accessory)
			{
				if (AccessoriesManager.manager.IsPartOfConfig(marketItem as Accessory))
					return BUTTONACTION.retirer;
				else
					return BUTTONACTION.equiper;
			}
			else if (marketItem is Upgrade)
				return BUTTONACTION.none;
			else if (marketItem is Credit)
				return BUTTONACTION.none;
			else if (marketItem is Bonus)
				return BUTTONACTION.none;
			else if (marketItem is Package)
				return BUTTONACTION.none;
			else
				return BUTTONACTION.acheter;
		}
		else
			return BUTTONACTION.acheter;
	}

	/// <summary>
	/// Hidden parts are removed first, so the null checks on "cost", "coin" and "youHave" further
	/// down skip them. Cost and coin are dropped for real-money items, for bought one-time items
	/// and for items flagged to hide their cost. The index is the row's position in the scroll list
	/// and is used later to remove and reinsert the row.
	/// </summary>
	private GameObject InstantiateListItem (MarketItem marketItem, MarketListItem.STATE state, int index)
	{
		GameObject go;
		if (state == MarketListItem.STATE.notselected)
			go = Instantiate (PrefabsManager.manager.GetPrefab(listItemNotSelectedPrefabCode)) as GameObject;
		else
			go = Instantiate (PrefabsManager.manager.GetPrefab(listItemSelectedPrefabCode)) as GameObject;
		
		MarketListItem marketListItem = go.GetComponent<MarketListItem>();
		
		if (marketItem.doNotDisplayRemainingQty)
			RemoveAndDestroyImmediateFromListContainer(go, "youHave");
		
		if (marketItem.doNotDisplayCost || (marketItem.oneTimeBuy && marketItem.bought) || marketItem.payType==MarketItem.PAYTYPE.inApp)
		{
			RemoveAndDestroyImmediateFromListContainer(go, "cost");
			RemoveAndDestroyImmediateFromListContainer(go, "coin");
		}
		
		if (marketItem.iconePix!=null)
		{
			Transform icone = Tools.FindChildRecursive(go.transform, "icone");
			// The icon material is copied before its texture is set, so other rows that use the
			// same prefab keep their own icons.
			Material m = new Material(icone.GetComponent<MeshRenderer>().material);
			m.mainTexture = marketItem.iconePix;
			icone.GetComponent<MeshRenderer>().material = m;
		}
		
		go.transform.Find("name").GetComponent<SpriteText>().Text = marketItem.friendlyName;
		
		// Only the expanded row has a description to fill in.
		if (state == MarketListItem.STATE.selected)
		{
			Transform descrtransform = Tools.FindChildRecursive(go.transform, "descr");
			if (descrtransform)
				descrtransform.GetComponent<SpriteText>().Text = marketItem.descr;
		}
		
		Transform costtransform = Tools.FindChildRecursive(go.transform, "cost");
		if (costtransform)
			costtransform.GetComponent<SpriteText>().Text = marketItem.cost.ToString();
		
		Transform coinTransform = Tools.FindChildRecursive(go.transform, "coin");
		if (coinTransform && marketItem.iconeCurrency)
		{
			Material m = new Material(coinTransform.GetComponent<MeshRenderer>().material);
			m.mainTexture = marketItem.iconeCurrency;
			coinTransform.GetComponent<MeshRenderer>().material = m;
		}
		
		Transform youHaveTransform = Tools.FindChildRecursive(go.transform, "youHave");
		if (youHaveTransform)
			youHaveTransform.GetComponent<SpriteText>().Text = marketItem.boughtQty + " " + LANG.manager.TEXT("REMAINING");
		
		marketListItem.state = state;
		marketListItem.marketList = this;
		marketListItem.marketItem = marketItem;
		marketListItem.index = index;
		
		return go;
	}

	/// <summary>
	/// The key order is the dictionary's enumeration order. Each item row gets scrollList.Count as
	/// its index just before it is added, so the index equals its position. For example, with three
	/// items in the first category, the header is at 0, the items at 1 to 3, the spacer at 4, and
	/// the next header at 5. When activateItems is false, item rows are added inactive.
	/// </summary>
	public void InitMarketList (Dictionary<String, List<MarketItem>> dicoMarketItems, bool activateItems=true)
	{
		scrollList.ClearList (true);
		scrollList.positionItemsImmediately = true;

		string[] typeItems = new string[dicoMarketItems.Keys.Count];
		dicoMarketItems.Keys.CopyTo(typeItems,0);
		for (int k=0;k<typeItems.Length;k++)
		{
			GameObject go = Instantiate (PrefabsManager.manager.GetPrefab(listCategoryPrefabCode)) as GameObject;

			go.transform.Find("name").GetComponent<SpriteText>().Text = LANG.manager.TEXT(typeItems[k].ToUpper());
			
			scrollList.AddItem (go);
			
			List<MarketItem> listMarketItems = dicoMarketItems[typeItems[k]];
			// This sorts the caller's list in place by orderingIndex, so the dictionary owned by
			// the item manager is reordered as well.
			listMarketItems.Sort(delegate (MarketItem item1, MarketItem item2) { return item1.orderingIndex.CompareTo(item2.orderingIndex); });
			
			for (int i=0;i<listMarketItems.Count;i++)
			{

				GameObject itemGO = InstantiateListItem (listMarketItems[i], MarketListItem.STATE.notselected, scrollList.Count);
				itemGO.SetActive(activateItems);
				scrollList.AddItem(itemGO);
				
			}
			
			// pour faire un espace entre chaque catégories
			GameObject goZero = Instantiate (PrefabsManager.manager.GetPrefab("EZGUI_EMPTY_LIST_ITEM")) as GameObject;
			scrollList.AddItem(goZero);
		}

		// New rows have no button label or check state until this reset runs.
		ResetAllMarketListItems ();
		scrollList.RepositionItems();
	}

	/// <summary>
	/// The row is toggled in place: the old row is removed at its stored index and a row in the
	/// opposite state is inserted at the same index, so every other row keeps its index.
	/// </summary>
	void ItemHasBeenChosenInList (object[] parms)
	{
		MarketListItem chosenMarketListItem = parms[0] as MarketListItem;
		MarketItem chosenMarketItem = chosenMarketListItem.marketItem;
		int chosenMarketItemIndex = chosenMarketListItem.index;
		
		Debug.Log ("ItemHasBeenChosenInList "+chosenMarketItem.friendlyName+" FROM "+chosenMarketItem.category);
		
		// Changer l'etat

		scrollList.RemoveItem(chosenMarketItemIndex, true);
		
		MarketListItem.STATE newMarketListItemState = (chosenMarketListItem.state==MarketListItem.STATE.notselected ? MarketListItem.STATE.selected : MarketListItem.STATE.notselected);
		GameObject go = InstantiateListItem (chosenMarketItem, newMarketListItemState, chosenMarketItemIndex);
		
		scrollList.InsertItem(go.GetComponent<UIListItemContainer>(), chosenMarketItemIndex);
		
		// Si on a déplié l'item, replier ceux qui sont possiblement dépliés (il ne devrait en avoir qu'un seul)
		if (newMarketListItemState==MarketListItem.STATE.selected)
		{
			
			for (int i=0; i<scrollList.Count; i++)
			{
				IUIListObject itemScrollList = scrollList.GetItem (i);
				MarketListItem marketListItem = itemScrollList.gameObject.GetComponentInChildren<MarketListItem>();
				
				if (marketListItem)
				{
					if (marketListItem.state==MarketListItem.STATE.selected && marketListItem.marketItem!=chosenMarketItem)
					{
						MarketItem currentMarketItem = marketListItem.marketItem;
						int currentMarketItemIndex = i;
						
						scrollList.RemoveItem(currentMarketItemIndex, true);
						
						go = InstantiateListItem (currentMarketItem, MarketListItem.STATE.notselected, currentMarketItemIndex);
						
						scrollList.InsertItem(go.GetComponent<UIListItemContainer>(), currentMarketItemIndex);
					}
				}
			}
		}

		// Rows rebuilt above start without labels or check states, so every row is refreshed.
		ResetAllMarketListItems();
	}

	/// <summary>
	/// The action is taken from the text the row sent, not recomputed, so it matches the label the
	/// player saw.
	/// </summary>
	void ItemActionButtonHasBeenHit (object[] parms)
	{
		MarketListItem chosenMarketListItem = parms[0] as MarketListItem;
		MarketItem chosenMarketItem = chosenMarketListItem.marketItem;
		BUTTONACTION action = (BUTTONACTION) Enum.Parse(typeof (BUTTONACTION), Convert.ToString(parms[1]));
		Debug.Log ("ItemActionButtonHasBeenHit marketItem = "+chosenMarketItem.name+"     acction = "+action);
		switch (action)
		{
		case BUTTONACTION.acheter : 
			
			switch (chosenMarketItem.payType)
			{
			case MarketItem.PAYTYPE.credits :
				// With enough credits, the cost is taken first and then the item is applied.
				// MarketManager does this when it exists; otherwise only the bought count is
				// raised here. If credits are short, a popup is shown, but only when MarketManager
				// exists.
				if (CreditsManager.manager.credits>=chosenMarketItem.cost)
				{
					CreditsManager.manager.credits -= chosenMarketItem.cost;
					if (MarketManager.manager!=null)
						MarketManager.manager.PurchaseSuccessful (chosenMarketItem, chosenMarketItem.gain);
					else
					{
						chosenMarketItem.boughtQty++;
						if (chosenMarketItem is Accessory)
						{
							if (AccessoriesManager.manager.allAccessoriesUnlocked)
								FlurryCustomManager.manager.LogAllAccessoriesUnlocked();
						}
						Debug.Log ("PurchaseSuccessful "+chosenMarketItem.code);
						SoundsManager.manager.PlaySound("MARKET_BUY", 0f);
					}
					
					if (InAppPurchaseTracking.manager!=null)
						InAppPurchaseTracking.manager.TrackInAppSpend(chosenMarketItem.code, chosenMarketItem.cost);

				}
				else if (MarketManager.manager!=null)
					MarketManager.manager.DisplayNotEnoughCreditsPopup();
				break;
				
			// This only starts the store purchase. The item is applied later, when the store's
			// success event reaches MarketManager.InAppPurchaseSuccessful, which refreshes the
			// list again.
			case MarketItem.PAYTYPE.inApp :
				
				if (StoreKitCustomManager.manager!=null)
					StoreKitCustomManager.manager.StartPurchasing(chosenMarketItem.inAppProductCode);

				break;
				
			// DNA purchases show no popup when the balance is too low.
			case MarketItem.PAYTYPE.adn :
				if (CreditsManager.manager.dnaStrand>=chosenMarketItem.cost)
				{
					CreditsManager.manager.dnaStrand -= chosenMarketItem.cost;
					
					if (MarketManager.manager!=null)
						MarketManager.manager.PurchaseSuccessful (chosenMarketItem, chosenMarketItem.gain);
				}
				break;
			}
			
			break;
			
		case BUTTONACTION.equiper :
			
			// The message goes up to the root object with the category and the accessory name, or
			// "none" to remove it. A receiver such as MarketManager.AccessoryHasBeenChosenInList
			// passes it on to AccessoriesManager, and the refresh below then shows the new equip
			// state.
			base.transform.root.SendMessage ("AccessoryHasBeenChosenInList", new object[]{ chosenMarketItem.category, chosenMarketItem.name }, SendMessageOptions.DontRequireReceiver);
			break;
			
		case BUTTONACTION.retirer :
			
			base.transform.root.SendMessage ("AccessoryHasBeenChosenInList", new object[]{ chosenMarketItem.category, "none" }, SendMessageOptions.DontRequireReceiver);
			break;
		}

		ResetAllMarketListItems ();
	}


}
