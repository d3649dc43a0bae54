// The developers' test scenes: one small scene per debug or test script of src/, named after it, registered after
// the five build scenes (their indices do not change). Each holds the script on an object with the inspector values
// it needs and what it looks up; the game's managers (PersistentManagers) only where the script needs them. Start one
// with `dotnet run --project host NAME`; its OnGUI buttons are pressed with `click LABEL`, its log is the console.
// RenameFiles has no scene: it renames the files of a folder of the original developer's machine, hard-coded.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	// The Intersticiel scene is built with its AdManager's debug overlay on (the "AdManager" scene).
	static bool adManagerDisplayDebugInfo;

	public static void RegisterDebugScenes()
	{
		Engine.RegisterScene("TestAnimationCurve", () => Build.Obj<TestAnimationCurve>("TestAnimationCurve"));
		Engine.RegisterScene("TestMegaFier", () => Build.Obj<TestMegaFier>("TestMegaFier"));
		Engine.RegisterScene("TestEcrasementEtBlocage", BuildTestEcrasementEtBlocage);
		Engine.RegisterScene("TestFacebookIndiana", BuildTestFacebookIndiana);
		Engine.RegisterScene("TestMonobehaviourEvents", BuildTestMonobehaviourEvents);
		Engine.RegisterScene("TestOpenGL", BuildTestOpenGL);
		Engine.RegisterScene("TestParticleSystem", BuildTestParticleSystem);
		Engine.RegisterScene("TestPool", BuildTestPool);
		Engine.RegisterScene("TestQueryCaching", () => Build.Obj<TestQueryCaching>("TestQueryCaching"));
		Engine.RegisterScene("TestRescaleBone", BuildTestRescaleBone);
		Engine.RegisterScene("TestTRexMixingAnimation", BuildTestTRexMixingAnimation);
		Engine.RegisterScene("GenerateChicken", BuildGenerateChicken);
		Engine.RegisterScene("MenuTest", BuildMenuTest);
		Engine.RegisterScene("PrefabTest", BuildPrefabTest);
		Engine.RegisterScene("PrefabTestWithoutPoolableObjectComponent", BuildPrefabTestWithoutPoolableObjectComponent);
		Engine.RegisterScene("AsyncSceneLoaderTest", BuildAsyncSceneLoaderTest);
		Engine.RegisterScene("ComputeTransformDistance", BuildComputeTransformDistance);
		Engine.RegisterScene("BonusesAndUpgradesDebug", () => Build.Obj<BonusesAndUpgradesDebug>("BonusesAndUpgradesDebug"));
		Engine.RegisterScene("LightningBoltShurikeLabo", BuildLightningBoltShurikeLabo);
		Engine.RegisterScene("LightningBoltShuriken", BuildLightningBoltShuriken);
		Engine.RegisterScene("MedalsManager", BuildMedalsManagerDebug);
		Engine.RegisterScene("AdManager", BuildAdManagerDebug);
	}

	// A main camera 10 units above and 10 behind the origin, looking down at 45 degrees: the screen's centre is on the
	// ground plane's origin.
	static Camera DebugCamera()
	{
		Camera camera = MenuSceneCamera("Main Camera");
		camera.transform.position = new Vector3(0f, 10f, -10f);
		camera.transform.eulerAngles = new Vector3(45f, 0f, 0f);
		return camera;
	}

	// A pool with one template per id.
	static GameObjectPoolManager DebugPool(params KeyValuePair<string, GameObject>[] templates)
	{
		GameObjectPoolManager pool = Build.Obj<GameObjectPoolManager>("GameObjectPoolManager");
		foreach (KeyValuePair<string, GameObject> t in templates)
			pool.templates.Add(new GameObjectPoolManager.PoolTemplate { id = t.Key, prefab = t.Value });
		return pool;
	}

	// TestPool spawns the first id where a click (a tap) meets the ground plane, the second on a right click.
	static TestPool DebugSpawner(string id1, string id2)
	{
		TestPool spawner = Build.Obj<TestPool>("TestPool");
		spawner.gameObjectToInstantiateID1 = id1;
		spawner.gameObjectToInstantiateID2 = id2;
		return spawner;
	}

	// The object that PrefabTest / PrefabTestWithoutPoolableObjectComponent shrink away.
	static GameObject DebugCube<T>(string name) where T : Component
	{
		GameObject cube = Build.Prefab(name);
		cube.AddComponent<T>();
		return cube;
	}

	// ---------------------------------------------------------------- pool

	const string PrefabTestID = "PREFAB_TEST", PrefabTestWithoutPoolableID = "PREFAB_TEST_WITHOUT_POOLABLE";

	static void BuildTestPool()
	{
		DebugCamera();
		DebugPool(new KeyValuePair<string, GameObject>(PrefabTestID, DebugCube<PrefabTest>("PrefabTest")),
			new KeyValuePair<string, GameObject>(PrefabTestWithoutPoolableID, DebugCube<PrefabTestWithoutPoolableObjectComponent>("PrefabTestWithoutPoolableObjectComponent")));
		DebugSpawner(PrefabTestID, PrefabTestWithoutPoolableID);
	}

	static void BuildPrefabTest()
	{
		DebugCamera();
		DebugPool(new KeyValuePair<string, GameObject>(PrefabTestID, DebugCube<PrefabTest>("PrefabTest")));
		DebugSpawner(PrefabTestID, PrefabTestID);
	}

	static void BuildPrefabTestWithoutPoolableObjectComponent()
	{
		DebugCamera();
		DebugPool(new KeyValuePair<string, GameObject>(PrefabTestWithoutPoolableID, DebugCube<PrefabTestWithoutPoolableObjectComponent>("PrefabTestWithoutPoolableObjectComponent")));
		DebugSpawner(PrefabTestWithoutPoolableID, PrefabTestWithoutPoolableID);
	}

	// The crusher is spawned by a tap (TestPool) onto the chicken standing at the ground's origin: its trigger meets
	// GameManager.chickenTriggerCollider and its block comes down. The game manager and the chicken are only there to
	// be looked up (disabled: the run does not start).
	const string CrusherID = "CRUSHER";

	static void BuildTestEcrasementEtBlocage()
	{
		DebugCamera();

		GameObject crusherPrefab = Build.Prefab("Crusher");
		crusherPrefab.AddComponent<Rigidbody>();
		TestEcrasementEtBlocage crusher = crusherPrefab.AddComponent<TestEcrasementEtBlocage>();
		crusher.speed = 2f;
		GameObject trigger = Build.Obj("Trigger", crusherPrefab, new Vector3(0f, 0.5f, 0f));
		BoxCollider triggerCollider = trigger.AddComponent<BoxCollider>();
		triggerCollider.isTrigger = true;
		crusher.triggerTranform = trigger.transform;
		crusher.transformToMove = Build.Obj("Block", crusherPrefab, new Vector3(0f, 4f, 0f)).transform;
		DebugPool(new KeyValuePair<string, GameObject>(CrusherID, crusherPrefab));
		DebugSpawner(CrusherID, CrusherID);

		GameObject poulet = Build.Obj("Poulet");
		GameObject chickenTrigger = Build.Obj("ChickenTrigger", poulet, new Vector3(0f, 0.5f, 0f));
		BoxCollider chickenCollider = chickenTrigger.AddComponent<BoxCollider>();
		chickenCollider.isTrigger = true;
		ChickenMotor motor = poulet.AddComponent<ChickenMotor>();
		motor.enabled = false;
		motor.colliderForTrigger = chickenCollider;
		ChickenController chicken = poulet.AddComponent<ChickenController>();
		chicken.enabled = false;
		chicken.chickenCamera = Build.Obj<ChickenCamera>("ChickenCamera");
		chicken.chickenCamera.enabled = false;
		GameObject detector = Build.Obj("SlowerDownDetector", poulet);
		detector.AddComponent<BoxCollider>().isTrigger = true;
		chicken.slowerDownDetector = detector.AddComponent<LayerMaskCollidingDetector>();
		chicken.magneticChicken_visualEffect = MainChicken.Effect("MagnetEffect", poulet);
		chicken.moonGravity_visualEffect = MainChicken.Effect("GliderEffect", poulet);
		chicken.chickenatorGraphicalParts = new List<ChickenController.ChickenatorGraphicalPart>();

		GameManager game = Build.Obj<GameManager>("GameManager");
		game.enabled = false;
		game.chickenController = chicken;
	}

	// ---------------------------------------------------------------- scripts on their own

	// Its graph results are logged once the game's Facebook manager asks the graph (a session opened in an earlier
	// start, e.g. through the menu's Facebook window, with the same CHICKEN_DATA).
	static void BuildTestFacebookIndiana()
	{
		PersistentManagers();
		Build.Obj<TestFacebookIndiana>("TestFacebookIndiana");
	}

	static void BuildTestMonobehaviourEvents()
	{
		TestMonobehaviourEvents events = Build.Obj<TestMonobehaviourEvents>("TestMonobehaviourEvents");
		events.textureOut = Build.Picture(16, 16);
		events.textureOut.name = "textureOut";
		events.updateButtonRect = new Rect(0f, 0f, 300f, 50f);
		events.guiButtonRect = new Rect(0f, 60f, 300f, 50f);
		events.allowQuitButton = true;
	}

	static void BuildTestOpenGL()
	{
		DebugCamera().gameObject.AddComponent<TestOpenGL>();
	}

	static void BuildTestParticleSystem()
	{
		DebugCamera();
		Build.Obj<TestParticleSystem>("TestParticleSystem").particleSystemToTest = Build.Obj<ParticleSystem>("Particles");
	}

	// The chicken's skeleton; the crest is scaled to zero.
	static void BuildTestRescaleBone()
	{
		Transform[] bones = Skeleton(Build.Obj("pouletall"), chickenBones);
		Build.Obj<TestRescaleBone>("TestRescaleBone").bones = new Transform[] { bones[bones.Length - 1] };
	}

	// A T-Rex running in a loop; its roar is mixed on the neck on layer 1.
	static void BuildTestTRexMixingAnimation()
	{
		Animation trex = Build.Obj<Animation>("TRex");
		AnimationClip run = Build.AnimClip("TRexRun", 1f);
		trex.AddClip(run, run.name);
		TestTRexMixingAnimation test = Build.Obj<TestTRexMixingAnimation>("TestTRexMixingAnimation");
		test.animationTRex = trex;
		test.animationClipToPlay = run;
		test.animationClipToMix = Build.AnimClip("TRexRoar", 2f);
		test.transformsForMixing = new List<Transform> { Build.Obj("Bone_Neck", trex.gameObject).transform };
	}

	// Two chickens built from the character bundles; PLAIN builds them from mutantName's parts (a species served here).
	static void BuildGenerateChicken()
	{
		if (CharacterGenerator.AssetbundleBaseURL != serverUrl + "bundles/")
		{
			CharacterGenerator.AssetbundleBaseURL = serverUrl + "bundles/";
			BootChickenBundles();
		}
		GenerateChicken generate = Build.Obj<GenerateChicken>("GenerateChicken");
		generate.mutantName = "punk";
	}

	static void BuildMenuTest()
	{
		PersistentManagers();
		Build.Obj<MenuTest>("MenuTest");
	}

	static void BuildAsyncSceneLoaderTest()
	{
		PersistentManagers();
		AsyncSceneLoaderTest test = Build.Obj<AsyncSceneLoaderTest>("AsyncSceneLoaderTest");
		test.scenesToLoad = new string[] { "LoadingScene", "Menu", "Main" };
	}

	static void BuildComputeTransformDistance()
	{
		ComputeTransformDistance compute = Build.Obj<ComputeTransformDistance>("ComputeTransformDistance");
		compute.baseTransform = Build.Obj("Base").transform;
		compute.transforms = new Transform[] {
			Build.Obj("A", (Transform)null, new Vector3(3f, 4f, 0f)).transform,
			Build.Obj("B", compute.baseTransform, new Vector3(0f, 0f, 2f)).transform };
	}

	// A bolt from the emitter to a target 10 units to its right.
	static void BuildLightningBoltShurikeLabo()
	{
		GameObject bolt = Build.Obj("LightningBolt");
		bolt.AddComponent<ParticleSystem>();
		bolt.AddComponent<Renderer>();
		LightningBoltShurikeLabo labo = bolt.AddComponent<LightningBoltShurikeLabo>();
		labo.target = Build.Obj("Target", (Transform)null, new Vector3(10f, 0f, 0f)).transform;
		labo.durationBlink = 0.5f;
		labo.speedBlink = 20f;
		labo.durationOn = 2f;
		labo.durationOff = 1f;
	}

	static void BuildLightningBoltShuriken()
	{
		GameObject bolt = Build.Obj("LightningBolt");
		bolt.AddComponent<ParticleSystem>();
		bolt.AddComponent<LightningBoltShuriken>().target = Build.Obj("Target", (Transform)null, new Vector3(10f, 0f, 0f)).transform;
	}

	// ---------------------------------------------------------------- debug hooks of the game's managers

	// The MEDAL button of MedalsManager (enableOnGui) gives a medal and opens the medals screen.
	static void BuildMedalsManagerDebug()
	{
		PersistentManagers();
		foreach (MedalsManager medals in Object.FindObjectsOfType(typeof(MedalsManager)))
			medals.enableOnGui = true;
		PrefabsManager prefabs = Build.Obj<PrefabsManager>("PrefabsManager");
		AddEndOfGameScreenPrefabs(prefabs.prefabs);
	}

	// The Intersticiel scene with its AdManager's debug overlay on: the ads' states, and NEXT to go on to the menu.
	static void BuildAdManagerDebug()
	{
		adManagerDisplayDebugInfo = true;
		Application.LoadLevel("Intersticiel");
	}
}
