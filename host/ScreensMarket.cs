// The menu screens that PrefabsManager hands out, as prefabs built in code (template objects with just the children
// and components the code looks up or binds): AddMenuScreenPrefabs adds them under their codes. This file: the
// market (MENU_MARKET, its list rows, NOT_ENOUGH_CREDITS_POPUP), the store purchase popup that
// StoreKitCustomManager.purchasePopupGOPrefab holds (StorePurchasePopupPrefab), and the reward screen
// (AddEndOfGameScreenPrefabs: the reward and medals screens, which the game scene's PrefabsManager needs too).
// ScreensSpecies.cs: the species tree and the egg-crack cinematic. ScreensCustom.cs: the customisation screen,
// the photo, the medals screen.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	// Every prefab that the menu screens ask PrefabsManager for.
	public static void AddMenuScreenPrefabs(List<PrefabsManager.PrefabEntry> prefabs)
	{
		AddPrefab(prefabs, "MENU_MARKET", MarketScreens.Market);
		AddPrefab(prefabs, MarketScreens.RowCode, () => MarketScreens.Row(MarketScreens.RowCode, false));
		AddPrefab(prefabs, MarketScreens.RowSelectedCode, () => MarketScreens.Row(MarketScreens.RowSelectedCode, true));
		AddPrefab(prefabs, MarketScreens.CategoryCode, MarketScreens.Category);
		AddPrefab(prefabs, "EZGUI_EMPTY_LIST_ITEM", MarketScreens.EmptyItem);
		AddPrefab(prefabs, "NOT_ENOUGH_CREDITS_POPUP", MarketScreens.NotEnoughCredits);

		AddPrefab(prefabs, "MENU_SPECIES_TREE", SpeciesScreens.SpeciesTree);
		AddPrefab(prefabs, "EZGUI_SPECIESTREE_NODE_BUTTON", SpeciesScreens.NodeButton);
		AddPrefab(prefabs, "EZGUI_SPECIESTREE_LINK", () => SpeciesScreens.Link("EZGUI_SPECIESTREE_LINK"));
		AddPrefab(prefabs, "EZGUI_SPECIESTREE_DOTTEDLINK", () => SpeciesScreens.Link("EZGUI_SPECIESTREE_DOTTEDLINK"));
		AddPrefab(prefabs, "EZGUI_SPECIES_DESCR_BLOCK", SpeciesScreens.DescriptionBlock);
		AddPrefab(prefabs, "EZGUI_CUSTOM_CONFIG_ITEM", SpeciesScreens.CustomConfigItem);
		AddPrefab(prefabs, "EZGUI_NEW_LABEL", SpeciesScreens.NewLabel);
		AddPrefab(prefabs, "CINEMATICS_EGG_CRACK", SpeciesScreens.EggCrack);

		AddPrefab(prefabs, "MENU_CHARACTER_CUSTOMIZATION", CustomScreens.Customization);
		AddPrefab(prefabs, "TAKE_CHICKEN_PHOTO", CustomScreens.Photo);

		AddEndOfGameScreenPrefabs(prefabs);
	}

	// The screens shown after a game (HUDManager: RewardManager.DisplayRewards, MedalsManager.DisplayMedalsScreen),
	// for the game scene's PrefabsManager too.
	public static void AddEndOfGameScreenPrefabs(List<PrefabsManager.PrefabEntry> prefabs)
	{
		AddPrefab(prefabs, "REWARD_SCREEN", MarketScreens.RewardScreen);
		AddPrefab(prefabs, "MEDALS_SCREEN", CustomScreens.Medals);
	}

	// The popup that StoreKitCustomManager shows while a purchase or a restore runs (its purchasePopupGOPrefab).
	public static GameObject StorePurchasePopupPrefab()
	{
		return Build.Cached("STOREKIT_PURCHASE_POPUP", MarketScreens.StorePurchasePopup);
	}
}

// Host only, not game code: the rows of a market list all come from one prefab; this names each row after its item
// (and its action button <item>_action) once MarketList has filled it in, so that `click` can reach one row.
public class HostMarketRowNames : MonoBehaviour
{
	void LateUpdate()
	{
		foreach (MarketListItem row in GetComponentsInChildren<MarketListItem>())
		{
			if (row.marketItem == null)
				continue;
			row.gameObject.name = row.marketItem.name;
			if (row.actionButtonGO != null)
				row.actionButtonGO.name = row.marketItem.name + "_action";
		}
	}
}

public static class MarketScreens
{
	// The codes that the MarketLists' inspectors name.
	public const string RowCode = "EZGUI_MARKET_LIST_ITEM";
	public const string RowSelectedCode = "EZGUI_MARKET_LIST_ITEM_SELECTED";
	public const string CategoryCode = "EZGUI_MARKET_LIST_CATEGORY";

	static readonly string[] tabNames = { "tabBonus", "tabUpgrades", "tabAccessories", "tabPackages", "tabCredits" };

	// A scroll list of market items, with the host's row naming for `click`.
	public static MarketList List(GameObject parent, string name, Vector3 localPosition)
	{
		GameObject go = Build.Obj(name, parent, localPosition);
		UIScrollList scrollList = go.AddComponent<UIScrollList>();
		scrollList.itemSpacing = 1.5f;
		MarketList list = go.AddComponent<MarketList>();
		list.scrollList = scrollList;
		list.listItemNotSelectedPrefabCode = RowCode;
		list.listItemSelectedPrefabCode = RowSelectedCode;
		list.listCategoryPrefabCode = CategoryCode;
		go.AddComponent<HostMarketRowNames>();
		return list;
	}

	// MENU_MARKET: MarketManager on the root (MarketList sends AccessoryHasBeenChosenInList to the root), a panel
	// manager with five tabs and five panels (index order bonus, upgrades, accessories, packages, credits), a
	// MarketList per panel, the credit and DNA counters, home / back / restore buttons.
	public static GameObject Market()
	{
		GameObject root = Build.Prefab("MENU_MARKET");
		MarketManager market = root.AddComponent<MarketManager>();
		market.tabSizeSelected = new Vector3(1.2f, 1.2f, 1f);
		market.tabSizeNotSelected = Vector3.one;

		GameObject tabs = Build.Obj("panelTabs", root);
		UIPanelManager panelManager = tabs.AddComponent<UIPanelManager>();
		market.panelTabsManager = panelManager;

		MarketList[] lists = new MarketList[5];
		for (int i = 0; i < 5; i++)
		{
			UIPanel panel = Build.Obj<UIPanel>("panel" + tabNames[i].Substring(3), tabs);
			panel.index = i;
			lists[i] = List(panel.gameObject, "list", new Vector3(0f, 3f, 0f));
			Build.Control<UIPanelTab>(Build.Obj(tabNames[i], tabs), market, "PanelTabHasBeenHit").panel = panel;
		}
		market.bonusMarketList = lists[0];
		market.upgradesMarketList = lists[1];
		market.accessoriesMarketList = lists[2];
		market.packagesMarketList = lists[3];
		market.creditsMarketList = lists[4];

		market.sprTxtCredits = Build.Text(root, "credits");
		market.sprTxtADN = Build.Text(root, "dna");
		Build.Button(root, "homeButton", market, "HomeButtonHasBeenHit");
		Build.Button(root, "backButton", market, "BackButtonHasBeenHit");
		market.restoreTransactionsButtonGO = Build.Button(root, "restoreButton", market, "RestoreTransactionsButtonHasBeenHit").gameObject;
		return root;
	}

	// A market row (MarketList.InstantiateListItem): "name", "cost", "coin", "youHave", "icone", the check mark and the
	// action button; the expanded row (selected) also has "descr". The row itself is the button that expands it.
	public static GameObject Row(string code, bool selected)
	{
		GameObject row = Build.Prefab(code);
		row.AddComponent<UIListItemContainer>();
		MarketListItem item = row.AddComponent<MarketListItem>();
		Build.Control<UIButton>(row, item, "ButtonHasBeenHit");

		item.iconeSprite = Build.Sprite(row, "icone", new Vector3(-4f, 0f, 0f));
		Build.Text(row, "name");
		if (selected)
			Build.Text(row, "descr");
		item.sprTxtCost = Build.Text(row, "cost");
		item.sprCoin = Build.Sprite(row, "coin", new Vector3(2f, 0f, 0f));
		item.sprTxtQty = Build.Text(row, "youHave");
		item.sprCheck = Build.Sprite(row, "check", new Vector3(3f, 0f, 0f));
		item.actionButtonGO = Build.Button(row, "actionButton", item, "ActionButtonHasBeenHit").gameObject;
		item.sprTxtActionButton = Build.Text(item.actionButtonGO, "label");
		return row;
	}

	// The category header of a list: its "name" shows the category.
	public static GameObject Category()
	{
		GameObject go = Build.Prefab(CategoryCode);
		go.AddComponent<UIListItemContainer>();
		Build.Text(go, "name");
		return go;
	}

	// The spacer after each category.
	public static GameObject EmptyItem()
	{
		GameObject go = Build.Prefab("EZGUI_EMPTY_LIST_ITEM");
		go.AddComponent<UIListItemContainer>();
		return go;
	}

	public static GameObject NotEnoughCredits()
	{
		GameObject root = Build.Prefab("NOT_ENOUGH_CREDITS_POPUP");
		NotEnoughCreditsPopup popup = root.AddComponent<NotEnoughCreditsPopup>();
		Build.Button(root, "closeButton", popup, "BackButtonHasBeenHit");
		return root;
	}

	// StoreKitCustomManager.DisplayPurchasePopup instantiates it and SetText writes the store's state in "message".
	public static GameObject StorePurchasePopup()
	{
		GameObject root = Build.Prefab("STOREKIT_PURCHASE_POPUP");
		StoreKitPurchasePopup popup = root.AddComponent<StoreKitPurchasePopup>();
		popup.sprTxtMessage = Build.Text(root, "message");
		return root;
	}

	// REWARD_SCREEN (RewardManager.rewardScreenPrefabCode): the reward's text, and OK.
	public static GameObject RewardScreen()
	{
		GameObject root = Build.Prefab("REWARD_SCREEN");
		RewardScreen screen = root.AddComponent<RewardScreen>();
		screen.sprTxtReward = Build.Text(root, "rewardText");
		Build.Button(root, "okButton", screen, "OkButtonHasBeenHit");
		return root;
	}
}
