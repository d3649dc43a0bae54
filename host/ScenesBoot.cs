// The objects that live through every scene (the DontDestroyOnLoad managers of src), with the inspector values they
// need: created where the game expects them and once. PersistentManagers() runs at the start of every scene builder
// and creates only the managers that are absent, so the game can be started from any scene. The asset bundles that
// the managers download (chicken body and parts, species tree setup, accessories) are served by file name.
// Every server address starts with serverUrl, in this one place.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	// The game's servers (ads, params, garlezo, tracking, push, social, bundles), on this machine.
	public static string serverUrl = "http://127.0.0.1:8765/";
	// The key with which the game signs its requests (AppSettings.getMd5Hash and the managers' own getMd5Hash).
	public const string signingKey = "chickenrun-host-key";

	// The request parameters the managers format: platform, application and version (twice), language, device id,
	// then each request's own values.
	const string bootIdentityParameters = "?device={0}&title={1}&version={2}&prod={3}&prod_application={4}&prod_version={5}&lang={6}&udid={7}";

	public static readonly string[] chickenBodyParts = { "ailes", "bec", "corps", "cou", "crete", "pattes", "queue", "yeux" };
	public static readonly string[] speciesNames = { "base", "dodo", "punk", "robot" };

	// The chicken's skeleton (base body bundle "pouletall.txt"): the bones that are looked up by name, each after its
	// parent. Accessories go on the head (the crown scales the crest to zero), the run's effects on the body.
	public static readonly string[,] chickenBones = { { "Bone_Body", null }, { "Bone_Head", "Bone_Body" }, { "Bone_Crest", "Bone_Head" } };

	public static void PersistentManagers()
	{
		BootLayers();
		if (!AppSettings.manager) BootAppSettings();
		if (!LANG.manager) Build.Obj<LANG>("LANG");
		if (!FlagsManager.manager) Build.Obj<FlagsManager>("FlagsManager");
		if (!OptionsManager.manager) BootOptions();
		if (!SQLiteDBManager.manager) Build.Obj<SQLiteDBManager>("SQLiteDBManager").databaseFileName = "chickenrun.db";
		if (!StatisticsManager.manager) BootStatistics();
		if (!FlurryCustomManager.manager) Build.Obj<FlurryCustomManager>("FlurryCustomManager").flurryAppCodeANDROID = "CHICKENRUN_ANDROID";
		if (!FacebookCustomManager.manager) Build.Obj<FacebookCustomManager>("FacebookCustomManager");
		if (!GameCenterCustomManager.manager) Build.Obj<GameCenterCustomManager>("GameCenterCustomManager").leaderboardID = "chickenrun.distance";
		if (!StoreKitCustomManager.manager) BootStoreKit();
		if (!InAppPurchaseTracking.manager) BootTracking();
		if (!UrbanAirship.manager) BootPush();
		if (!GameParameters.manager) BootGameParameters();
		if (!SocialNetworkDALTELIXManager.manager) BootSocial();
		if (!GarlezoManager.manager) BootGarlezo();
		if (!AsyncSceneLoader.manager) Build.Obj<AsyncSceneLoader>("AsyncSceneLoader");
		if (!ManageAssetBundles.manager) BootAssetBundles();
		if (!CreditsManager.manager) BootCredits();
		if (!BonusManager.manager) BootBonuses();
		if (!UpgradeManager.manager) BootUpgrades();
		if (!AccessoriesManager.manager) BootAccessories();
		if (!PackageManager.manager) BootPackages();
		if (!SpeciesTree.manager) BootSpeciesTree();
		if (!CharacterCustomization.manager) Build.Obj<CharacterCustomization>("CharacterCustomization").bodyParts = chickenBodyParts;
		if (!ChickenGFX.manager) BootChickenGFX();
		if (!MissionsManager.manager) Build.Obj<MissionsManager>("MissionsManager").txtMissions = Build.Resource("MISSIONS.txt");
		if (!RewardManager.manager) Build.Obj<RewardManager>("RewardManager");
		if (!MedalsManager.manager) BootMedals();
	}

	// A scene that the game reaches through the splash scenes expects the managers ready, as these leave them (Menu.Start
	// reads the species tree at once). Started from such a scene, the managers are built and the scene is loaded again
	// once the species tree (and so the bundles and accessories) is ready.
	static bool ManagersReadyOrLoadWhenReady(string sceneName)
	{
		if (SpeciesTree.manager && SpeciesTree.manager.isReady)
			return true;
		Build.Obj<LoadWhenManagersReady>("LoadWhenManagersReady").sceneName = sceneName;
		return false;
	}

	// The project's layer names of the menus (Unity's project settings); "gui" is shared with the game scene
	// (MainKit.LayerGui).
	static void BootLayers()
	{
		LayerMask.SetLayerName(8, "gui");
		LayerMask.SetLayerName(11, "ChickenGFX");
		LayerMask.SetLayerName(12, "guiSpeciesTree");
	}

	static void BootAppSettings()
	{
		AppSettings s = Build.Obj<AppSettings>("AppSettings");
		s.plateformName = "android";
		s.appName = "chickenrun";
		s.appVersion = "1.0";
		s.appBetaVersion = "0.9";
		s.urlOtherGames = serverUrl + "moregames/";
		s.moreGamesParametersString = "?from=chickenrun";
		s.hmacMd5Key = signingKey;
	}

	static void BootOptions()
	{
		OptionsManager o = Build.Obj<OptionsManager>("OptionsManager");
		foreach (string name in new[] { "MUSIC", "SOUNDS" })
			o.options.Add(new OptionsManager.OPTION { name = name });
	}

	static void BootStatistics()
	{
		StatisticsManager s = Build.Obj<StatisticsManager>("StatisticsManager");
		s.txtStats = Build.Resource("STATS.txt");
		s.txtUserStatsCodes = Build.Resource("USER_STATS.txt");
	}

	// Android platform: Google billing. Its products are the in-app codes of the market items.
	static void BootStoreKit()
	{
		StoreKitANDROIDCustomManager s = Build.Obj<StoreKitANDROIDCustomManager>("StoreKitANDROIDCustomManager");
		s.key = "chickenrun-billing-public-key";
		s.products.Add(BootProduct("credits_1000", "com.chickenrun.credits1000", 1000, StoreKitCustomManager.CONSO_TYPE.consommable));
		s.products.Add(BootProduct("credits_5000", "com.chickenrun.credits5000", 5000, StoreKitCustomManager.CONSO_TYPE.consommable));
		s.products.Add(BootProduct("adn_x2", "com.chickenrun.adnx2", 1, StoreKitCustomManager.CONSO_TYPE.nonConsommable));
		s.products.Add(BootProduct("coins_x2", "com.chickenrun.coinsx2", 1, StoreKitCustomManager.CONSO_TYPE.nonConsommable));
		s.purchasePopupGOPrefab = StorePurchasePopupPrefab();
	}

	static StoreKitCustomManager.PRODUCT BootProduct(string code, string storeCode, int gain, StoreKitCustomManager.CONSO_TYPE conso)
	{
		return new StoreKitCustomManager.PRODUCT { code = code, storeCode = storeCode, gain = gain, conso = conso };
	}

	static void BootTracking()
	{
		InAppPurchaseTracking t = Build.Obj<InAppPurchaseTracking>("InAppPurchaseTracking");
		t.urlTrackingBuyRequest = serverUrl + "tracking/buy";
		t.urlTrackingSpendRequest = serverUrl + "tracking/spend";
		t.urlTrackingWinRequest = serverUrl + "tracking/win";
		t.formatStringParametersBuyRequest = bootIdentityParameters + "&cid={8}&c={9}&hmac={10}";
		t.formatStringParametersSpendRequest = bootIdentityParameters + "&item={8}&c={9}&hmac={10}";
		t.formatStringParametersWinRequest = bootIdentityParameters + "&item={8}&c={9}&hmac={10}";
	}

	static void BootPush()
	{
		UrbanAirship u = Build.Obj<UrbanAirship>("UrbanAirship");
		u.baseUrlPushToken = serverUrl + "push/register";
		u.formatStringParametersPushToken = bootIdentityParameters + "&token={8}&hmac={9}";
	}

	static void BootGameParameters()
	{
		GameParameters g = Build.Obj<GameParameters>("GameParameters");
		g.urlGameParametersRequest = serverUrl + "params/request";
		g.formatStringGameParametersRequest = bootIdentityParameters + "&hmac={8}";
		g.hmacMd5Key = signingKey;
	}

	static void BootSocial()
	{
		SocialNetworkDALTELIXManager s = Build.Obj<SocialNetworkDALTELIXManager>("SocialNetworkDALTELIXManager");
		s.urlSocialInfosRequest = serverUrl + "social/infos";
		s.formatStringSocialInfosRequest = bootIdentityParameters + "&hmac={8}";
	}

	// The partner portal. In the "Garlezo" splash scene it loads the next scene once activation has been asked.
	static void BootGarlezo()
	{
		GarlezoManager g = Build.Obj<GarlezoManager>("GarlezoManager");
		g.loadNextLevelAfterStart = Application.loadedLevelName == "Garlezo";
		g.urlGarlezoAccessRequest = serverUrl + "garlezo/access";
		g.urlGarlezoDefaultScoreRequest = serverUrl + "garlezo/score";
		g.formatStringParametersAccessRequest = bootIdentityParameters + "&hmac={8}";
		g.formatStringParametersConfigRequest = bootIdentityParameters + "&config={8}&hmac={9}";
		g.formatStringParametersScoreRequest = bootIdentityParameters + "&pseudo={8}&team={9}&score={10}&time={11}&hmac={12}";
		g.formatStringParametersInfosRequest = bootIdentityParameters + "&hmac={8}";
		g.hmacMd5Key = signingKey;
		g.defaultGarlezoTexts = new GarlezoManager.DefaultGarlezoTexts[] {
			new GarlezoManager.DefaultGarlezoTexts { lang = LANG.LANGUAGE.English, xml = Build.Resource("GARLEZO_TEXTS_English.xml") },
			new GarlezoManager.DefaultGarlezoTexts { lang = LANG.LANGUAGE.French, xml = Build.Resource("GARLEZO_TEXTS_French.xml") } };

		// the partner button that the manager adds to the home menu once the portal is active
		GameObject button = Build.Prefab("garlezoButton");
		Build.Control<UIButton>(button, null, ""); // GarlezoManager points it at Menu
		button.AddComponent<GarlezoMenuButton>();
		g.garlezoMenuButtonGOPrefab = button;
	}

	// The bundles that ManageAssetBundles, SpeciesTree, AccessoriesManager and CharacterGenerator download, served
	// under CharacterGenerator.AssetbundleBaseURL.
	static void BootAssetBundles()
	{
		CharacterGenerator.AssetbundleBaseURL = serverUrl + "bundles/";
		BootChickenBundles();
		ManageAssetBundles m = Build.Obj<ManageAssetBundles>("ManageAssetBundles");
		m.probeFileName = CharacterGenerator.DatabaseBundleName;
	}

	// The base body (skeleton with its bones, the Animation with the menu clips, a SkinnedMeshRenderer on its root),
	// one variant per body part and species, and the element database that lists the variants.
	static void BootChickenBundles()
	{
		GameObject body = Build.Prefab("pouletall");
		SkinnedMeshRenderer skin = body.AddComponent<SkinnedMeshRenderer>();
		Animation animation = body.AddComponent<Animation>();
		animation.playAutomatically = false;
		animation.AddClip(Build.AnimClip("PouletMenu", 2f), "PouletMenu");
		animation.AddClip(Build.AnimClip("PouletAcceleration", 0.6f), "PouletAcceleration");
		skin.bones = Skeleton(body, chickenBones);
		AssetBundle.Serve("pouletall.txt", body);

		CharacterElementHolder database = ScriptableObject.CreateInstance<CharacterElementHolder>();
		database.name = "CharacterElementDatabase";
		database.content = new List<CharacterElement>();
		foreach (string part in chickenBodyParts)
			foreach (string species in speciesNames)
			{
				string elementName = "pouletall_" + part + "-" + species;
				GameObject variant = Build.Prefab(elementName);
				variant.AddComponent<SkinnedMeshRenderer>();
				AssetBundle.Serve(elementName + ".txt", variant);
				database.content.Add(new CharacterElement { name = elementName, bundleName = elementName + ".txt" });
			}
		AssetBundle.Serve(CharacterGenerator.DatabaseBundleName, database);
	}

	// The bones of a { bone, parent } table under root (a null parent being root), in table order.
	static Transform[] Skeleton(GameObject root, string[,] bones)
	{
		Transform[] result = new Transform[bones.GetLength(0)];
		for (int i = 0; i < result.Length; i++)
		{
			Transform parent = bones[i, 1] == null ? root.transform : Array.Find(result, b => b != null && b.name == bones[i, 1]);
			result[i] = Build.Obj(bones[i, 0], parent).transform;
		}
		return result;
	}

	static void BootChickenGFX()
	{
		ChickenGFX g = Build.Obj<ChickenGFX>("ChickenGFX");
		g.menuAnimName = "PouletMenu";
		g.homeMenuLocalPosition = new Vector3(0f, -1f, 0f);
		g.homeMenuLocalEulerAngles = new Vector3(0f, 160f, 0f);
		g.customizationMenuLocalPosition = new Vector3(2f, -1f, -2f);
		g.customizationMenuLocalEulerAngles = new Vector3(0f, 200f, 0f);
		g.customizationMenuLocalScale = 1.3f * Vector3.one;
		g.geneseParticlesPrefab = Build.Prefab("GeneseParticles");
	}

	// ---------------------------------------------------------------- species tree

	static void BootSpeciesTree()
	{
		SpeciesTree t = Build.Obj<SpeciesTree>("SpeciesTree");
		t.speciesTreeAssetBundleName = "SpeciesTreeSetup";
		t.treePosOffset = new Vector3(0f, -4f, 0f);
		t.speciesIconeSize = 1f;

		// the setup bundle: the species with their gameplay setups, completed by the tree's XML
		GameObject setupPrefab = Build.Prefab("SpeciesTreeSetup");
		SpeciesTreeSetup setup = setupPrefab.AddComponent<SpeciesTreeSetup>();
		setup.speciesTreeSetupXML = Build.Resource("SPECIES_TREE_SETUP.xml");
		setup.baseSpecies = "base";
		setup.listSpecies = new List<SpeciesTreeSetup.Species>();
		foreach (string name in speciesNames)
		{
			SpeciesTreeSetup.Species species = new SpeciesTreeSetup.Species();
			species.name = name;
			species.parents = new List<int>();
			species.gameplaySetupXML = Build.Resource("SPECIES_GAMEPLAY_" + name + ".xml");
			species.iconePrefab = Build.Prefab("icone_" + name);
			species.iconeBlackPrefab = Build.Prefab("iconeBlack_" + name);
			species.pixPrefab = Build.Prefab("pix_" + name);
			setup.listSpecies.Add(species);
		}
		AssetBundle.Serve("SpeciesTreeSetup.txt", setupPrefab);
	}

	// ---------------------------------------------------------------- market items

	// A market item on its own object under its manager.
	static T BootItem<T>(MarketItemsManager manager, string category, string name, MarketItem.PAYTYPE payType, int cost, int gain, int order) where T : MarketItem
	{
		T item = BootItemOn<T>(Build.Obj(category + "_" + name, manager.gameObject), category, name, payType, cost, gain, order);
		manager.items.Add(item);
		return item;
	}

	// A market item on go; its texts are the LANG codes ITEM_<category>_<name> and ITEM_<category>_<name>_DESCR.
	static T BootItemOn<T>(GameObject go, string category, string name, MarketItem.PAYTYPE payType, int cost, int gain, int order) where T : MarketItem
	{
		T item = go.AddComponent<T>();
		item.category = category;
		item.name = name;
		item.friendlyNameLANGCode = "ITEM_" + category + "_" + name;
		item.descrLANGCode = "ITEM_" + category + "_" + name + "_DESCR";
		item.payType = payType;
		item.cost = cost;
		item.gain = gain;
		item.orderingIndex = order;
		item.iconePix = Build.Picture();
		item.iconeCurrency = Build.Picture();
		return item;
	}

	static void BootCredits()
	{
		CreditsManager m = Build.Obj<CreditsManager>("CreditsManager");
		m.initCredits = 1000;
		m.initDnaStrand = 15;

		Credit c = BootItem<Credit>(m, "CREDITS", "CREDITS_1000", MarketItem.PAYTYPE.inApp, 0, 1000, 0);
		c.inAppProductCode = "credits_1000";
		c.doNotDisplayRemainingQty = true;
		c = BootItem<Credit>(m, "CREDITS", "CREDITS_5000", MarketItem.PAYTYPE.inApp, 0, 5000, 1);
		c.inAppProductCode = "credits_5000";
		c.doNotDisplayRemainingQty = true;
		c = BootItem<Credit>(m, "CREDITS", "ADN_COIN", MarketItem.PAYTYPE.adn, 10, 500, 2);
		c.doNotDisplayRemainingQty = true;
		c = BootItem<Credit>(m, "DNA", "COIN_ADN", MarketItem.PAYTYPE.credits, 1000, 10, 0);
		c.doNotDisplayRemainingQty = true;
		c = BootItem<Credit>(m, "DOUBLERS", "ADN_X2", MarketItem.PAYTYPE.inApp, 0, 1, 0);
		c.inAppProductCode = "adn_x2";
		c.oneTimeBuy = true;
		c = BootItem<Credit>(m, "DOUBLERS", "COINS_X2", MarketItem.PAYTYPE.inApp, 0, 1, 1);
		c.inAppProductCode = "coins_x2";
		c.oneTimeBuy = true;
	}

	static void BootBonuses()
	{
		BonusManager m = Build.Obj<BonusManager>("BonusManager");
		BootBonus(m, "START_BONUSES", "ADN_X2", 300, Bonus.TIME_PLACEMENT.start, 0);
		BootBonus(m, "START_BONUSES", "COINS_X2", 300, Bonus.TIME_PLACEMENT.start, 1);
		BootBonus(m, "START_BONUSES", "CHICKS_X2", 200, Bonus.TIME_PLACEMENT.start, 2);
		BootBonus(m, "START_BONUSES", "CHICKS_START", 250, Bonus.TIME_PLACEMENT.start, 3);
		BootBonus(m, "START_BONUSES", "HEADSTART", 500, Bonus.TIME_PLACEMENT.start, 4);
		BootBonus(m, "DEATH_BONUSES", "CHICK_LAST_CHANCE", 400, Bonus.TIME_PLACEMENT.death, 0);
		// the skip-mission bonuses take their descriptions from the current missions (no LANG code)
		for (int i = 1; i <= 3; i++)
		{
			Bonus skip = BootItem<Bonus>(m, "SKIP_MISSIONS", "SKIP_MISSION_" + i, MarketItem.PAYTYPE.credits, 1000, 1, i);
			skip.descrLANGCode = string.Empty;
			skip.oneTimeBuy = true;
			skip.inGameBonus = false;
		}
	}

	static void BootBonus(BonusManager m, string category, string name, int cost, Bonus.TIME_PLACEMENT timePlacement, int order)
	{
		Bonus b = BootItem<Bonus>(m, category, name, MarketItem.PAYTYPE.credits, cost, 1, order);
		b.inGameBonus = true;
		b.timePlacement = timePlacement;
	}

	static void BootUpgrades()
	{
		UpgradeManager m = Build.Obj<UpgradeManager>("UpgradeManager");
		string[] names = { "MAGNET", "EXTRA_TIME_MAGNET", "GLIDER", "EXTRA_TIME_GLIDER", "ROBOT", "EXTRA_TIME_ROBOT", "MUD" };
		int[] costs = { 500, 1500, 500, 1500, 800, 2000, 1000 };
		for (int i = 0; i < names.Length; i++)
			BootItem<Upgrade>(m, "POWERUPS", names[i], MarketItem.PAYTYPE.credits, costs[i], 1, i).oneTimeBuy = true;
	}

	// Accessories are downloaded as bundles "<category>_<name>_ACCESSORY.txt"; each one's model goes on a bone.
	static void BootAccessories()
	{
		AccessoriesManager m = Build.Obj<AccessoriesManager>("AccessoriesManager");
		BootAccessory(m, "HATS", "TOPHAT", 500, false, "Bone_Head", null, 0);
		BootAccessory(m, "HATS", "CAP", 300, false, "Bone_Head", null, 1);
		BootAccessory(m, "HATS", "CROWN", 0, true, "Bone_Head", "Bone_Crest", 2);
		BootAccessory(m, "GLASSES", "SUNGLASSES", 400, false, "Bone_Head", null, 0);
	}

	static void BootAccessory(AccessoriesManager m, string category, string name, int cost, bool isReward, string bone, string bonesScaleZero, int order)
	{
		string bundleName = category + "_" + name + "_ACCESSORY.txt";
		Accessory a = BootItemOn<Accessory>(Build.Prefab(category + "_" + name), category, name, MarketItem.PAYTYPE.credits, cost, 1, order);
		a.oneTimeBuy = true;
		a.isReward = isReward;
		a.instances = new List<Accessory.Instance> { new Accessory.Instance {
			parent = bone, bonesScaleZero = bonesScaleZero, localPos = new Vector3(0f, 0.3f, 0f), localScale = Vector3.one, goPrefab = Build.Prefab("model_" + name) } };
		AssetBundle.Serve(bundleName, a.gameObject);
		m.listOfAccessoryFileName.Add(bundleName);
	}

	static void BootPackages()
	{
		PackageManager m = Build.Obj<PackageManager>("PackageManager");
		Package p = BootItem<Package>(m, "PACKAGES", "STARTER_PACK", MarketItem.PAYTYPE.adn, 20, 1, 0);
		p.bonuses.Add(new Package.Content { itemName = "HEADSTART", qty = 2 });
		p.bonuses.Add(new Package.Content { itemName = "CHICKS_START", qty = 2 });
		p.upgrades.Add(new Package.Content { itemName = "MAGNET", qty = 1 });
		p.doNotDisplayRemainingQty = true;

		// the rewards of the mission sets (RewardManager), not sold
		p = BootItem<Package>(m, "REWARDS", "REWARD_SMALL", MarketItem.PAYTYPE.credits, 0, 1, 0);
		p.notToBeSold = true;
		p.credits = 200;
		p = BootItem<Package>(m, "REWARDS", "REWARD_MEDIUM", MarketItem.PAYTYPE.credits, 0, 1, 1);
		p.notToBeSold = true;
		p.credits = 500;
		p.dna = 5;
		p.bonuses.Add(new Package.Content { itemName = "HEADSTART", qty = 1 });
		p = BootItem<Package>(m, "REWARDS", "REWARD_BIG", MarketItem.PAYTYPE.credits, 0, 1, 2);
		p.notToBeSold = true;
		p.credits = 1000;
		p.dna = 20;
		p.accessories.Add(new Package.Content { itemName = "CROWN", qty = 1 });
	}

	// ---------------------------------------------------------------- medals

	static void BootMedals()
	{
		MedalsManager m = Build.Obj<MedalsManager>("MedalsManager");
		m.nMaxMedals = 16;
		m.medal3DMaterial = Build.Material("medal3D");
		m.medalGUIMaterial = Build.Material("medalGUI");
		m.medalMapTileSize = new Vector2(4f, 4f);
	}
}

// Loads sceneName once the persistent managers are ready (see Scenes.ManagersReadyOrLoadWhenReady).
public class LoadWhenManagersReady : MonoBehaviour
{
	public string sceneName;

	IEnumerator Start()
	{
		while (!SpeciesTree.manager || !SpeciesTree.manager.isReady)
			yield return null;
		Application.LoadLevel(sceneName);
	}
}
