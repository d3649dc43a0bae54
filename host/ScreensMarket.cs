// The menu screens that PrefabsManager hands out, as prefabs built in code (template objects with just the children
// and components the code looks up or binds; art is a blank placeholder): AddMenuScreenPrefabs adds them under their
// codes. This file: the market (MENU_MARKET, its list rows, NOT_ENOUGH_CREDITS_POPUP), the store purchase popup that
// StoreKitCustomManager.purchasePopupGOPrefab holds (StorePurchasePopupPrefab), and the reward screen
// (AddEndOfGameScreenPrefabs: the reward and medals screens, which the game scene's PrefabsManager needs too).
// ScreensSpecies.cs: the species tree and the egg-crack cinematic. ScreensCustom.cs: the customisation screen,
// the photo, the medals screen.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static readonly Dictionary<string, GameObject> s_ScreenPrefabs = new Dictionary<string, GameObject>();

	// Every prefab that the menu screens ask PrefabsManager for.
	public static void AddMenuScreenPrefabs(List<PrefabsManager.PrefabEntry> prefabs)
	{
		AddScreenPrefab(prefabs, "MENU_MARKET", MarketScreens.Market);
		AddScreenPrefab(prefabs, MarketScreens.RowCode, () => MarketScreens.Row(MarketScreens.RowCode, false));
		AddScreenPrefab(prefabs, MarketScreens.RowSelectedCode, () => MarketScreens.Row(MarketScreens.RowSelectedCode, true));
		AddScreenPrefab(prefabs, MarketScreens.CategoryCode, MarketScreens.Category);
		AddScreenPrefab(prefabs, "EZGUI_EMPTY_LIST_ITEM", MarketScreens.EmptyItem);
		AddScreenPrefab(prefabs, "NOT_ENOUGH_CREDITS_POPUP", MarketScreens.NotEnoughCredits);

		AddScreenPrefab(prefabs, "MENU_SPECIES_TREE", SpeciesScreens.SpeciesTree);
		AddScreenPrefab(prefabs, "EZGUI_SPECIESTREE_NODE_BUTTON", SpeciesScreens.NodeButton);
		AddScreenPrefab(prefabs, "EZGUI_SPECIESTREE_LINK", () => SpeciesScreens.Link("EZGUI_SPECIESTREE_LINK"));
		AddScreenPrefab(prefabs, "EZGUI_SPECIESTREE_DOTTEDLINK", () => SpeciesScreens.Link("EZGUI_SPECIESTREE_DOTTEDLINK"));
		AddScreenPrefab(prefabs, "EZGUI_SPECIES_DESCR_BLOCK", SpeciesScreens.DescriptionBlock);
		AddScreenPrefab(prefabs, "EZGUI_CUSTOM_CONFIG_ITEM", SpeciesScreens.CustomConfigItem);
		AddScreenPrefab(prefabs, "EZGUI_NEW_LABEL", SpeciesScreens.NewLabel);
		AddScreenPrefab(prefabs, "CINEMATICS_EGG_CRACK", SpeciesScreens.EggCrack);

		AddScreenPrefab(prefabs, "MENU_CHARACTER_CUSTOMIZATION", CustomScreens.Customization);
		AddScreenPrefab(prefabs, "TAKE_CHICKEN_PHOTO", CustomScreens.Photo);

		AddEndOfGameScreenPrefabs(prefabs);
	}

	// The screens shown after a game (HUDManager: RewardManager.DisplayRewards, MedalsManager.DisplayMedalsScreen),
	// for the game scene's PrefabsManager too.
	public static void AddEndOfGameScreenPrefabs(List<PrefabsManager.PrefabEntry> prefabs)
	{
		AddScreenPrefab(prefabs, "REWARD_SCREEN", MarketScreens.RewardScreen);
		AddScreenPrefab(prefabs, "MEDALS_SCREEN", CustomScreens.Medals);
	}

	// The popup that StoreKitCustomManager shows while a purchase or a restore runs (its purchasePopupGOPrefab).
	public static GameObject StorePurchasePopupPrefab()
	{
		return ScreenPrefab("STOREKIT_PURCHASE_POPUP", MarketScreens.StorePurchasePopup);
	}

	static void AddScreenPrefab(List<PrefabsManager.PrefabEntry> prefabs, string code, Func<GameObject> build)
	{
		PrefabsManager.PrefabEntry entry = new PrefabsManager.PrefabEntry();
		entry.code = code;
		entry.prefab = ScreenPrefab(code, build);
		prefabs.Add(entry);
	}

	// Built once; built again after Engine.Reset destroyed the assets.
	static GameObject ScreenPrefab(string code, Func<GameObject> build)
	{
		GameObject prefab;
		if (!s_ScreenPrefabs.TryGetValue(code, out prefab) || prefab == null)
		{
			prefab = build();
			s_ScreenPrefabs[code] = prefab;
		}
		return prefab;
	}
}

// Parts shared by the screens.
public static class ScreenParts
{
	// A sprite with a blank material (what MarketList, EggManager, ... copy or swap).
	public static PackedSprite Sprite(GameObject parent, string name, Vector3 localPosition = default(Vector3))
	{
		GameObject go = Build.Obj(name, parent, localPosition);
		go.AddComponent<MeshRenderer>().sharedMaterial = Build.Material(name);
		return go.AddComponent<PackedSprite>();
	}

	public static MeshRenderer Quad(GameObject parent, string name, Vector3 localPosition = default(Vector3))
	{
		GameObject go = Build.Obj(name, parent, localPosition);
		MeshRenderer r = go.AddComponent<MeshRenderer>();
		r.sharedMaterial = Build.Material(name);
		return r;
	}

	public static SpriteText Label(UIButton button)
	{
		return button.GetComponentInChildren<SpriteText>();
	}

	// A scroll list, with the host's row naming for `click` when it lists market items.
	public static MarketList MarketList(GameObject parent, string name, Vector3 localPosition)
	{
		GameObject go = Build.Obj(name, parent, localPosition);
		UIScrollList scrollList = go.AddComponent<UIScrollList>();
		scrollList.itemSpacing = 1.5f;
		MarketList list = go.AddComponent<MarketList>();
		list.scrollList = scrollList;
		list.listItemNotSelectedPrefabCode = MarketScreens.RowCode;
		list.listItemSelectedPrefabCode = MarketScreens.RowSelectedCode;
		list.listCategoryPrefabCode = MarketScreens.CategoryCode;
		go.AddComponent<HostMarketRowNames>();
		return list;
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
	static readonly string[] tabLabels = { "Bonuses", "Upgrades", "Accessories", "Packages", "Credits" };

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

		UIPanel[] panels = new UIPanel[5];
		MarketList[] lists = new MarketList[5];
		for (int i = 0; i < 5; i++)
		{
			GameObject panelGO = Build.Obj("panel" + tabNames[i].Substring(3), tabs, new Vector3(1f, 0f, 0f));
			panels[i] = panelGO.AddComponent<UIPanel>();
			panels[i].index = i;
			lists[i] = ScreenParts.MarketList(panelGO, "list", new Vector3(0f, 3f, 0f));

			GameObject tabGO = Build.Obj(tabNames[i], tabs, new Vector3(-7f, 3f - 1.5f * i, 0f));
			tabGO.AddComponent<BoxCollider>();
			tabGO.AddComponent<MeshRenderer>();
			UIPanelTab tab = tabGO.AddComponent<UIPanelTab>();
			tab.panelManager = panelManager;
			tab.panel = panels[i];
			tab.scriptWithMethodToInvoke = market;
			tab.methodToInvoke = "PanelTabHasBeenHit";
			Build.Text(tabGO, "label", tabLabels[i]);
		}
		market.panelBonus = panels[0];
		market.panelUpgrades = panels[1];
		market.panelAccessories = panels[2];
		market.panelPackages = panels[3];
		market.panelCredits = panels[4];
		market.bonusMarketList = lists[0];
		market.upgradesMarketList = lists[1];
		market.accessoriesMarketList = lists[2];
		market.packagesMarketList = lists[3];
		market.creditsMarketList = lists[4];

		market.sprTxtCredits = Build.Text(root, "credits");
		market.sprTxtADN = Build.Text(root, "dna");
		market.homeButtonGO = Build.Button(root, "homeButton", market, "HomeButtonHasBeenHit", "Home").gameObject;
		market.backButtonGO = Build.Button(root, "backButton", market, "BackButtonHasBeenHit", "Back").gameObject;
		market.restoreTransactionsButtonGO = Build.Button(root, "restoreButton", market, "RestoreTransactionsButtonHasBeenHit", "Restore purchases").gameObject;
		return root;
	}

	// A market row (MarketList.InstantiateListItem): "name", "cost", "coin", "youHave", "icone", the check mark and the
	// action button; the expanded row (selected) also has "descr". The row itself is the button that expands it.
	public static GameObject Row(string code, bool selected)
	{
		GameObject row = Build.Prefab(code);
		row.AddComponent<UIListItemContainer>();
		MarketListItem item = row.AddComponent<MarketListItem>();
		item.state = selected ? MarketListItem.STATE.selected : MarketListItem.STATE.notselected;
		row.AddComponent<BoxCollider>();
		UIButton rowButton = row.AddComponent<UIButton>();
		rowButton.scriptWithMethodToInvoke = item;
		rowButton.methodToInvoke = "ButtonHasBeenHit";

		item.iconeSprite = ScreenParts.Sprite(row, "icone", new Vector3(-4f, 0f, 0f));
		Build.Text(row, "name");
		if (selected)
			Build.Text(row, "descr");
		item.sprTxtCost = Build.Text(row, "cost");
		item.sprCoin = ScreenParts.Sprite(row, "coin", new Vector3(2f, 0f, 0f));
		item.sprTxtQty = Build.Text(row, "youHave");
		item.sprCheck = ScreenParts.Sprite(row, "check", new Vector3(3f, 0f, 0f));
		UIButton action = Build.Button(row, "actionButton", item, "ActionButtonHasBeenHit", "");
		item.actionButtonGO = action.gameObject;
		item.sprTxtActionButton = ScreenParts.Label(action);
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
		popup.destroyDelay = 3f;
		Build.Text(root, "message", "Not enough credits!");
		Build.Button(root, "closeButton", popup, "BackButtonHasBeenHit", "OK");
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
		root.transform.position = new Vector3(0f, 0f, -6f);
		RewardScreen screen = root.AddComponent<RewardScreen>();
		screen.sprTxtReward = Build.Text(root, "rewardText");
		Build.Button(root, "okButton", screen, "OkButtonHasBeenHit", "OK");
		return root;
	}
}
