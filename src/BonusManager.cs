/*
 * Single bonus market manager that lists in-game bonuses still owned for a given placement and
 * fills the descriptions of the skip-mission items.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BonusManager : MarketItemsManager 
{
	public static	BonusManager	manager;
	
	private	List<Bonus>	_bonuses ;

	/// <summary>
	/// Cast once from items on first read and cached; an item that is not a Bonus becomes null.
	/// </summary>
	public	List<Bonus>	bonuses {	get 
	{
			if(_bonuses == null)
			{
				_bonuses = items.ConvertAll<Bonus>(i =>
				                                   {
					return (i as Bonus) ;
				});
			}
			
			return _bonuses ;
	}}


	public bool AtLeastOnBonusInStock(Bonus.TIME_PLACEMENT timePlacement)
	{
		// True when at least one in-game bonus with boughtQty above zero has the given placement;
		// GetBonuses returns that same set.
		return bonuses.Where(bonus => bonus.inGameBonus && bonus.boughtQty > 0 && bonus.timePlacement == timePlacement).Count() > 0 ;
	}

	
	public List<Bonus> GetBonuses(Bonus.TIME_PLACEMENT timePlacement)
	{
		return bonuses.Where(bonus => bonus.inGameBonus && bonus.boughtQty > 0  && bonus.timePlacement == timePlacement).ToList();
	}
	

	public bool BonusHasBeenConsumed(string bonusName)
	{
		return ItemHasBeenConsumed(bonusName) ;
	}


	public void SetSkipMissionDescriptions(List<string> descriptions)
	{
		// Each of the three skip items gets the matching description in both languages, or empty
		// text when too few are given; e.g. two descriptions fill items 1 and 2 and blank item 3.
		// An item that is not found is skipped.
		MarketItem mi = null ;

		mi = GetMarketItem("SKIP_MISSION_1");
		if(mi)
		{
			if(descriptions.Count >= 1)
			{
				mi.descrEN = descriptions[0];
				mi.descrFR = descriptions[0];
			}
			else
			{
				mi.descrEN = string.Empty;
				mi.descrFR = string.Empty;					
			}
		}

		mi = GetMarketItem("SKIP_MISSION_2");
		if(mi)
		{
			if(descriptions.Count >= 2)
			{
				mi.descrEN = descriptions[1];
				mi.descrFR = descriptions[1];
			}
			else
			{
				mi.descrEN = string.Empty;
				mi.descrFR = string.Empty;					
			}
		}
		
		mi = GetMarketItem("SKIP_MISSION_3");
		if(mi)
		{
			if(descriptions.Count >= 3)
			{
				mi.descrEN = descriptions[2];
				mi.descrFR = descriptions[2];
			}
			else
			{
				mi.descrEN = string.Empty;
				mi.descrFR = string.Empty;					
			}
		}



	}


	void Awake()
	{
		// The first instance becomes the shared manager and survives scene loads; any later copy
		// destroys its GameObject.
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
