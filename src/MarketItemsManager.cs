/*
 * Holds the MarketItem objects set in the inspector and answers lookups by name or category, and
 * reads or changes owned quantities. A name lookup scans the list for the first match; when
 * nothing matches, it logs an error and returns null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MarketItemsManager : MonoBehaviour {

	Dictionary<string, List<MarketItem>> _dicoMarketItems;

	public List<MarketItem> items = new List<MarketItem>();
	
	List<string> _categories;

	public bool setItemsNonDestructibleAtStart = true;

	[HideInInspector]
	public Dictionary<string, List<MarketItem>> dicoMarketItems { get {  
			// Built once on first access and then cached, so later changes to items or to
			// canBeSold are not reflected; each list keeps the items' list order.
			if (_dicoMarketItems == null)
			{
				_dicoMarketItems = new Dictionary<string, List<MarketItem>>();
				foreach(MarketItem item in items)
				{
					if (!item.canBeSold)
						continue;
					List<MarketItem> liste;
					if (! _dicoMarketItems.ContainsKey(item.category))
						_dicoMarketItems.Add(item.category, new List<MarketItem>());
					liste = _dicoMarketItems[item.category]; 
					liste.Add(item);
				}
			}
			return _dicoMarketItems;
		} 
	}

	public List<string> categories { get {  
				// Unlike dicoMarketItems, this includes items that cannot be sold, in order of
				// first appearance.
				if (_categories == null)
				{
					_categories = new List<string>();
					foreach(MarketItem item in items)
					{
						if (_categories.Contains(item.category))
							continue;
						_categories.Add(item.category);
					}
				}
				return _categories;
			} 
	}

		public MarketItem GetMarketItem(string itemName)
		{
			MarketItem maritem = items.Where(it=>it.name.Equals(itemName)).FirstOrDefault();

			if (!maritem)
				Debug.LogError("MarketItemsManager.GetMarketItem NO MARKET ITEM WITH NAME : "+itemName);

			return maritem;
		}

		public int GetQuantity(string itemName)
		{
			MarketItem maritem = GetMarketItem(itemName);
			if (maritem)
				return maritem.boughtQty;
			return 0;
		}

		public void SetQuantity(string itemName, int value)
		{
			MarketItem maritem = GetMarketItem(itemName);
			if (maritem)
				maritem.boughtQty = value;
		}

		public bool ItemHasBeenConsumed(string itemName)
		{
			MarketItem maritem = GetMarketItem(itemName);
			if (!maritem)
				return false;
			// Compares the old quantity, then stores one less through the clamping setter: a
			// quantity of 1 returns true and stores 0, while 0 returns false and stays 0.
			return maritem.boughtQty-- > 0;
		}

		void Start()
		{
			// Keeps each item's GameObject alive across scene loads, so their quantities and
			// settings stay reachable in later scenes.
			if (setItemsNonDestructibleAtStart)
				foreach(MarketItem item in items)
					DontDestroyOnLoad(item.gameObject);		
		}

}
