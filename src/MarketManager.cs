/*
 * Runs the shop screen: it switches between five tabbed panels, refreshes a panel's list each time
 * its tab is chosen, and keeps the credit and DNA counters up to date. Start subscribes to balance
 * changes and store purchase events, and OnDestroy unsubscribes from them. MarketList calls
 * PurchaseSuccessful after payment, and the store event calls InAppPurchaseSuccessful. Both add
 * the bought quantity and give out the item's effect: credits, DNA, a skipped mission or a
 * package. Time spent on the screen is added to a statistic in regular batches.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MarketManager : MonoBehaviour {

	public static MarketManager manager;

	float timeSpentOnMenu;

	Camera cameraGUI;
	public UIPanelManager panelTabsManager;
	Dictionary<UIPanelBase, UIPanelTab> dicoTabsPanels = new Dictionary<UIPanelBase, UIPanelTab>();
	public Vector3 offsetPosPanelTabs;

	public UIPanel panelPackages;
	public UIPanel panelBonus;
	public UIPanel panelCredits;
	public UIPanel panelAccessories;
	public UIPanel panelUpgrades;

	public MarketList accessoriesMarketList;
	public MarketList bonusMarketList;
	public MarketList upgradesMarketList;
	public MarketList creditsMarketList;
	public MarketList packagesMarketList;
	
	public Vector3 tabSizeSelected;
	public Vector3 tabSizeNotSelected;

	public SpriteText sprTxtCredits;
	public SpriteText sprTxtADN;

	public GameObject homeButtonGO;
	public GameObject backButtonGO;
	public GameObject restoreTransactionsButtonGO;

	/// <summary>
	/// Only the first instance becomes the shared manager; later copies destroy their own game
	/// object. This instance is not kept across scene loads.
	/// </summary>
	void Awake ()
	{
		if (!MarketManager.manager)
			MarketManager.manager = this;

		else
			Destroy (base.gameObject);
	}

	void CreditChanged (float newCreditValue, bool isGreater)
	{
		sprTxtCredits.Text = newCreditValue.ToString("N0", LANG.manager.cultureInfo);
	}

	void ADNChanged (int newAdnValue, bool isGreater)
	{
		sprTxtADN.Text = newAdnValue.ToString("N0", LANG.manager.cultureInfo);
	}

	void InitAccessoriesMarketList ()
	{
		Dictionary<string, List<MarketItem>> dicoMarketItems = AccessoriesManager.manager.dicoAccessoriesCustom;
		accessoriesMarketList.InitMarketList (dicoMarketItems);

	}
	void InitBonusMarketList ()
	{
		MissionsManager.manager.SetSkipMissionsDescriptions ();
		MissionsManager.manager.SetSkipMissionsQty ();
		bonusMarketList.InitMarketList (BonusManager.manager.dicoMarketItems);

	}
	void InitUpgradesMarketList ()
	{
		upgradesMarketList.InitMarketList (UpgradeManager.manager.dicoMarketItems);

	}
	void InitCreditsMarketList ()
	{
		creditsMarketList.InitMarketList (CreditsManager.manager.dicoMarketItems);
	}

	void InitPackagesMarketList ()
	{
		packagesMarketList.InitMarketList (PackageManager.manager.dicoMarketItems);
	}

	/// <summary>
	/// The amount given is gain when it is positive, otherwise the item's own gain. For example, a
	/// Credit item named "CREDITS_500" with gain 500 adds 500 credits, because its upper-case name
	/// contains "CREDIT". "ADN_COIN" adds to credits, and "COIN_ADN" adds to dnaStrand.
	/// </summary>
	public void PurchaseSuccessful (MarketItem marketItem, int gain=-1)
	{
		marketItem.boughtQty += gain;
		
		if (marketItem is Credit)
		{
			if (marketItem.name.ToUpper().Contains("CREDIT"))
				CreditsManager.manager.credits += (gain>0 ? gain : marketItem.gain);
			else if (marketItem.name.ToUpper().Equals("ADN_COIN"))
				CreditsManager.manager.credits += (gain>0 ? gain : marketItem.gain);
			else if (marketItem.name.ToUpper().Equals("COIN_ADN"))
				CreditsManager.manager.dnaStrand += (gain>0 ? gain : marketItem.gain);
		}
		
		if (marketItem is Accessory)
		{
			if (AccessoriesManager.manager.allAccessoriesUnlocked)
				FlurryCustomManager.manager.LogAllAccessoriesUnlocked();
		}

		// The three skip-mission bonuses skip mission slots 0, 1 and 2. Other names that contain
		// SKIP_MISSION do nothing here.
		if (marketItem is Bonus && marketItem.name.Contains ("SKIP_MISSION"))
		{
			switch (marketItem.name)
			{
			case "SKIP_MISSION_1" : MissionsManager.manager.SkipCurrentMission(0);
				break;
			case "SKIP_MISSION_2" : MissionsManager.manager.SkipCurrentMission(1);
				break;
			case "SKIP_MISSION_3" : MissionsManager.manager.SkipCurrentMission(2);
				break;
			}
		}

		if (marketItem is Package)
		{
			RewardManager.manager.GivePackage (marketItem as Package);
		}

		
		Debug.Log ("PurchaseSuccessful "+marketItem.code+"  "+(gain>0 ? gain : marketItem.gain));
		
		if (FlurryCustomManager.manager!=null)
			FlurryCustomManager.manager.LogMarketItemNonInAppBought (marketItem.code);
		
		SoundsManager.manager.PlaySound("MARKET_BUY", 0f);
	}
	
	/// <summary>
	/// The item is the first MarketItem in the scene that is paid with real money and has this
	/// product code. Only the list of that item's type is refreshed. If no such item is found, an
	/// error is logged and nothing is given.
	/// </summary>
	public void InAppPurchaseSuccessful (string productCode, int gain)
	{
		MarketItem marketItem = FindObjectsOfType(typeof(MarketItem)).Cast<MarketItem>().Where(item => item.payType==MarketItem.PAYTYPE.inApp && item.inAppProductCode.Equals(productCode)).FirstOrDefault();
		
		if (marketItem)
		{
			PurchaseSuccessful (marketItem, gain);
			
			if (marketItem is Accessory)
				accessoriesMarketList.ResetAllMarketListItems();
			else if (marketItem is Bonus)
				bonusMarketList.ResetAllMarketListItems();
			else if (marketItem is Credit)
				creditsMarketList.ResetAllMarketListItems();
			else if (marketItem is Upgrade)
				upgradesMarketList.ResetAllMarketListItems();
			else if (marketItem is Package)
				packagesMarketList.ResetAllMarketListItems();

			if (FlurryCustomManager.manager!=null)
				FlurryCustomManager.manager.LogMarketItemUnlocked(marketItem.inAppProductCode);
			
			Debug.Log (" InAppPurchaseSuccessful "+marketItem.code+"  "+gain);
			
			if (SoundsManager.manager!=null)
				SoundsManager.manager.PlaySound("MARKET_BUY", 0f);
		}
		else
			Debug.LogError ("NO MARKET ITEM : "+productCode);
	}
		
	public void DisplayNotEnoughCreditsPopup ()
	{
		GameObject go = Instantiate(PrefabsManager.manager.GetPrefab("NOT_ENOUGH_CREDITS_POPUP")) as GameObject;
		// The popup is placed one unit toward the camera from this manager, so it draws in front
		// of the shop.
		go.transform.position = base.transform.position-Vector3.forward;
	}

	void OnDestroy ()
	{
		CreditsManager.manager.onCreditChanged -= CreditChanged;
		CreditsManager.manager.onDnaStrandChanged -= ADNChanged;
		
		if (StoreKitCustomManager.manager!=null)
			StoreKitCustomManager.manager.onSuccessfulPurchaseEvent -= InAppPurchaseSuccessful;
	}

	/// <summary>
	/// The balance handlers are subscribed before they are called by hand at the end, so the
	/// counters start with the current values and then follow every change. Only the bonus list is
	/// built here; the other lists are built the first time their tab is chosen.
	/// </summary>
	void Start ()
	{
		if (StoreKitCustomManager.manager!=null)
			StoreKitCustomManager.manager.onSuccessfulPurchaseEvent += InAppPurchaseSuccessful;
		
		CreditsManager.manager.onCreditChanged += CreditChanged;
		CreditsManager.manager.onDnaStrandChanged += ADNChanged;

		restoreTransactionsButtonGO.SetActive (false);

		cameraGUI = GameObject.Find("CameraGUI").camera;

		UIPanelTab[] panels = panelTabsManager.GetComponentsInChildren<UIPanelTab>();
		foreach (UIPanelTab panel in panels)
			dicoTabsPanels.Add(panel.panel, panel);

		// When width divided by height is below 1.499 (for example 1024 by 768 gives 1.333), both
		// tab sizes are scaled by d, and each tab's y position is scaled by d and then moved up by
		// 1.32.
		if ((float)Screen.width/(float)Screen.height<1.499f)
		{
			float d = .8666f ;

			tabSizeSelected *= d;
			tabSizeNotSelected *= d;
			foreach (UIPanelTab panel in panels)
				panel.transform.position = new Vector3(panel.transform.position.x, panel.transform.position.y*d+1.32f, panel.transform.position.z);
		}


		InitBonusMarketList ();
		panelTabsManager.BringIn (0);
		RearrangeTabs (panelTabsManager.CurrentPanel);

		CreditChanged (CreditsManager.manager.credits, false);
		ADNChanged (CreditsManager.manager.dnaStrand, false);
	}

	/// <summary>
	/// The time is flushed into the statistic on every frame number that is a multiple of
	/// targetFrameRate. At 30, that is frames 30, 60 and so on, and the counter is reset after each
	/// flush.
	/// </summary>
	void Update ()
	{
		timeSpentOnMenu += Time.deltaTime;
		
		if (Time.frameCount % AppSettings.manager.targetFrameRate == 0)
		{
			StatisticsManager.manager.IncreaseStatistics ("STAT_TIME_MENU_MARKET_TEMP", timeSpentOnMenu) ;
			timeSpentOnMenu=0;
		}
	}

	/// <summary>
	/// The chosen tab is enlarged and moved to z -0.2. Other tabs sit between z 0.1 and 0.2, deeper
	/// the lower they are on screen. For example, with an orthographic size of 5, a tab at y 5 gets
	/// 0.1, a tab at y 0 gets 0.2, and tabs below 0 are clamped to 0.2.
	/// </summary>
	void RearrangeTabs (UIPanelBase currentPanel)
	{
		UIPanelTab currentTab = dicoTabsPanels[currentPanel];
		currentTab.transform.localScale = tabSizeSelected;
		currentTab.transform.localPosition = new Vector3(currentTab.transform.localPosition.x, currentTab.transform.localPosition.y, -.2f);
		
		foreach (UIPanelTab otherTab in dicoTabsPanels.Values.Where(p=>p!=currentTab))
		{
			otherTab.transform.localScale = tabSizeNotSelected;
			otherTab.transform.localPosition = new Vector3(otherTab.transform.localPosition.x, otherTab.transform.localPosition.y, .1f+Mathf.Lerp(0, 0.1f, Mathf.Clamp01((cameraGUI.orthographicSize-otherTab.transform.position.y)/cameraGUI.orthographicSize)));
		}
	}

	void PanelTabHasBeenHit ()
	{
		UIPanelBase currentPanel = panelTabsManager.CurrentPanel;
		RearrangeTabs (currentPanel);

		// Panel index order is bonus, upgrades, accessories, packages, then credits. The list is
		// rebuilt from its manager's data every time its tab is chosen.
		switch (currentPanel.index)
		{
		case 0 : InitBonusMarketList ();
			break;
		case 1 : InitUpgradesMarketList ();
			break;
		case 2 : InitAccessoriesMarketList (); 
			break;
		case 3 : InitPackagesMarketList ();	
			break;
		case 4 : InitCreditsMarketList ();
			break;
			
		}
	}

	
	void BackButtonHasBeenHit ()
	{
		Menu.manager.SendMessage("BackButtonHasBeenHit");
	}
	
	void HomeButtonHasBeenHit ()
	{
		Menu.manager.SendMessage("HomeButtonHasBeenHit");
	}
	
	void AccessoryHasBeenChosenInList (object[] categoryANDaccessory)
	{
		AccessoriesManager.manager.AccessoryHasBeenChosenInList (categoryANDaccessory);
	}

	void BonusHasBeenChosenInList (string bonusMarketList)
	{
	}
	
	void RestoreTransactionsButtonHasBeenHit ()
	{
		if (StoreKitCustomManager.manager!=null)
			StoreKitCustomManager.manager.RestoreAllTransactions();
	}

}
