// The objects that live through every scene (the DontDestroyOnLoad managers of src), with the inspector values they
// need: created where the game expects them and once. PersistentManagers() runs at the start of every scene builder
// and creates only the managers that are absent, so the game can be started from any scene. The asset bundles that
// the managers download (chicken body and parts, species tree setup, accessories) are served by file name.
// Every server address starts with serverUrl, in this one place.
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

	// The chicken's skeleton (base body bundle "pouletall.txt"): each bone with its parent. Accessories and the run's
	// effects are attached to these bones by name.
	public static readonly string[,] chickenBones = {
		{ "Bone_Root", null }, { "Bone_Body", "Bone_Root" }, { "Bone_Neck", "Bone_Body" }, { "Bone_Head", "Bone_Neck" },
		{ "Bone_Beak", "Bone_Head" }, { "Bone_Crest", "Bone_Head" }, { "Bone_EyeL", "Bone_Head" }, { "Bone_EyeR", "Bone_Head" },
		{ "Bone_WingL", "Bone_Body" }, { "Bone_WingR", "Bone_Body" }, { "Bone_Tail", "Bone_Body" },
		{ "Bone_LegL", "Bone_Root" }, { "Bone_FootL", "Bone_LegL" }, { "Bone_LegR", "Bone_Root" }, { "Bone_FootR", "Bone_LegR" } };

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
		if (!FacebookCustomManager.manager) BootFacebook();
		if (!GameCenterCustomManager.manager) Build.Obj<GameCenterCustomManager>("GameCenterCustomManager").leaderboardID = "chickenrun.distance";
		if (!StoreKitCustomManager.manager) BootStoreKit();
		if (!InAppPurchaseTracking.manager) BootTracking();
		if (!UrbanAirship.manager) BootPush();
		if (!GameParameters.manager) BootGameParameters();
		if (!SocialNetworkDALTELIXManager.manager) BootSocial();
		if (!GarlezoManager.manager) BootGarlezo();
		if (!AsyncSceneLoader.manager) Build.Obj<AsyncSceneLoader>("AsyncSceneLoader").loadingSceneName = "LoadingScene";
		if (!ManageAssetBundles.manager) BootAssetBundles();
		if (!CreditsManager.manager) BootCredits();
		if (!BonusManager.manager) BootBonuses();
		if (!UpgradeManager.manager) BootUpgrades();
		if (!AccessoriesManager.manager) BootAccessories();
		if (!PackageManager.manager) BootPackages();
		if (!SpeciesTree.manager) BootSpeciesTree();
		if (!CharacterCustomization.manager) Build.Obj<CharacterCustomization>("CharacterCustomization").bodyParts = chickenBodyParts;
		if (!ChickenGFX.manager) BootChickenGFX();
		if (!MissionsManager.manager) BootMissions();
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
		s.isBeta = false;
		s.appBetaVersion = "0.9";
		s.targetFrameRate = 30;
		s.urlOtherGames = serverUrl + "moregames/";
		s.moreGamesParametersString = "?from=chickenrun";
		s.hmacMd5Key = signingKey;
	}

	static void BootOptions()
	{
		OptionsManager o = Build.Obj<OptionsManager>("OptionsManager");
		foreach (string name in new[] { "MUSIC", "SOUNDS", "AMBIENT_SOUND", "VOICE" })
			o.options.Add(new OptionsManager.OPTION { name = name });
	}

	static void BootStatistics()
	{
		StatisticsManager s = Build.Obj<StatisticsManager>("StatisticsManager");
		s.txtStats = Build.Resource("STATS.txt");
		s.txtUserStatsCodes = Build.Resource("USER_STATS.txt");
	}

	static void BootFacebook()
	{
		FacebookCustomManager f = Build.Obj<FacebookCustomManager>("FacebookCustomManager");
		f.dontDestroyOnLoad = true;
		f.initAtStart = true;
		f.facebookConnectWindow_PrefabCode = "FACEBOOK_CONNECT_WINDOW";
		f.waitingTimeBetweenChecks = 1f;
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
		t.hmacMd5Key = signingKey;
	}

	static void BootPush()
	{
		UrbanAirship u = Build.Obj<UrbanAirship>("UrbanAirship");
		u.environnement = UrbanAirship.ENVIRONNEMENT.dev;
		u.appKeyDev = "chickenrun-push-dev";
		u.appSecretDev = "chickenrun-push-dev-secret";
		u.baseUrlPushToken = serverUrl + "push/register";
		u.formatStringParametersPushToken = bootIdentityParameters + "&token={8}&hmac={9}";
		u.urlWebView = serverUrl + "push/webview";
		u.formatStringParametersForWebView = bootIdentityParameters;
		u.hmacMd5Key = signingKey;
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
		g.styleDebug = new GUIStyle();
		g.urlGarlezoAccessRequest = serverUrl + "garlezo/access";
		g.urlGarlezoDefaultScoreRequest = serverUrl + "garlezo/score";
		g.urlGarlezoDefaultInfoRequest = serverUrl + "garlezo/infos";
		g.formatStringParametersAccessRequest = bootIdentityParameters + "&hmac={8}";
		g.formatStringParametersConfigRequest = bootIdentityParameters + "&config={8}&hmac={9}";
		g.formatStringParametersScoreRequest = bootIdentityParameters + "&pseudo={8}&team={9}&score={10}&time={11}&hmac={12}";
		g.formatStringParametersLateScoreRequest = g.formatStringParametersScoreRequest;
		g.formatStringParametersInfosRequest = bootIdentityParameters + "&hmac={8}";
		g.hmacMd5Key = signingKey;
		g.defaultGarlezoTexts = new GarlezoManager.DefaultGarlezoTexts[] {
			new GarlezoManager.DefaultGarlezoTexts { lang = LANG.LANGUAGE.English, xml = Build.Resource("GARLEZO_TEXTS_English.xml") },
			new GarlezoManager.DefaultGarlezoTexts { lang = LANG.LANGUAGE.French, xml = Build.Resource("GARLEZO_TEXTS_French.xml") } };

		// the partner button that the manager adds to the home menu once the portal is active
		GameObject button = Build.Prefab("garlezoButton");
		button.AddComponent<BoxCollider>();
		button.AddComponent<MeshRenderer>();
		button.AddComponent<UIButton>();
		button.AddComponent<GarlezoMenuButton>();
		Build.Text(button, "label", "Challenges");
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
		m.retryDelay = 5f;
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
		Dictionary<string, Transform> bones = new Dictionary<string, Transform>();
		List<Transform> boneList = new List<Transform>();
		for (int i = 0; i < chickenBones.GetLength(0); i++)
		{
			string parent = chickenBones[i, 1];
			Transform bone = Build.Obj(chickenBones[i, 0], parent == null ? body.transform : bones[parent]).transform;
			bones.Add(chickenBones[i, 0], bone);
			boneList.Add(bone);
		}
		skin.bones = boneList.ToArray();
		AssetBundle.Serve("pouletall.txt", body);

		CharacterElementHolder database = ScriptableObject.CreateInstance<CharacterElementHolder>();
		database.name = "CharacterElementDatabase";
		database.content = new List<CharacterElement>();
		foreach (string part in chickenBodyParts)
			foreach (string species in speciesNames)
			{
				string elementName = "pouletall_" + part + "-" + species;
				GameObject variant = Build.Prefab(elementName);
				variant.AddComponent<SkinnedMeshRenderer>().sharedMaterial = Build.Material(elementName);
				AssetBundle.Serve(elementName + ".txt", variant);
				database.content.Add(new CharacterElement { name = elementName, bundleName = elementName + ".txt" });
			}
		AssetBundle.Serve(CharacterGenerator.DatabaseBundleName, database);
	}

	static void BootChickenGFX()
	{
		ChickenGFX g = Build.Obj<ChickenGFX>("ChickenGFX");
		g.characterBaseName = "pouletall";
		g.menuAnimName = "PouletMenu";
		g.rotateWithFingerSpeed = 0.5f;
		g.homeMenuLocalPosition = new Vector3(0f, -1f, 0f);
		g.homeMenuLocalEulerAngles = new Vector3(0f, 160f, 0f);
		g.customizationMenuLocalPosition = new Vector3(2f, -1f, -2f);
		g.customizationMenuLocalEulerAngles = new Vector3(0f, 200f, 0f);
		g.customizationMenuLocalScale = 1.3f * Vector3.one;
		GameObject particles = Build.Prefab("GeneseParticles");
		particles.AddComponent<ParticleSystem>();
		g.geneseParticlesPrefab = particles;
		g.geneseParticlesDistanceToCharacter = 1f;
		g.geneseParticlesDuration = 3f;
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
			species.iconePrefab = BootIcon("icone_" + name);
			species.iconeBlackPrefab = BootIcon("iconeBlack_" + name);
			species.pixPrefab = BootIcon("pix_" + name);
			species.mutantSkinTitleBlockPrefab = BootIcon("title_" + name);
			species.sound = Build.Clip("SPECIES_" + name, 1.5f);
			setup.listSpecies.Add(species);
		}
		AssetBundle.Serve("SpeciesTreeSetup.txt", setupPrefab);
	}

	static GameObject BootIcon(string name)
	{
		GameObject icon = Build.Prefab(name);
		icon.AddComponent<MeshRenderer>().sharedMaterial = Build.Material(name);
		icon.AddComponent<PackedSprite>();
		return icon;
	}

	// ---------------------------------------------------------------- market items

	static GameObject BootMarketManager<T>(string name, out T manager) where T : MarketItemsManager
	{
		GameObject go = Build.Obj(name);
		manager = go.AddComponent<T>();
		return go;
	}

	// A market item on its own object under its manager; its texts are the LANG codes ITEM_<category>_<name> and
	// ITEM_<category>_<name>_DESCR.
	static T BootItem<T>(MarketItemsManager manager, string category, string name, MarketItem.PAYTYPE payType, int cost, int gain, int order) where T : MarketItem
	{
		T item = Build.Obj<T>(category + "_" + name, manager.gameObject);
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
		manager.items.Add(item);
		return item;
	}

	static void BootCredits()
	{
		CreditsManager m;
		BootMarketManager("CreditsManager", out m);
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
		BonusManager m;
		BootMarketManager("BonusManager", out m);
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
		UpgradeManager m;
		BootMarketManager("UpgradeManager", out m);
		string[] names = { "MAGNET", "EXTRA_TIME_MAGNET", "GLIDER", "EXTRA_TIME_GLIDER", "ROBOT", "EXTRA_TIME_ROBOT", "MUD" };
		int[] costs = { 500, 1500, 500, 1500, 800, 2000, 1000 };
		for (int i = 0; i < names.Length; i++)
			BootItem<Upgrade>(m, "POWERUPS", names[i], MarketItem.PAYTYPE.credits, costs[i], 1, i).oneTimeBuy = true;
	}

	// Accessories are downloaded as bundles "<category>_<name>_ACCESSORY.txt"; each one's model goes on a bone.
	static void BootAccessories()
	{
		AccessoriesManager m;
		BootMarketManager("AccessoriesManager", out m);
		BootAccessory(m, "HATS", "TOPHAT", 500, false, "Bone_Head", null, 0);
		BootAccessory(m, "HATS", "CAP", 300, false, "Bone_Head", null, 1);
		BootAccessory(m, "HATS", "CROWN", 0, true, "Bone_Head", "Bone_Crest", 2);
		BootAccessory(m, "GLASSES", "SUNGLASSES", 400, false, "Bone_Head", null, 0);
	}

	static void BootAccessory(AccessoriesManager m, string category, string name, int cost, bool isReward, string bone, string bonesScaleZero, int order)
	{
		string bundleName = category + "_" + name + "_ACCESSORY.txt";
		GameObject model = Build.Prefab("model_" + name);
		model.AddComponent<MeshRenderer>().sharedMaterial = Build.Material(name);

		GameObject prefab = Build.Prefab(category + "_" + name);
		Accessory a = prefab.AddComponent<Accessory>();
		a.category = category;
		a.name = name;
		a.friendlyNameLANGCode = "ITEM_" + category + "_" + name;
		a.descrLANGCode = "ITEM_" + category + "_" + name + "_DESCR";
		a.payType = MarketItem.PAYTYPE.credits;
		a.cost = cost;
		a.gain = 1;
		a.oneTimeBuy = true;
		a.isReward = isReward;
		a.bodypart = "head";
		a.orderingIndex = order;
		a.iconePix = Build.Picture();
		a.iconeCurrency = Build.Picture();
		a.instances = new List<Accessory.Instance> { new Accessory.Instance {
			parent = bone, bonesScaleZero = bonesScaleZero, localPos = new Vector3(0f, 0.3f, 0f), localScale = Vector3.one, goPrefab = model } };
		AssetBundle.Serve(bundleName, prefab);
		m.listOfAccessoryFileName.Add(bundleName);
	}

	static void BootPackages()
	{
		PackageManager m;
		BootMarketManager("PackageManager", out m);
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

	// ---------------------------------------------------------------- missions, medals

	static void BootMissions()
	{
		MissionsManager m = Build.Obj<MissionsManager>("MissionsManager");
		m.txtMissions = Build.Resource("MISSIONS.txt");
		m.nCurrMissions = 3;
		m.nMissionsSetBigReward = 5;
		m.nMissionsSetMediumReward = 2;
		m.popupAchievementPrefabCode = "POPUP_ACHIEVEMENT";
	}

	static void BootMedals()
	{
		MedalsManager m = Build.Obj<MedalsManager>("MedalsManager");
		m.nMaxMedals = 16;
		m.medal3DMaterial = Build.Material("medal3D");
		m.medalGUIMaterial = Build.Material("medalGUI");
		m.medalMapTileSize = new Vector2(4f, 4f);
		m.medalSpriteUV = new Rect(0f, 0.75f, 0.25f, 0.25f);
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
