// The simple screens of the home menu, as the prefabs PrefabsManager hands out: options, partner popup, Facebook
// connect and scores windows, missions (menu popup, paper block, end-of-run popup, achievement toast), tip popup and
// welcome screen. Each holds just the children and components the code looks up or binds; its buttons call the
// screen's own methods, which hand back / home to Menu as the code does.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	// A PrefabsManager entry: the prefab under its code.
	static void AddPrefab(List<PrefabsManager.PrefabEntry> prefabs, string code, Func<GameObject> build)
	{
		prefabs.Add(new PrefabsManager.PrefabEntry { code = code, prefab = Build.Cached(code, build) });
	}

	// The home menu's screens (Menu scene).
	public static void AddHomeScreenPrefabs(List<PrefabsManager.PrefabEntry> prefabs)
	{
		AddPrefab(prefabs, "MENU_OPTIONS", HomeOptions);
		AddPrefab(prefabs, "MENU_GARLEZO", HomeGarlezoPopup);
		AddPrefab(prefabs, "FACEBOOK_CONNECT_WINDOW", HomeFacebookConnect);
		AddPrefab(prefabs, "FACEBOOK_SCORES_WINDOW", HomeFacebookScores);
		AddPrefab(prefabs, "FACEBOOK_SCORE_LIST_ITEM", HomeFacebookScoreItem);
		AddPrefab(prefabs, "EZGUI_MISSIONS_POPUP_MENU", () => HomeMissions("EZGUI_MISSIONS_POPUP_MENU",
			"backButton", "BackButtonHasBeenHit", "homeButton", "HomeButtonHasBeenHit"));
		AddPrefab(prefabs, "TIP_POPUP", HomeTip);
		AddPrefab(prefabs, "MENU_WELCOME_SCREEN", HomeWelcome);
		AddMissionsPrefabs(prefabs);
	}

	// What the missions need in any scene (the game scene too): the paper block, the end-of-run missions popup and
	// the achievement toast that MissionsManager shows.
	public static void AddMissionsPrefabs(List<PrefabsManager.PrefabEntry> prefabs)
	{
		AddPrefab(prefabs, "MISSIONS_PAPERBLOCK", HomePaperBlock);
		AddPrefab(prefabs, "MISSIONS_POPUP", () => HomeMissions("MISSIONS_POPUP", "okButton", "OkButtonHasBeenHit"));
		AddPrefab(prefabs, "POPUP_ACHIEVEMENT", HomeAchievement);
	}

	static GameObject HomeOptions()
	{
		GameObject p = Build.Prefab("MENU_OPTIONS");
		MenuOptions options = p.AddComponent<MenuOptions>();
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
		window.sprTxtTitle = Build.Text(p, "title");
		window.list = Build.Obj<UIScrollList>("list", p);
		window.list.itemSpacing = 1.2f;
		window.spiralWaitingGO = Build.Obj("spiral", p);
		Build.Button(p, "homeButton", window, "HomeButtonHasBeenHit");
		return p;
	}

	static GameObject HomeFacebookScoreItem()
	{
		GameObject p = Build.Prefab("FACEBOOK_SCORE_LIST_ITEM");
		p.AddComponent<UIListItemContainer>();
		Build.Sprite(p, "icone");
		Build.Text(p, "name");
		Build.Text(p, "score");
		return p;
	}

	// A missions popup (the menu's, with back and home; the end-of-run one, with OK): the paper block's place and
	// its buttons, given as name / MissionsPopup method pairs.
	static GameObject HomeMissions(string code, params string[] buttonsAndMethods)
	{
		GameObject p = Build.Prefab(code);
		MissionsPopup popup = p.AddComponent<MissionsPopup>();
		popup.paperBlockPosition = Build.Obj("paperBlockPosition", p).transform;
		popup.paperBlockLayerName = "gui";
		for (int i = 0; i + 1 < buttonsAndMethods.Length; i += 2)
			Build.Button(p, buttonsAndMethods[i], popup, buttonsAndMethods[i + 1]);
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
		popup.sprTxtText2 = Build.Text(p, "text");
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
		tip.sprIcone = Build.Sprite(p, "icone");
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
		Build.Button(p, "homeButton", null, "HomeButtonHasBeenHitFromWelcomeScreen");
		return p;
	}
}
