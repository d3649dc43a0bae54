// The splash scenes, the home menu and the loading scene, built in code with the project's components and the
// inspector values they need. "Garlezo" asks the partner portal for activation (GarlezoManager then loads the next
// scene); "Intersticiel" shows the interstitial ad (AdManager moves on after its display time or its time-out);
// "Menu" is the home menu; "LoadingScene" shows its picture while AsyncSceneLoader loads the target scene.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static void BuildGarlezo()
	{
		PersistentManagers();
		MenuSceneCamera("SplashCamera");
	}

	static void BuildIntersticiel()
	{
		PersistentManagers();
		MenuSceneCamera("SplashCamera");

		// the interstitial belongs to this scene; the manager and the other ads live on
		AdIntersticiel intersticiel = MenuAd<AdIntersticiel>("AdIntersticiel", AdManager.PLACEID.SplashScreen, new Rect(0f, 0f, 1f, 1f), Ad.PLACEMENT.CENTER);
		// Set after MenuAd returns, because MenuAd gives every ad a defaultDisplayTime of 10; the
		// interstitial keeps 3 instead.
		intersticiel.defaultDisplayTime = 3;
		// When an AdManager already exists, this whole block is skipped, so the manager, its three
		// other ads and the PubMaterialsManager are each built once however often the scene is
		// built.
		if (!AdManager.manager)
		{
			AdManager manager = Build.Obj<AdManager>("AdManager");
			manager.baseURL = serverUrl + "ads/request";
			// Sixteen numbered placeholders, {0} to {15}, one per query parameter of the ad
			// request.
			manager.formatStringParametersAdRequest = "?appId={0}&placeId={1}&v={2}&supportCategory={3}&subBucket={4}&udid={5}&w={6}&h={7}&adW={8}&adH={9}&lat={10}&lon={11}&lang={12}&k={13}&adFormat={14}&cnx={15}";
			manager.key = signingKey;
			manager.applicationID = "chickenrun";
			manager.version = "1.0";
			manager.supportCategory = AdManager.SUPPORTCATEGORY.App;
			manager.adFormat = "xml";
			manager.guistyleDebugInfo = new GUIStyle();
			// The static flag is read only here, when the manager is first built:
			// BuildAdManagerDebug sets it before loading this scene, and a manager that already
			// exists keeps the value it was built with.
			manager.displayDebugInfo = adManagerDisplayDebugInfo;
			manager.nDaysPixFileIsObsolete = 7;
			manager.timeNextAttemptWhenError = 30f;
			manager.limitTimeForIntersticielXMLRetrieval = 5f;
			manager.waitTextureAndroid = Build.Picture(8, 8);
			manager.texturesLoadingIcon = new Texture2D[] { Build.Picture(), Build.Picture(), Build.Picture() };
			manager.loadingIconSize = 64f;
			manager.adIntersticiel = intersticiel;
			// Each Rect is x, y, width, height: AdMenu's (0, 0.8, 1, 0.2) spans the full width
			// from 0.8 to 1.0 down, AdGameOver's from 0.7 to 1.0, and AdInGame's covers the
			// top-left quarter width by quarter height.
			manager.ads = new Ad[] {
				MenuAd<AdMenu>("AdMenu", AdManager.PLACEID.Menu, new Rect(0f, 0.8f, 1f, 0.2f), Ad.PLACEMENT.BOTTOM_CENTER),
				MenuAd<AdGameOver>("AdGameOver", AdManager.PLACEID.GameOver, new Rect(0f, 0.7f, 1f, 0.3f), Ad.PLACEMENT.BOTTOM_CENTER),
				MenuAd<AdInGame>("AdInGame", AdManager.PLACEID.InGame, new Rect(0f, 0f, 0.5f, 0.25f), Ad.PLACEMENT.CENTER) };

			// the in-world billboards of the game scene show the in-game ad through this material
			PubMaterialsManager pubs = Build.Obj<PubMaterialsManager>("PubMaterialsManager");
			// PUB_INGAME is the pubMaterialName the Main scene's billboard asks for, and adName
			// must equal the name of the AdInGame object built just above.
			pubs.pubMaterials = new List<PubMaterialsManager.PUBMATERIAL> {
				new PubMaterialsManager.PUBMATERIAL { name = "PUB_INGAME", adName = "AdInGame", material = Build.Material("pubInGame"), textureScale = Vector2.one } };
		}
	}

	/// <summary>
	/// The values every ad shares; callers change any of them after it returns, as the interstitial
	/// does with its display time. Each ad gets its own two GUIStyle objects rather than shared
	/// ones.
	/// </summary>
	static T MenuAd<T>(string name, AdManager.PLACEID placeID, Rect rect, Ad.PLACEMENT placement) where T : Ad
	{
		T ad = Build.Obj<T>(name);
		ad.placeID = placeID;
		ad.preferredRelRect = rect;
		ad.placement = placement;
		ad.defaultDisplayTime = 10;
		ad.minDisplayTime = 5f;
		ad.defaultMaxScale = 1f;
		ad.speedDisplayAd = 2f;
		ad.guistyleButtonPIX = new GUIStyle();
		ad.guistyleButtonTEXT = new GUIStyle();
		return ad;
	}

	static Camera MenuSceneCamera(string name)
	{
		Camera camera = Build.Obj<Camera>(name);
		// The MainCamera tag is what makes this camera Camera.main; DebugCamera and every splash,
		// loading and menu scene get their main camera this way.
		camera.gameObject.tag = "MainCamera";
		return camera;
	}

	static void BuildLoadingScene()
	{
		PersistentManagers();
		MenuSceneCamera("LoadingCamera");
		// Each of the four platform fields gets its own picture from Build.Picture().
		GUIDisplayPictureOnScreen picture = Build.Obj<GUIDisplayPictureOnScreen>("LoadingPicture");
		picture.textureIphone = Build.Picture();
		picture.textureIphone5 = Build.Picture();
		picture.textureIpad = Build.Picture();
		picture.textureAndroid = Build.Picture();
	}

	// ---------------------------------------------------------------- home menu

	static void BuildMenu()
	{
		PersistentManagers();
		// PersistentManagers must run first, since this check follows it; on false the method
		// returns before any of the menu exists, so everything below assumes true.
		if (!ManagersReadyOrLoadWhenReady("Menu"))
			return;

		// scene managers
		PrefabsManager prefabs = Build.Obj<PrefabsManager>("PrefabsManager");
		// The home screens and the menu screens go into the same prefabs list of one
		// PrefabsManager.
		AddHomeScreenPrefabs(prefabs.prefabs);
		AddMenuScreenPrefabs(prefabs.prefabs);
		MenuSounds();

		// cameras: the menu's (Camera.main), the GUI's and the species tree's (enabled by its screen)
		Camera mainCamera = MenuSceneCamera("MenuCamera");
		MenuCamera menuCamera = mainCamera.gameObject.AddComponent<MenuCamera>();
		menuCamera.laboGlassMaterial = Build.Material("laboGlass");
		Light lightHome = Build.Obj<Light>("LightHome");
		Light lightLabo = Build.Obj<Light>("LightLabo");
		menuCamera.allLights = new Light[] { lightHome, lightLabo };
		// The five setups differ only in position, field of view and lights: HOME and CUSTOM get
		// both lights, TIMEMACHINE and MISSIONS only the lab light, MARKET only the home light;
		// allLights lists both.
		menuCamera.listCameraSetups.Add(MenuCameraSetup("HOME", new Vector3(0f, 1f, -10f), 40f, lightHome, lightLabo));
		menuCamera.listCameraSetups.Add(MenuCameraSetup("TIMEMACHINE", new Vector3(-4f, 2f, -9f), 35f, lightLabo));
		menuCamera.listCameraSetups.Add(MenuCameraSetup("MARKET", new Vector3(4f, 1f, -9f), 40f, lightHome));
		menuCamera.listCameraSetups.Add(MenuCameraSetup("CUSTOM", new Vector3(2f, 0.5f, -6f), 30f, lightHome, lightLabo));
		menuCamera.listCameraSetups.Add(MenuCameraSetup("MISSIONS", new Vector3(0f, 1f, -8f), 40f, lightLabo));

		Camera cameraGUI = Build.Obj<Camera>("CameraGUI", null, new Vector3(0f, 0f, -20f));
		cameraGUI.orthographic = true;
		Camera cameraSpeciesTree = Build.Obj<Camera>("CameraSpeciesTree", null, new Vector3(0f, 0f, -30f));
		cameraSpeciesTree.orthographic = true;
		cameraSpeciesTree.enabled = false;

		// the professor
		Animation profAnimation = Build.Obj<Animation>("Prof", null, new Vector3(-3f, -1f, 2f));
		// Each name field below holds the exact string its clip is added under, so a name changed
		// on one side must be changed on the other.
		profAnimation.playAutomatically = false;
		ProfManager prof = profAnimation.gameObject.AddComponent<ProfManager>();
		prof.profAnimation = profAnimation;
		prof.idleAnimName = "ProfIdle";
		prof.eggFrontAnimName = "ProfEggFront";
		prof.eggBackAnimName = "ProfEggBack";
		prof.eggSideAnimName = "ProfEggSide";
		profAnimation.AddClip(Build.AnimClip("ProfIdle", 3f), "ProfIdle");
		profAnimation.AddClip(Build.AnimClip("ProfEggFront", 2f), "ProfEggFront");
		profAnimation.AddClip(Build.AnimClip("ProfEggBack", 1f), "ProfEggBack");
		profAnimation.AddClip(Build.AnimClip("ProfEggSide", 1.5f), "ProfEggSide");

		// the home menu
		GameObject menuGO = Build.Obj("Menu");
		Menu menu = menuGO.AddComponent<Menu>();
		menu.logo = Build.Obj("logo", menuGO).transform;
		menu.logoPosPub = new Vector3(0f, 3f, 0f);
		menu.logoPosNoPub = new Vector3(0f, 3.5f, 0f);
		menu.sprTxtCredits = Build.Text(menuGO, "credits");

		// The handler is passed as Menu's method name in a string, so renaming that Menu method
		// means changing this string too; the same holds for every button below.
		menu.playButtonGO = Build.Button(menuGO, "playButton", menu, "PlayButtonHasBeenHit").gameObject;
		Build.Sprite(menu.playButtonGO, "spiral");

		menu.listButtonsGO.Add(Build.Button(menuGO, "optionsButton", menu, "OptionsButtonHasBeenHit").gameObject);
		menu.listButtonsGO.Add(Build.Button(menuGO, "missionsButton", menu, "MissionsButtonHasBeenHit").gameObject);
		menu.listButtonsGO.Add(Build.Button(menuGO, "marketButton", menu, "MarketButtonHasBeenHit").gameObject);
		menu.listButtonsGO.Add(Build.Button(menuGO, "customizationButton", menu, "CustomizationButtonHasBeenHit").gameObject);
		UIButton speciesTree = Build.Button(menuGO, "speciesTreeButton", menu, "SpeciesTreeButtonHasBeenHit");
		menu.sprTxtNUnlockableMutants = Build.Text(speciesTree.gameObject, "dnaBadge");
		menu.listButtonsGO.Add(speciesTree.gameObject);
		menu.listButtonsGO.Add(Build.Button(menuGO, "facebookButton", menu, "FacebookButtonHasBeenHit").gameObject);
		menu.listButtonsGO.Add(Build.Button(menuGO, "musicButton", menu, "MusicButtonHasBeenHit").gameObject);
		menu.listButtonsGO.Add(Build.Button(menuGO, "soundButton", menu, "SoundButtonHasBeenHit").gameObject);
		menu.listButtonsGO.Add(Build.Button(menuGO, "moreGamesButton", menu, "MoreGamesButtonHasBeenHit").gameObject);
		// a beta build's questionnaire (Menu writes the beta version in "label2"; a release build destroys it)
		Build.Text(Build.Button(menuGO, "questionnaireButton", menu, "QuestionnaireButtonHasBeenHit").gameObject, "label2");

		// Same guard as the AdManager's: a TipsManager that already exists is kept and no second
		// one is built.
		if (!TipsManager.manager)
			MenuTips();
	}

	/// <summary>
	/// Ambient light, glass colour, orthographic size and swing are the same for every setup; the
	/// params array of lights is copied into a new List, so 0, 1 or 2 lights are all accepted.
	/// </summary>
	static MenuCamera.SetupCamera MenuCameraSetup(string name, Vector3 position, float fov, params Light[] lights)
	{
		MenuCamera.SetupCamera setup = new MenuCamera.SetupCamera();
		setup.name = name;
		setup.ambientLight = new Color(0.3f, 0.3f, 0.3f, 1f);
		setup.laboGlassMainColor = new Color(0.6f, 0.8f, 1f, 0.5f);
		setup.cameraPos = position;
		setup.cameraFov = fov;
		setup.cameraOrthoSize = 5f;
		setup.swingAmplitude = new Vector3(0.05f, 0.05f, 0f);
		setup.swingSpeed = new Vector3(0.5f, 0.7f, 0f);
		setup.lights = new List<Light>(lights);
		return setup;
	}

	// Music, ambience and sounds of the menus, each source following its option.
	static void MenuSounds()
	{
		SoundsManager sounds = Build.Obj<SoundsManager>("SoundsManager");
		// The music and the ambience sources both follow the MUSIC option; only the sound-effects
		// source follows SOUNDS.
		sounds.soundSources.Add(MenuSoundSource(sounds, SoundsManager.SOURCE_MUSIC, "MUSIC"));
		sounds.soundSources.Add(MenuSoundSource(sounds, SoundsManager.SOURCE_AMBIENT, "MUSIC"));
		sounds.soundSources.Add(MenuSoundSource(sounds, SoundsManager.SOURCE_SOUNDS, "SOUNDS"));
		// Twelve short sounds built with a clip argument of 1; the three music and ambience codes
		// in the next loop get 60 instead.
		string[] codes = { "MENU_OK", "MENU_RETURN", "MARKET_BUY", "MENU_DISCOVER_NEW_SPECIES",
			"EGG_CRACK1", "EGG_CRACK2", "EGG_CRACK3", "EGG_CRACK4", "EGG_CRACK5", "EGG_PROF1", "EGG_PROF2", "EGG_PROF3" };
		foreach (string code in codes)
			sounds.sounds.Add(new SoundsManager.Sound { code = code, clip = Build.Clip(code, 1f) });
		foreach (string code in new[] { "MENU_MUSIC", "MENU_AMBIANT", "MENU_MUSIC_EGG" })
			sounds.sounds.Add(new SoundsManager.Sound { code = code, clip = Build.Clip(code, 60f) });
	}

	static SoundsManager.SoundSource MenuSoundSource(SoundsManager sounds, string name, string optionName)
	{
		// Each source sits on its own child of the SoundsManager object, named after the source.
		return new SoundsManager.SoundSource { name = name, source = MainKit.Audio(Build.Obj(name, sounds.gameObject)), optionName = optionName };
	}

	// The tips of the home menu, each naming the Menu method that opens the screen it speaks of.
	static void MenuTips()
	{
		TipsManager tips = Build.Obj<TipsManager>("TipsManager");
		// The first tip waits 8 and each later one 20, while each tip stays 6, so one tip is gone
		// before the next comes.
		tips.delayFirstTip = 8f;
		tips.delayNextTips = 20f;
		string[,] list = {
			{ "TIP_MARKET", "MarketButtonHasBeenHit" },
			{ "TIP_SPECIES_TREE", "SpeciesTreeButtonHasBeenHit" },
			{ "TIP_MISSIONS", "MissionsButtonHasBeenHit" },
			{ "TIP_CUSTOMIZATION", "CustomizationButtonHasBeenHit" } };
		// GetLength(0) counts the rows, here 4; column 0 is both the tip object's name and its
		// text code, column 1 the Menu method name.
		for (int i = 0; i < list.GetLength(0); i++)
		{
			Tip tip = Build.Obj<Tip>(list[i, 0], tips.gameObject);
			tip.textLANGCode = list[i, 0];
			tip.durationStay = 6f;
			tip.methodToInvoke = list[i, 1];
			tips.tips.Add(tip);
		}
	}
}
