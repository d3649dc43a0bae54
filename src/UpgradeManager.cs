/*
 * Treats market items as upgrades that count as owned when their bought quantity is above zero,
 * behind one manager that is kept across scene loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class Upgrade : MarketItem
{
	public override string goName 	
	{
		get
		{
			return "UPGRADE_"+name;
		}
	}
	
	public override string code	
	{
		get
		{
			return "UPGRADE"+base.code;
		}
	}
}



public class UpgradeManager : MarketItemsManager
{
	public static UpgradeManager manager;
	
	List<Upgrade> _upgrades;
	public List<Upgrade> upgrades
	{
		get
		{
			if (_upgrades == null)
			{
				// Built once on first read, so items added afterwards never appear; any item that
				// is not an Upgrade becomes a null entry.
				_upgrades = items.ConvertAll<Upgrade>(i=>i as Upgrade);
			}
			
			return _upgrades;
		}
	}

	
	
	public bool IsUpgraded(string upgradeName)
	{
		Upgrade upgrade = GetMarketItem (upgradeName) as Upgrade;
		if (upgrade != null)
		{
			return upgrade.boughtQty > 0;
		}
		return false;
	}
	
	public void SetUpgraded (string upgradeName, bool value)
	{
        Upgrade upgrade = GetMarketItem(upgradeName) as Upgrade;
        if (upgrade != null)
        {
            // Unknown names are ignored here, and IsUpgraded returns false for them.
            upgrade.boughtQty = value ? 1 : 0;
        }
	}

    void Awake()
    {
        if (!manager)
        {
            manager = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
