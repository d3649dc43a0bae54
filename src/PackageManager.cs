/*
 * Holds the Package items: the ones sold in the packages tab of the market, and the reward packages
 * (not to be sold) that RewardManager gives. A single instance persists across scene loads.
 */
using UnityEngine;

public class PackageManager : MarketItemsManager
{
	public static PackageManager manager;

	public Package GetPackage(string packageName)
	{
		return GetMarketItem(packageName) as Package;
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
