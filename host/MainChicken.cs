// The chicken of the run and its camera rig, as the "Main" scene holds them: the chicken (CharacterController,
// ChickenMotor, ChickenController, ChickenAnimationManager) with its trigger collider, its mud and stand-up
// detectors, its magnet trigger, its placeholder graphics with the bone its effects hang on and the feet that smoke
// on landing, and the effects, sounds and robot parts of its power-ups; the camera rig with its neutral position
// placeholder.
// The chicken is one unit tall, its feet at its origin; the camera looks along +z from 15 units in front.
using System.Collections.Generic;
using UnityEngine;
using K = MainKit;

public static class MainChicken
{
	// the bone the power-ups' effects and the robot armour hang on
	public const string BoneBody = "Bone_Body";

	public static ChickenCamera Camera(out GameObject cameraWithoutChicken)
	{
		GameObject rig = Build.Obj("ChickenCamera", (Transform)null, new Vector3(5, 3, -15));
		UnityEngine.Camera camera = rig.AddComponent<UnityEngine.Camera>();
		rig.tag = "MainCamera";
		ChickenCamera chickenCamera = K.Add<ChickenCamera>(rig);
		chickenCamera._camera = camera;
		// 500 m of headstart in 8 s: less than the level's leftLimit between two pattern checks
		chickenCamera.headstartMovementDuration = 8;
		chickenCamera.neutralPositionPlaceholder = Build.Obj("NeutralPositionPlaceholder", rig, new Vector3(-5, -3, 15)).transform;
		chickenCamera.endGameScreen_Ash_ChickenShout = K.Ash(rig);
		cameraWithoutChicken = Build.Obj("CameraWithoutChicken", rig);
		cameraWithoutChicken.AddComponent<UnityEngine.Camera>();
		return chickenCamera;
	}

	public static ChickenController Chicken(Vector3 position, ChickenCamera chickenCamera)
	{
		GameObject poulet = Build.Obj("Poulet", (Transform)null, position);
		CharacterController controller = poulet.AddComponent<CharacterController>();
		controller.center = new Vector3(0, 0.5f, 0);
		controller.height = 1;
		controller.radius = 0.35f;

		// trigger that every hazard and pickup tests (GameManager.chickenTriggerCollider)
		GameObject triggerObject = Build.Obj("ChickenTrigger", poulet);
		BoxCollider trigger = K.Box(triggerObject, new Vector3(0, 0.5f, 0), new Vector3(0.6f, 1, 0.6f), true);

		ChickenMotor motor = K.Add<ChickenMotor>(poulet);
		motor.colliderForTrigger = trigger;
		motor.crouching.standUpCheckCollider = Detector("StandUpCheck", poulet, new Vector3(0, 0.8f, 0), new Vector3(0.5f, 0.5f, 0.5f), K.LayerObstacle);

		ChickenController chicken = K.Add<ChickenController>(poulet);
		chicken.chickenCamera = chickenCamera;
		chicken.slowerDownDetector = Detector("SlowerDownDetector", poulet, new Vector3(0, 0.1f, 0), new Vector3(0.5f, 0.2f, 0.5f), K.LayerMud);

		// graphics: the placeholder chicken (replaced by the menu's customised one when there is one)
		GameObject gfxParent = Build.Obj("GFX", poulet);
		chicken.pouletGFX_Parent = gfxParent.transform;
		GameObject debugGfx = Build.Obj("pouletDebugGFX", gfxParent);
		chicken.pouletDebugGFX = debugGfx;
		Build.Obj(BoneBody, debugGfx, new Vector3(0, 0.5f, 0));
		chicken.objectToDesactivateWhenDisablingChicken = new GameObject[] { gfxParent };
		// the feet: a puff of smoke where they land on the ground
		GameObject feet = Build.Obj("Feet", gfxParent);
		K.Box(feet, Vector3.zero, new Vector3(0.4f, 0.2f, 0.4f), true);
		FootSmokeEffect footSmoke = K.Add<FootSmokeEffect>(feet);
		footSmoke.layerToDetect = 1 << K.LayerGround;
		footSmoke.prefab = Build.Cached("FOOT_SMOKE", FootSmoke);

		ChickenAnimationManager animations = K.Add<ChickenAnimationManager>(poulet);
		Animations(animations, debugGfx, poulet);

		chicken.deathParticleSystem = K.Particles("DeathParticles", poulet);
		chicken.resurectionParticleSystem = K.Particles("ResurrectionParticles", poulet);
		chicken.smokeTrail = K.Particles("SmokeTrail", poulet, true);
		chicken.aSH_Death = K.Ash("DeathSound", poulet);
		chicken.aSH_Rebirth = K.Ash("RebirthSound", poulet);
		chicken.powerUp_Destruction_NameOfParticleEffectInGameObjectPoolManager = "POWERUP_DESTRUCTION_PARTICLES";
		chicken.powerUp_AnnonceBeforeItEnds_AudioSourceHelper = K.Ash("PowerUpNearEnd", poulet);
		chicken.powerUp_AnnonceBeforeItEnds_TimeBeforePowerUpEnd = 2;

		// magnet
		GameObject magnet = Build.Obj("MagnetTrigger", poulet);
		SphereCollider magnetTrigger = magnet.AddComponent<SphereCollider>();
		magnetTrigger.center = new Vector3(0, 0.5f, 0);
		magnetTrigger.radius = 6;
		magnetTrigger.isTrigger = true;
		magnetTrigger.enabled = false;
		chicken.magneticChicken_Trigger = magnetTrigger;
		chicken.magneticChicken_boneAnchorName = BoneBody;
		chicken.magneticChicken_RecuperationParticleSystem = K.Particles("MagnetParticles", poulet, true);
		Light halo = Build.Obj("MagnetHalo", poulet).AddComponent<Light>();
		halo.enabled = false;
		chicken.magneticChicken_Halo = halo;
		chicken.magneticChicken_visualEffect = Effect("MagnetEffect", poulet);
		chicken.magneticChicken_AudioSource = K.Audio(Build.Obj("MagnetAudio", poulet));

		// glider (moon gravity)
		chicken.moonGravity_boneAnchorName = BoneBody;
		chicken.moonGravity_AccelerationParticleSystem_EmissionToChange = new ParticleSystem[] { K.Particles("GliderParticles", poulet, true) };
		chicken.moonGravity_visualEffect = Effect("GliderEffect", poulet);
		chicken.moonGravity_AudioSource_Flying = K.Audio(Build.Obj("GliderFlyingAudio", poulet));
		chicken.moonGravity_AudioSource_OnGround = K.Audio(Build.Obj("GliderGroundAudio", poulet));

		// stinking mud (loads in the mud, then repels the dinosaurs)
		chicken.stinkingMud_Duration = 5;
		chicken.stinkingMud_timeToLoad = 2;
		chicken.stinkingMud_Upgraded_timeToLoadReduction = 1;
		chicken.stinkingMud_ratioToUnload = 2;
		chicken.stinkingMud_BigTextAnimationTime = 2;
		chicken.stinkingMud_LoadNeededForScalableEffectWhenLoading = 0.5f;
		chicken.stinkingMud_ScaleOfScalableEffectWhenDesactivation = 0.3f;
		chicken.stinkingMud_RecuperationParticleSystem = K.Particles("StinkingMudRecuperation", poulet, true);
		chicken.stinkingMud_RecouvrementParticleSystem = K.Particles("StinkingMudRecouvrement", poulet, true);
		chicken.stinkingMud_ActivationNuageParticleSystem = K.Particles("StinkingMudNuage", poulet);
		chicken.stinkingMud_ScalableVisualEffect = Effect("StinkingMudEffect", poulet);
		chicken.stinkingMud_AudioSourceHelper_Activation = K.Ash("StinkingMudSound", poulet);

		// robot (chickenator)
		chicken.chickenator_Duration = 10;
		chicken.chickenator_DamageParticleSystem = K.Particles("ChickenatorDamage", poulet);
		chicken.chickenator_DestroyParticleSystem = K.Particles("ChickenatorDestroy", poulet);
		chicken.chickenator_AudioSourceHelper_Dammaged = K.Ash("ChickenatorSound", poulet);
		ChickenController.ChickenatorGraphicalPart armor = new ChickenController.ChickenatorGraphicalPart();
		GameObject armorObject = Build.ArtObj("RobotArmor", poulet);
		armor.partTransform = armorObject.transform;
		armor.partRenderer = armorObject.renderer;
		armor.boneNameToAttach = BoneBody;
		armor.localScale = Vector3.one;
		armor.minimumHitPointsToDisplay = 1;
		armor.bonesToNullify = new List<Transform>();
		chicken.chickenatorGraphicalParts.Add(armor);

		return chicken;
	}

	static LayerMaskCollidingDetector Detector(string name, GameObject parent, Vector3 center, Vector3 size, int layer)
	{
		GameObject go = Build.Obj(name, parent);
		K.Box(go, center, size, true);
		LayerMaskCollidingDetector detector = K.Add<LayerMaskCollidingDetector>(go);
		detector.layerMask = 1 << layer;
		return detector;
	}

	// a puff that plays once as it appears
	static GameObject FootSmoke()
	{
		GameObject p = Build.Prefab("FootSmoke");
		K.Particles(p).playOnAwake = true;
		return p;
	}

	public static GraphicalOnlyGameObject Effect(string name, GameObject parent)
	{
		GameObject go = Build.ArtObj(name, parent);
		go.renderer.enabled = false;
		return K.Add<GraphicalOnlyGameObject>(go);
	}

	static ChickenAnimationManager.ChickenAnimationClip Move(string name, float groundSpeed)
	{
		ChickenAnimationManager.ChickenAnimationClip clip = new ChickenAnimationManager.ChickenAnimationClip();
		clip.animClip = K.Clip(name, 0.5f, WrapMode.Loop);
		clip.animClipName = name;
		clip.groundSpeed = groundSpeed;
		return clip;
	}

	static void Animations(ChickenAnimationManager m, GameObject gfx, GameObject poulet)
	{
		m.walkingAnimationClip = Move("walk", 6);
		m.runningAnimationClip = Move("run", 10);
		m.jumpingAnimationClip = K.Clip(m.jumpingAnimationClipName = "jump", 0.5f);
		m.fallingAnimationClip = K.Clip(m.fallingAnimationClipName = "fall", 0.5f, WrapMode.Loop);
		m.crouchingLoopAnimationClip = K.Clip(m.crouchingLoopAnimationClipName = "crouch", 0.5f, WrapMode.Loop);
		m.idleAnimationClip = K.Clip(m.idleAnimationClipName = "idle", 2f, WrapMode.Loop);
		m._animation = K.Anim(gfx, m.idleAnimationClip, m.walkingAnimationClip.animClip, m.runningAnimationClip.animClip,
			m.jumpingAnimationClip, m.fallingAnimationClip, m.crouchingLoopAnimationClip);
		m.eventsOnAnimation.Add(K.Event("StepOnGround", "walk", 0.25f));
		m.eventsOnAnimation.Add(K.Event("StepOnGroundRunning", "run", 0.2f));
		m.eventsOnAnimation.Add(K.Event("Shout", "idle", 1f));
		m.aSH_Crouch = K.Ash("CrouchSound", poulet);
		m.aSH_Jump = K.Ash("JumpSound", poulet);
		m.aSH_StepOnGround = K.Ash("StepSound", poulet);
		m.aSH_StepOnMud = K.Ash("StepOnMudSound", poulet);
		m.aSH_Shout = K.Ash("ShoutSound", poulet);
		m.aSH_Chickenator_Activity = K.Ash("ChickenatorActivitySound", poulet);
	}

	// The chicks that follow the chicken (PoussinsManager.poussinPrefab).
	public static GameObject PoussinPrefab()
	{
		return Build.Cached("Poussin", () =>
		{
			GameObject p = Build.Prefab("Poussin");
			p.layer = K.LayerPoussins;
			K.Box(p, new Vector3(0, 0.25f, 0), new Vector3(0.4f, 0.5f, 0.4f), true);
			return p;
		});
	}
}
