// The simple screens of the home menu, as the prefabs PrefabsManager hands out: options, partner popup, Facebook
// connect and scores windows, missions (menu popup, paper block, end-of-run popup, achievement toast), tip popup and
// welcome screen. Each holds just the children and components the code looks up or binds; its buttons call the
// screen's own methods, which hand back / home to Menu as the code does.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	// prefabs are assets: built once, kept across scene loads
	static Dictionary<string, GameObject> homePrefabs = new Dictionary<string, GameObject>();

	static void HomeAdd(List<PrefabsManager.PrefabEntry> prefabs, string code, Func<GameObject> build)
	{
		GameObject prefab;
		if (!homePrefabs.TryGetValue(code, out prefab) || prefab == null)
			homePrefabs[code] = prefab = build();
		prefabs.Add(new PrefabsManager.PrefabEntry { code = code, prefab = prefab });
	}

	// The home menu's screens (Menu scene).
	public static void AddHomeScreenPrefabs(List<PrefabsManager.PrefabEntry> prefabs)
	{
		HomeAdd(prefabs, "MENU_OPTIONS", HomeOptions);
		HomeAdd(prefabs, "MENU_GARLEZO", HomeGarlezoPopup);
		HomeAdd(prefabs, "FACEBOOK_CONNECT_WINDOW", HomeFacebookConnect);
		HomeAdd(prefabs, "FACEBOOK_SCORES_WINDOW", HomeFacebookScores);
		HomeAdd(prefabs, "FACEBOOK_SCORE_LIST_ITEM", HomeFacebookScoreItem);
		HomeAdd(prefabs, "EZGUI_MISSIONS_POPUP_MENU", HomeMissionsMenu);
		HomeAdd(prefabs, "TIP_POPUP", HomeTip);
		HomeAdd(prefabs, "MENU_WELCOME_SCREEN", HomeWelcome);
		AddMissionsPrefabs(prefabs);
	}

	// What the missions need in any scene (the game scene too): the paper block, the end-of-run missions popup and
	// the achievement toast that MissionsManager shows.
	public static void AddMissionsPrefabs(List<PrefabsManager.PrefabEntry> prefabs)
	{
		HomeAdd(prefabs, "MISSIONS_PAPERBLOCK", HomePaperBlock);
		HomeAdd(prefabs, "MISSIONS_POPUP", HomeMissionsPopup);
		HomeAdd(prefabs, "POPUP_ACHIEVEMENT", HomeAchievement);
	}

	static PackedSprite HomeSprite(GameObject parent, string name)
	{
		PackedSprite sprite = Build.Obj<PackedSprite>(name, parent);
		sprite.gameObject.AddComponent<MeshRenderer>().sharedMaterial = Build.Material(name);
		return sprite;
	}

	static GameObject HomeOptions()
	{
		GameObject p = Build.Prefab("MENU_OPTIONS");
		MenuOptions options = p.AddComponent<MenuOptions>();
		Build.Text(p, "title", "Options");
		options.sprTxtMusicState = Build.Text(p, "musicState");
		options.sprTxtSoundsState = Build.Text(p, "soundsState");
		Build.Button(p, "optionsMusicButton", options, "MusicButtonHasBeenHit");
		Build.Button(p, "optionsSoundButton", options, "SoundButtonHasBeenHit");
		Build.Button(p, "backButton", options, "BackButtonHasBeenHit");
		return p;
	}

	static GameObject HomeGarlezoPopup()
	{
		GameObject p = Build.Prefab("MENU_GARLEZO");
		GarlezoMenuPopup popup = p.AddComponent<GarlezoMenuPopup>();
		popup.sprTxtGarlezo = Build.Text(p, "text");
		Build.Button(p, "garlezoPageButton", popup, "GarlezoButtonHasBeenHit");
		Build.Button(p, "homeButton", popup, "HomeButtonHasBeenHit");
		return p;
	}

	static GameObject HomeFacebookConnect()
	{
		GameObject p = Build.Prefab("FACEBOOK_CONNECT_WINDOW");
		FacebookCustomManager_Window window = p.AddComponent<FacebookCustomManager_Window>();
		window.message = Build.Text(p, "message");
		window.facebookButton = Build.Button(p, "facebookButton", window, "FacebookButtonHasBeenHit").gameObject;
		window.homeButton = Build.Button(p, "homeButton", window, "HomeButtonHasBeenHit").gameObject;
		window.cancelButton = Build.Button(p, "cancelButton", window, "CancelButtonHasBeenHit").gameObject;
		return p;
	}

	static GameObject HomeFacebookScores()
	{
		GameObject p = Build.Prefab("FACEBOOK_SCORES_WINDOW");
		FacebookScoresWindow window = p.AddComponent<FacebookScoresWindow>();
		window.sprTxtTitle = Build.Text(p, "title", "Friends' scores");
		window.list = Build.Obj<UIScrollList>("list", p);
		window.list.itemSpacing = 1.2f;
		window.spiralWaitingGO = HomeSprite(p, "spiral").gameObject;
		Build.Button(p, "homeButton", window, "HomeButtonHasBeenHit");
		return p;
	}

	static GameObject HomeFacebookScoreItem()
	{
		GameObject p = Build.Prefab("FACEBOOK_SCORE_LIST_ITEM");
		p.AddComponent<UIListItemContainer>();
		HomeSprite(p, "icone");
		Build.Text(p, "name");
		Build.Text(p, "score");
		return p;
	}

	static GameObject HomeMissionsMenu()
	{
		GameObject p = Build.Prefab("EZGUI_MISSIONS_POPUP_MENU");
		MissionsPopup popup = p.AddComponent<MissionsPopup>();
		popup.paperBlockPosition = Build.Obj("paperBlockPosition", p).transform;
		popup.paperBlockLayerName = "gui";
		Build.Button(p, "backButton", popup, "BackButtonHasBeenHit");
		Build.Button(p, "homeButton", popup, "HomeButtonHasBeenHit");
		return p;
	}

	// The end-of-run popup: the paper block and an OK button that closes it.
	static GameObject HomeMissionsPopup()
	{
		GameObject p = Build.Prefab("MISSIONS_POPUP");
		MissionsPopup popup = p.AddComponent<MissionsPopup>();
		popup.paperBlockPosition = Build.Obj("paperBlockPosition", p).transform;
		popup.paperBlockLayerName = "gui";
		Build.Button(p, "okButton", popup, "OkButtonHasBeenHit");
		return p;
	}

	// The sheet of the current missions: set number, and per mission its text, progress, check and category logo.
	static GameObject HomePaperBlock()
	{
		GameObject p = Build.Prefab("MISSIONS_PAPERBLOCK");
		MissionsPaperBlock block = p.AddComponent<MissionsPaperBlock>();
		block.sprTxtExperiments = Build.Text(p, "experiments");
		block.sprTxtExperimentsSet = Build.Text(p, "experimentsSet");
		for (int i = 1; i <= 3; i++)
		{
			GameObject mission = Build.Obj("mission" + i, p, new Vector3(0f, -i, 0f));
			Build.Text(mission, "descr");
			Build.Text(mission, "progress");
			Build.Text(mission, "check", "done").gameObject.SetActive(false);
			Build.Text(mission, "logoCat1", "SKILL");
			Build.Text(mission, "logoCat2", "ENGAGE");
			Build.Text(mission, "logoCat3", "COLLECT");
			block.listMissionsGO.Add(mission);
		}
		return p;
	}

	static GameObject HomeAchievement()
	{
		GameObject p = Build.Prefab("POPUP_ACHIEVEMENT");
		PopupAchievement popup = p.AddComponent<PopupAchievement>();
		popup.durationInOut = 0.5f;
		popup.durationStay = 2.5f;
		popup.offsetStartPos = new Vector3(0f, 3f, 0f);
		popup.targetViewportPos = new Vector3(0.5f, 0.85f, 5f);
		popup.sprTxtText1 = Build.Text(p, "title", "Experiment complete!");
		popup.sprTxtText2 = Build.Text(p, "text");
		popup.sprIconeCheck = HomeSprite(p, "iconeCheck");
		popup.sprIconeSet = HomeSprite(p, "iconeSet");
		popup.meshRenderers = p.GetComponentsInChildren<MeshRenderer>();
		return p;
	}

	// A tip slides in from below the GUI camera's view; a tap on it opens the screen it names.
	static GameObject HomeTip()
	{
		GameObject p = Build.Prefab("TIP_POPUP");
		TipPopup tip = p.AddComponent<TipPopup>();
		tip.textMaxWidthNoIcon = 6f;
		tip.textMaxWidthIcon = 5f;
		tip.durationInOut = 0.5f;
		tip.offsetStartPos = new Vector3(0f, -3f, 0f);
		tip.targetViewportPos = new Vector3(0.5f, 0.15f, 5f);
		tip.sprIcone = HomeSprite(p, "icone");
		tip.sprTxtText = Build.Text(p, "text");
		UIButton button = Build.Button(p, "tipButton", tip, "TipHasBeenHit");
		tip.boxCollider = button.GetComponent<BoxCollider>();
		tip.meshRenderers = p.GetComponentsInChildren<MeshRenderer>();
		return p;
	}

	// Shown on the first start of a beta build; Menu points its home button at itself.
	static GameObject HomeWelcome()
	{
		GameObject p = Build.Prefab("MENU_WELCOME_SCREEN");
		Build.Text(p, "text", "Welcome to the beta of Chicken Run! Tell us what you think with the questionnaire.");
		Build.Button(p, "homeButton", null, "HomeButtonHasBeenHitFromWelcomeScreen");
		return p;
	}
}
