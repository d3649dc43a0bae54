/*
 * Describes one purchasable item: inspector fields set its category, localized texts, price and
 * quantities, while the owned quantity lives in PlayerPrefs under a key derived from category and
 * name. Display texts are looked up through the LANG singleton, and bought turns the stored
 * quantity into an owned or not-owned flag.
 */
using UnityEngine;

public class MarketItem : MonoBehaviour {

	public enum PAYTYPE
	{
		inApp,
		credits,
		adn
	}

	public string category;
	public string name;
	public string friendlyNameEN;
	public string friendlyNameFR;
	public string friendlyNameLANGCode;
	public string descrFR; 
	public string descrEN; 
	public string descrLANGCode;
	public Texture2D iconePix;

	public string inAppProductCode;

	public PAYTYPE payType = PAYTYPE.credits; 
	public int cost;
	public Texture2D iconeCurrency;

	public bool oneTimeBuy;
	public int initQty;
	public bool notToBeSold;

	public bool doNotDisplayRemainingQty;
	public bool doNotDisplayCost;

	public int gain = 1;
	public int orderingIndex;

	/// <summary>
	/// Items that return false are left out of MarketItemsManager.dicoMarketItems.
	/// </summary>
	public virtual bool canBeSold {
		get { return !notToBeSold; }
	}

	public string START_OF_MARKET_ITEM = "----------------------------------------------------------";

	public override string ToString()
	{
		string s = "MARKET_ITEM  name = "+name+"  category = "+category+"  oneTimeBuy = "+oneTimeBuy+"  cost = "+cost+"  initQty = "+initQty+"  boughtQty = "+boughtQty+"  bought = "+bought;
		return s;
	}

	public string END_OF_MARKET_ITEM = "----------------------------------------------------------";

	public string friendlyName { get { 
			// A non-empty LANG code takes priority; otherwise French gets the FR text and every
			// other language falls back to the EN text.
			if (!string.IsNullOrEmpty(friendlyNameLANGCode)){
				return LANG.manager.TEXT(friendlyNameLANGCode);
			}
			switch (LANG.manager.lang)
			{
			case LANG.LANGUAGE.French:
				return friendlyNameFR;
			default:
				return friendlyNameEN;
			}
		} 
	}

	public string descr { get { 
			if (!string.IsNullOrEmpty(descrLANGCode)){
				return LANG.manager.TEXT(descrLANGCode);
			}
			switch (LANG.manager.lang)
			{
			case LANG.LANGUAGE.French:
				return descrFR;
			default:
				return descrEN;
			}
		} 
	}

	public int boughtQty
	{
		get {
			// The first read seeds the stored value with initQty, so a fresh install starts with
			// that quantity; the setter clamps negatives, so setting -2 stores 0.
			if ( ! PlayerPrefs.HasKey (code+"BOUGHTQTY") )
				PlayerPrefs.SetInt (code+"BOUGHTQTY", initQty);
			return PlayerPrefs.GetInt (code+"BOUGHTQTY");
		}
		set {
			int max = Mathf. Max (value,0);
			PlayerPrefs.SetInt (code+"BOUGHTQTY", max);
		}
	}

	public bool bought
	{
		set {
			if (oneTimeBuy)
				boughtQty = 0;
			else
				boughtQty =  initQty;
		}
		get {
			// One-time items count as bought at any stored quantity above 0; others count only
			// above their initial stock, so initQty 3 with a stored 4 gives true.
			if (oneTimeBuy)
				return boughtQty > 0;
			else
				return boughtQty > initQty;
		}
	}

	public virtual string goName {
		get { return "MARKETITEM"+category+"_"+name; }
	}

	/// <summary>
	/// This is the PlayerPrefs key prefix, so changing the category, the name or an override of
	/// this property loses access to quantities saved under the old key.
	/// </summary>
	public virtual string code {
		get { return "MARKETITEM"+category+name; }
	}
}
