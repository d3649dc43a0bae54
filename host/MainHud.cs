// The run's screens under the GUI camera (HUDManager's parent, far above the run so that the buttons' colliders
// are never in the chicken's way): the HUD (distance, coins, DNA and their x2/x4 marks, new record, pause
// button), the pause screen (resume, restart, quit, sound and music switches, the missions' place), the 3-2-1
// countdown, the end screen (distance, best, coins and DNA of the run and in total, missions, and its buttons
// home / market / species tree / replay / missions), the tutorial screens, the power-up announcements; the
// start / death bonus buttons (PowerUpConsommableScreenManager) and the friends' scores on the distance line.
using System.Collections.Generic;
using UnityEngine;
using K = MainKit;

/// <summary>
/// Everything here hangs under the camera that GuiCamera returns: Hud, Bonuses and FriendsScores
/// each parent their root to it, so the camera must be built first and passed in. Every screen
/// except the HUD and the countdown starts inactive.
/// </summary>
public static class MainHud
{
	public static Camera GuiCamera()
	{
		// An orthographic size of 10 shows 10 units above and below the centre, so the y positions
		// used below, from 9 at the top down to -7, all fall inside the view.
		Camera camera = Build.Obj<Camera>("CameraGUI", null, new Vector3(0, 1000, 0));
		camera.orthographic = true;
		camera.orthographicSize = 10;
		return camera;
	}

	static LeftIconWithText Counter(GameObject parent, string name, Vector3 position)
	{
		// K.Add fills the counter's serialized fields the way a scene file would before
		// sprTxtLabel is set. The label is a child named after the counter, for example
		// "CoinsCount", and starts at "0".
		LeftIconWithText counter = K.Add<LeftIconWithText>(name, parent, position);
		counter.sprTxtLabel = Build.Text(counter.gameObject, name + "Count", "0");
		return counter;
	}

	static GameObject Mark(GameObject parent, string name, string text, Vector3 position)
	{
		// The returned object, not its text, is what the manager stores, so showing or hiding a
		// mark switches its text with it.
		GameObject go = Build.Obj(name, parent, position);
		Build.Text(go, name + "Text", text);
		return go;
	}

	public static HUDManager Hud(Camera guiCamera)
	{
		// The root sits 10 units along the camera's view axis, in front of its near plane. Bonuses
		// and FriendsScores use 9, which puts them one unit nearer.
		GameObject root = Build.Obj("HUDManager", guiCamera.gameObject, new Vector3(0, 0, 10));
		HUDManager hud = K.Add<HUDManager>(root);

		// HUD
		GameObject hudParent = Build.Obj("HUD", root);
		hud.hudParent_GameObject = hudParent;
		hud.hud_distanceValue = Build.Text(hudParent, "DistanceValue", "0 m");
		// Build.Text places the text at its parent's origin, so its position is set afterwards.
		hud.hud_distanceValue.transform.localPosition = new Vector3(0, 9, 0);
		hud.hud_collectibles = Counter(hudParent, "Coins", new Vector3(-12, 9, 0));
		hud.hud_collectiblesMultiplier_x2 = Mark(hudParent, "CoinsX2", "x2", new Vector3(-9, 9, 0));
		// The x2 and x4 marks share one position, (-9, 9), and would overlap if both were shown.
		hud.hud_collectiblesMultiplier_x4 = Mark(hudParent, "CoinsX4", "x4", new Vector3(-9, 9, 0));
		hud.hud_dnaStrand_GameObject = Build.Obj("DnaStrand", hudParent, new Vector3(-12, 8, 0));
		// The DNA counter sits at the origin of its own holder, so moving or hiding
		// hud_dnaStrand_GameObject moves or hides the counter too.
		hud.hud_dnaStrand = Counter(hud.hud_dnaStrand_GameObject, "Dna", Vector3.zero);
		hud.hud_dnaStrandMultiplier_x2 = Mark(hudParent, "DnaX2", "x2", new Vector3(-9, 8, 0));
		hud.hud_dnaStrandMultiplier_x4 = Mark(hudParent, "DnaX4", "x4", new Vector3(-9, 8, 0));
		hud.hud_NewHighscoreHighlight = Mark(hudParent, "HudNewHighscore", "New record!", new Vector3(0, 8, 0));
		hud.hud_NewHighscoreHighlight.SetActive(false);
		// The pause button is a child of root rather than of the HUD object, so hiding
		// hudParent_GameObject leaves it in place.
		hud.pauseGameButton_GameObject = Build.Button(root, "Pause", hud, "PauseGameButtonPressed").gameObject;
		hud.pauseGameButton_GameObject.transform.localPosition = new Vector3(12, 9, 0);

		// pause screen
		GameObject pause = Build.Obj("PauseScreen", root);
		hud.pauseScreen = pause;
		Build.Button(pause, "Resume", hud, "ResumeGameButtonPressed");
		Build.Button(pause, "Restart", hud, "RestartGameButtonPressed");
		Build.Button(pause, "Quit", hud, "QuitGameButtonPressed");
		// Each switch's On and Off buttons call the same handler, so a tap on either one goes
		// through a single method.
		hud.muteSoundButton_Active = Build.Button(pause, "SoundOn", hud, "MuteSoundButtonPressed");
		hud.muteSoundButton_Inactive = Build.Button(pause, "SoundOff", hud, "MuteSoundButtonPressed");
		hud.muteMusicButton_Active = Build.Button(pause, "MusicOn", hud, "MuteMusicButtonPressed");
		hud.muteMusicButton_Inactive = Build.Button(pause, "MusicOff", hud, "MuteMusicButtonPressed");
		// This code must match an entry that PrefabsManager holds. Prefabs, at the end of this
		// class, adds the missions entries.
		hud.prefabCodeForMissionsPaperBlock = "MISSIONS_PAPERBLOCK";
		hud.missionsPaperBlock_Placeholder = Build.Obj("MissionsPlaceholder", pause, new Vector3(6, 0, 0)).transform;
		pause.SetActive(false);

		// countdown
		hud.countdownScreen = Build.Obj("Countdown", root);
		// The label starts with empty text.
		hud.countdownLabel = Build.Text(hud.countdownScreen, "CountdownLabel");

		// end screen
		GameObject end = Build.Obj("EndGameScreen", root);
		hud.endGameScreen = end;
		hud.endGameScreen_currentGameScoreValue = Build.Text(end, "Distance");
		hud.endGameScreen_highscoreValue = Build.Text(end, "BestDistance");
		hud.endGameScreen_MissionsProgress = Build.Text(end, "MissionsProgress");
		hud.endGameScreen_currentGameCollectibles = Counter(end, "GameCoins", new Vector3(-6, 2, 0));
		hud.endGameScreen_currentGameDnaStrand = Counter(end, "GameDna", new Vector3(-6, 1, 0));
		hud.endGameScreen_totalCollectibles = Counter(end, "TotalCoins", new Vector3(6, 2, 0));
		hud.endGameScreen_totalDnaStrand = Counter(end, "TotalDna", new Vector3(6, 1, 0));
		hud.endGameScreen_highlightSpeciesTree = Build.Obj("SpeciesTreeHighlight", end);
		hud.endGameScreen_highlightSpeciesTree_NumberOfMutantsLabel = Build.Text(hud.endGameScreen_highlightSpeciesTree, "MutantsToUnlock");
		hud.endGameScreen_NewHighscoreHighlight = Mark(end, "NewHighscore", "New record!", new Vector3(0, 4, 0));
		hud.endGameScreen_poulet_Placeholder = Build.Obj("ChickenPlaceholder", end, new Vector3(0, -2, 0)).transform;
		// This must match the idle clip's name in MainChicken.Animations, which is also "idle".
		hud.endGameScreen_poulet_AnimationClipName = "idle";
		Build.Button(end, "Home", hud, "HomeButtonPressed");
		Build.Button(end, "Market", hud, "MarketButtonPressed");
		Build.Button(end, "SpeciesTree", hud, "SpeciesTreeButtonPressed");
		Build.Button(end, "Replay", hud, "ReplayButtonPressed");
		Build.Button(end, "Missions", hud, "ShowMissionsAfterGameOverButtonPressed");
		end.SetActive(false);

		// tutorial screens: slide in, the OK button lets the run go on
		foreach (KeyValuePair<TutorialManager.TutorialID, string> step in MainLevels.tutorialPatterns)
		{
			// There is one screen per entry of MainLevels.tutorialPatterns, four in all, each
			// keyed by the same id as its pattern and named like "Tutorial_JUMP".
			HUDManager.TutorialScreen screen = new HUDManager.TutorialScreen();
			screen.tutorialId = step.Key;
			screen.tutorialScreen = TutorialScreen(root, hud, "Tutorial_" + step.Key, TutorialText(step.Key));
			hud.tutorialScreens.Add(screen);
		}
		// This screen is built the same way but is not added to tutorialScreens. It is kept only
		// as a Transform.
		hud.bonusesAtStart_TutorialScreen = TutorialScreen(root, hud, "Tutorial_BONUSES_AT_START", "Use your bonuses: tap them now!").transform;

		// power-up announcements: big stretched title and the woman coming from the bottom right
		hud.powerUpBigText_Annonce = K.Ash(root);
		// This is the same spot, (10, -7), where BigText places each power-up's own woman object.
		hud.powerUpBigText_Woman_BottomRightPlaceholder = Build.Obj("WomanPlaceholder", root, new Vector3(10, -7, 0)).transform;
		// Each call fills three fields at once through its out parameters: the title, its stretch
		// manager and its woman.
		hud.powerUpBigText_StinkingMud = BigText(root, "BigText_StinkingMud", out hud.powerUpBigText_StinkingMud_SpriteTextStretchManager, out hud.powerUpBigText_StinkingMud_Woman);
		hud.powerUpBigText_Chickenator = BigText(root, "BigText_Chickenator", out hud.powerUpBigText_Chickenator_SpriteTextStretchManager, out hud.powerUpBigText_Chickenator_Woman);
		hud.powerUpBigText_MoonGravity = BigText(root, "BigText_MoonGravity", out hud.powerUpBigText_MoonGravity_SpriteTextStretchManager, out hud.powerUpBigText_MoonGravity_Woman);
		hud.powerUpBigText_MagneticChicken = BigText(root, "BigText_MagneticChicken", out hud.powerUpBigText_MagneticChicken_SpriteTextStretchManager, out hud.powerUpBigText_MagneticChicken_Woman);
		return hud;
	}

	static string TutorialText(TutorialManager.TutorialID id)
	{
		// The default branch covers REPRODUCTION and any id without a case of its own.
		switch (id)
		{
		case TutorialManager.TutorialID.JUMP: return "Swipe up to jump!";
		case TutorialManager.TutorialID.CROUCH: return "Swipe down to crouch!";
		case TutorialManager.TutorialID.SPEED_UP: return "Hold to run faster!";
		default: return "Run through the hens to breed chicks!";
		}
	}

	static GameObject TutorialScreen(GameObject root, HUDManager hud, string name, string text)
	{
		GameObject screen = Build.Obj(name, root);
		Build.Text(screen, name + "Text", text);
		Build.Button(screen, "TutorialOk", hud, "OkTutorialButtonPressed");
		// The screen is built inactive. Its OK button calls OkTutorialButtonPressed on the HUD
		// manager.
		screen.SetActive(false);
		return screen;
	}

	static Transform BigText(GameObject root, string name, out SpriteTextStretchManager stretch, out Transform woman)
	{
		GameObject go = Build.Obj(name, root, new Vector3(0, 3, 0));
		// The letters grow from size 1 to 1.5. The value of startAlone is written as in the
		// inspector.
		stretch = K.Add<SpriteTextStretchManager>(go);
		stretch.characterGOPrefab = LetterPrefab();
		stretch.startSize = 1;
		stretch.endSize = 1.5f;
		stretch.startAlone = false;
		// The woman is a child of root, not of the title, so she moves independently of the
		// letters.
		woman = Build.Obj(name + "_Woman", root, new Vector3(10, -7, 0)).transform;
		return go.transform;
	}

	static GameObject LetterPrefab()
	{
		// Cached builds the letter prefab once under "BigTextLetter". All four titles then share
		// it, and it is built again if it has been destroyed.
		return Build.Cached("BigTextLetter", () =>
		{
			GameObject p = Build.Prefab("BigTextLetter");
			// The stretch component is linked to the text of the prefab's "Letter" child.
			K.Add<SpriteTextStretch>(p).spriteText = Build.Text(p, "Letter");
			return p;
		});
	}

	// ---------------------------------------------------------------- bonus buttons, friends' scores

	public static PowerUpConsommableScreenManager Bonuses(Camera guiCamera)
	{
		GameObject root = Build.Obj("PowerUpConsommableScreen", guiCamera.gameObject, new Vector3(0, 0, 9));
		PowerUpConsommableScreenManager bonuses = K.Add<PowerUpConsommableScreenManager>(root);
		bonuses.startBonusesButtonsParent = Build.Obj("StartBonuses", root, new Vector3(-12, 5, 0)).transform;
		bonuses.deathBonusesButtonsParent = Build.Obj("DeathBonuses", root, new Vector3(0, 3, 0)).transform;
		// The decline button calls DeclineDeathBonuses and stays hidden until the death bonuses
		// are offered.
		bonuses.deathBonuses_DeclineButtonGameObject = Build.Button(root, "NoThanks", bonuses, "DeclineDeathBonuses").gameObject;
		bonuses.deathBonuses_DeclineButtonGameObject.SetActive(false);
		return bonuses;
	}

	public static FriendsScoresOnDistanceLineManager FriendsScores(Camera guiCamera)
	{
		GameObject root = Build.Obj("FriendsScoresOnDistanceLine", guiCamera.gameObject, new Vector3(0, 0, 9));
		FriendsScoresOnDistanceLineManager friends = K.Add<FriendsScoresOnDistanceLineManager>(root);
		friends.prefabCode = "FRIEND_SCORE_MARKER";
		friends.particlesPrefabCode = "SCORE_BEATEN_PARTICLES";
		// The distance line sits at y 7, below the HUD's top row at y 9.
		friends.elementsParent = Build.Obj("DistanceLine", root, new Vector3(0, 7, 0)).transform;
		friends.defaultPicture = Build.Picture();
		// Friends' markers use a left limit of 20 and a right limit of 100 in world distance.
		friends.distanceWorld_Left_LimitToShowOthers = 20;
		friends.distanceWorld_Right_LimitToShowOthers = 100;
		friends.cameraGUI = guiCamera;
		return friends;
	}

	// ---------------------------------------------------------------- prefabs the scene asks PrefabsManager for

	// The missions paper block and popup (HUDManager, MissionsPopup), the achievement toast (MissionsManager), the
	// reward and medals screens (RewardManager, MedalsManager after a game): the menu's own prefabs.
	public static List<PrefabsManager.PrefabEntry> Prefabs()
	{
		// The entries come from the menu's own builders, so both scenes share the same prefab
		// definitions.
		List<PrefabsManager.PrefabEntry> list = new List<PrefabsManager.PrefabEntry>();
		Scenes.AddMissionsPrefabs(list);
		Scenes.AddEndOfGameScreenPrefabs(list);
		return list;
	}
}
