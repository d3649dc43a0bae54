// The "Main" scene: the run. Its objects with the project's components and their inspector values: the
// managers (GameManager and the run's singletons, the pool with its templates, the level patterns with their
// configurations, environments, background, middle ground, music, chicks, tutorial, garbage collection), the chicken
// and its camera, the GUI camera with the HUD, the bonus buttons and the friends' scores. The run's prefabs are in
// MainPrefabs, the level data in MainLevels, the chicken in MainChicken, the screens in MainHud.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using K = MainKit;

public static partial class Scenes
{
	// Patterns to loop on instead of the levels (LevelPatternManager's debug list), e.g. { "TREX", "DIPLO" }.
	public static string[] mainPatternLoop = SplitList(Environment.GetEnvironmentVariable("CHICKEN_PATTERNS"));

	static string[] SplitList(string s)
	{
		return string.IsNullOrEmpty(s) ? null : s.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
	}

	static void BuildMain()
	{
		PersistentManagers();

		// the tutorial first: its Start resolves the tutorial patterns before GameManager's Start plans them
		TutorialManager tutorial = K.Add<TutorialManager>("TutorialManager", null);
		foreach (KeyValuePair<TutorialManager.TutorialID, string> step in MainLevels.tutorialPatterns)
		{
			TutorialManager.TutorialStep s = new TutorialManager.TutorialStep();
			s.tutorialId = step.Key;
			s.patternName = step.Value;
			tutorial.tutorialSteps.Add(s);
		}

		GameObject managers = Build.Obj("Managers");
		K.Add<ChickenParameters>(managers);
		K.Add<ChickenParametersVariables>(managers);
		K.Add<InputManager>(managers);
		K.Add<GarbageCollectManager>(managers);
		LayerLibraryForMainGame layers = K.Add<LayerLibraryForMainGame>(managers);
		layers.poussinsLayer.layers = 1 << K.LayerPoussins;
		layers.destructibleLayer.layers = 1 << K.LayerDestructible;
		SoundLibraryForMainGame sounds = K.Add<SoundLibraryForMainGame>(managers);
		foreach (FieldInfo f in typeof(SoundLibraryForMainGame).GetFields())
			if (f.FieldType == typeof(SoundLibraryForMainGame.AudioClipSet))
				((SoundLibraryForMainGame.AudioClipSet)f.GetValue(sounds)).clips = new AudioClip[] { Build.Clip(f.Name) };

		GameObjectPoolManager pool = K.Add<GameObjectPoolManager>("GameObjectPool", null);
		pool.templates = MainPrefabs.Templates();

		PrefabsManager prefabs = K.Add<PrefabsManager>("PrefabsManager", null);
		prefabs.prefabs = MainHud.Prefabs();

		GameObject levelObject = Build.Obj("LevelPatternManager");
		LevelPatternManager levelPatterns = K.Add<LevelPatternManager>(levelObject);
		levelPatterns.patternInstancesParent = Build.Obj("Patterns", levelObject).transform;
		levelPatterns.initialPatternSpawn = Build.Obj("InitialPatternSpawn", levelObject, new Vector3(-20, 0, 0)).transform;
		levelPatterns.leftLimit = 40;
		levelPatterns.rightLimit = 60;
		MainLevels.Fill(levelPatterns, mainPatternLoop);

		// camera, chicken
		GameObject cameraWithoutChicken;
		ChickenCamera chickenCamera = MainChicken.Camera(out cameraWithoutChicken);
		Transform spawn = Build.Obj("SpawnForChicken", (Transform)null, new Vector3(0, 0.5f, 0)).transform;
		ChickenController chicken = MainChicken.Chicken(spawn.position, chickenCamera);

		// environments with their background, middle ground and music
		Transform rig = chickenCamera.transform;
		GameObject background = Build.Obj("Background", rig, new Vector3(0, 0, 60));
		BackgroundManager backgroundManager = K.Add<BackgroundManager>(background);
		backgroundManager.bckgGO = Build.ArtObj("BackgroundQuad", background);
		backgroundManager.cycleMaterial = true;
		backgroundManager.movingCameraTransform = rig;

		// an in-world billboard of the in-game ad, up in the sky; a tap on it opens the ad's page (the ads are set up
		// by the splash scenes, so a start from this scene has none)
		if (PubMaterialsManager.manager)
		{
			GameObject pubs = Build.Obj("Pubs", rig, new Vector3(12, 8, 50));
			pubs.AddComponent<ManageClicksOnPub>();
			GameObject billboard = Build.Obj("Billboard", pubs);
			billboard.AddComponent<MeshRenderer>().materials = new Material[] { Build.Material() };
			K.Box(billboard, Vector3.zero, new Vector3(8, 3, 0.1f));
			billboard.AddComponent<PubDisplayPanel>().pubMaterialName = "PUB_INGAME";
		}

		GameObject middle = Build.Obj("Middleground", rig, new Vector3(0, -3, 40));
		MiddlegroundManager middleground = K.Add<MiddlegroundManager>(middle);
		middleground.movingCameraTransform = rig;

		EnvironmentManager environments = K.Add<EnvironmentManager>("EnvironmentManager", null);
		environments.environmentConfigs.Add(EnvironmentConfig("Plain", middle));
		environments.environmentConfigs.Add(EnvironmentConfig("Cave", middle));

		GameObject music = Build.Obj("MainMusic");
		MainMusicManager musicManager = K.Add<MainMusicManager>(music);
		musicManager.currentMusic.audioSource = K.Audio(Build.Obj("MusicA", music));
		musicManager.otherMusic.audioSource = K.Audio(Build.Obj("MusicB", music));

		// chicks
		GameObject poussins = Build.Obj("Poussins");
		PoussinsManager poussinsManager = K.Add<PoussinsManager>(poussins);
		poussinsManager.poussinPrefab = MainChicken.PoussinPrefab();
		poussinsManager.poussinsParent = poussins.transform;
		poussinsManager.poussinDeath_NameOfParticleEffectInGameObjectPoolManager = "POUSSIN_DEATH_PARTICLES";

		// the rifts' announcements (lightnings and halo that follow the rift on screen)
		RiftAnnonce<FailleShooterFixeAnnonce>();
		RiftAnnonce<FailleShooterFixeWithFixedTimeAnnonce>();

		// screens
		Camera guiCamera = MainHud.GuiCamera();
		MainHud.Hud(guiCamera);
		MainHud.Bonuses(guiCamera);
		MainHud.FriendsScores(guiCamera);

		// the game
		GameObject gameObject = Build.Obj("GameManager");
		GameManager game = K.Add<GameManager>(gameObject);
		AnimationClipRuntimeScale stepScale = K.Add<AnimationClipRuntimeScale>(gameObject);
		stepScale.originalAnimClip = MainPrefabs.diploLoopClip;
		game.diplodocusStepLoopScale = stepScale;
		game.spawnForChicken = spawn;
		game.pouletGameObject = chicken.gameObject;
		game.pouletTransform = chicken.transform;
		game.chickenController = chicken;
		game.chickenCamera = chickenCamera;
		game.cameraWithoutChicken = cameraWithoutChicken.camera;
		game.SecondPlan = middleground;
	}

	static EnvironmentManager.EnvironmentConfig EnvironmentConfig(string name, GameObject middleground)
	{
		EnvironmentManager.EnvironmentConfig config = new EnvironmentManager.EnvironmentConfig();
		config.name = name;
		config.backgroundCycleSpeed = 0.01f;
		config.backgroundMaterial = Build.Material(name + "_background");
		config.groundMaterial = Build.Material(name + "_ground");
		config.decorationMaterial = Build.Material(name + "_decoration");
		config.music = new MainMusicManager.BackgroundMusic();
		config.music.audioClip = Build.Clip(name + "_music", 60);
		config.music.volume = 0.8f;
		config.middlegroundCycleSpeed = 0.5f;
		config.middlegroundElements = new MiddlegroundElement[3];
		for (int i = 0; i < 3; i++)
		{
			config.middlegroundElements[i] = K.Add<MiddlegroundElement>(name + "_Middleground" + i, middleground);
		}
		return config;
	}

	// T is FailleShooterFixeAnnonce or FailleShooterFixeWithFixedTimeAnnonce, which have the same fields.
	static void RiftAnnonce<T>() where T : MonoBehaviour
	{
		T component = K.Add<T>(typeof(T).Name, null);
		dynamic annonce = component;
		annonce.lightnings = Build.Obj("Lightnings", component.gameObject);
		Light halo = component.gameObject.AddComponent<Light>();
		halo.enabled = false;
		annonce.halo = halo;
		annonce.haloVariationAmplitude = 1;
	}
}
