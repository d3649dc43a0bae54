/*
 * Gives rewards. A reward is a Package held by PackageManager (big, medium and small, by name); its
 * contents are granted at once and its text is queued. DisplayRewards then shows the queued texts one
 * after the other on the reward screen; hasRewardsToDisplay stays true until the last one is closed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RewardManager : MonoBehaviour
{
	/// <summary>
	/// Awake keeps the first instance and destroys later ones, so this stays on the first
	/// RewardManager, which DontDestroyOnLoad carries across scene loads.
	/// </summary>
	public static RewardManager manager;

	public string rewardScreenPrefabCode = "REWARD_SCREEN";

	public string bigRewardPackageName = "REWARD_BIG";
	public string mediumRewardPackageName = "REWARD_MEDIUM";
	public string smallRewardPackageName = "REWARD_SMALL";

	/// <summary>
	/// Texts are queued in the order their rewards were given, and the display coroutine takes them
	/// from the front.
	/// </summary>
	List<string> rewardsToDisplay = new List<string>();
	/// <summary>
	/// Covers the moment when the last text has left the queue but its screen is still open.
	/// </summary>
	bool isDisplayingRewards = false;

	/// <summary>
	/// With one reward queued, the coroutine removes it and Count drops to 0, but
	/// isDisplayingRewards keeps this true until that screen is closed.
	/// </summary>
	public bool hasRewardsToDisplay
	{
		get { return isDisplayingRewards || rewardsToDisplay.Count > 0; }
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

	public void GiveBigReward()
	{
		GiveReward(bigRewardPackageName);
	}

	public void GiveMediumReward()
	{
		GiveReward(mediumRewardPackageName);
	}

	public void GiveSmallReward()
	{
		GiveReward(smallRewardPackageName);
	}

	/// <summary>
	/// The contents are granted at once, but nothing is shown until DisplayRewards runs; tracking
	/// is skipped when no tracker exists.
	/// </summary>
	void GiveReward(string packageName)
	{
		Package package = PackageManager.manager.GetPackage(packageName);
		GivePackage(package);
		rewardsToDisplay.Add(GetPackageText(package));

		if (InAppPurchaseTracking.manager != null)
			InAppPurchaseTracking.manager.TrackInAppWin(package.code, 1);
	}

	/// <summary>
	/// Adds to current quantities and queues no text: a bonus with qty 2 over 3 held sets 5. Each
	/// accessory is also marked as rewarded.
	/// </summary>
	public void GivePackage(Package package)
	{
		CreditsManager.manager.credits += package.credits;
		CreditsManager.manager.dnaStrand += package.dna;

		foreach (Package.Content content in package.bonuses)
			BonusManager.manager.SetQuantity(content.itemName, BonusManager.manager.GetQuantity(content.itemName) + content.qty);

		foreach (Package.Content content in package.upgrades)
			UpgradeManager.manager.SetQuantity(content.itemName, UpgradeManager.manager.GetQuantity(content.itemName) + content.qty);

		foreach (Package.Content content in package.accessories)
		{
			Accessory accessory = AccessoriesManager.manager.GetAccessory(content.itemName);
			accessory.hasBeenRewarded = true;
			accessory.boughtQty += content.qty;
		}

		Debug.Log("GivePackage " + package.code);
	}

	/// <summary>
	/// The friendly name comes first, then one line per item. Credits and DNA get a line only when
	/// above 0; every content entry gets a line whatever its qty.
	/// </summary>
	string GetPackageText(Package package)
	{
		string text = package.friendlyName;
		if (package.credits > 0)
			text += "\n+" + package.credits + " " + LANG.manager.TEXT("REWARD_CREDITS");
		if (package.dna > 0)
			text += "\n+" + package.dna + " " + LANG.manager.TEXT("REWARD_DNA");
		foreach (Package.Content content in package.bonuses)
			text += "\n+" + content.qty + " " + BonusManager.manager.GetMarketItem(content.itemName).friendlyName;
		foreach (Package.Content content in package.upgrades)
			text += "\n+" + content.qty + " " + UpgradeManager.manager.GetMarketItem(content.itemName).friendlyName;
		foreach (Package.Content content in package.accessories)
			text += "\n+" + content.qty + " " + AccessoriesManager.manager.GetMarketItem(content.itemName).friendlyName;
		return text;
	}

	public void DisplayRewards()
	{
		StartCoroutine(DisplayRewards_Coroutine());
	}

	IEnumerator DisplayRewards_Coroutine()
	{
		isDisplayingRewards = true;

		while (rewardsToDisplay.Count > 0)
		{
			string text = rewardsToDisplay[0];
			rewardsToDisplay.RemoveAt(0);

			GameObject go = Instantiate(PrefabsManager.manager.GetPrefab(rewardScreenPrefabCode)) as GameObject;
			RewardScreen rewardScreen = go.GetComponent<RewardScreen>();
			rewardScreen.SetText(text);

			// Destroying the screen (its OK button) makes the Unity object compare equal to null,
			// so the loop resumes on the next frame.
			while (rewardScreen != null)
			{
				yield return null;
			}
		}

		// Reached only once the queue is empty, including texts added while screens were showing,
		// since the outer loop rechecks Count.
		isDisplayingRewards = false;
	}
}
