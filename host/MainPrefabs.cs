// The run's prefabs, as GameObjectPoolManager.templates holds them: every pattern element the level data names
// (ground and its decorations, coins, hens, stones, rifts, spiky plants, collapsing ground, dinosaurs, portals,
// tutorial parts, a camera shake, groups of elements), the effects that code spawns by pool id, the in-run bonus
// button and the friends' score marker. Each is a template asset built once (prefabs survive scene loads) with the
// children, colliders and inspector values its component reads.
// The run goes along +x, the ground's top is y = 0, the chicken (one unit tall) runs at z = 0.
using System.Collections.Generic;
using UnityEngine;
using K = MainKit;

public static class MainPrefabs
{
	static List<GameObjectPoolManager.PoolTemplate> templates;

	public static List<GameObjectPoolManager.PoolTemplate> Templates()
	{
		if (templates != null && templates.TrueForAll(t => t.prefab != null))
			return templates;

		templates = new List<GameObjectPoolManager.PoolTemplate>();
		Add("LEVEL_PATTERN_TEMPLATE", LevelPatternTemplate(), 6);
		Add("COLLIDER_DELEGATE", ColliderDelegate());
		Add("GROUND", Ground(), 12);
		Add("DECORATION", Decoration(), 6);
		Add("ELEMENTS_GROUP", Only<NonConfigurablePatternElementsGroup>("ElementsGroup"));
		Add("RANDOM_SPAWN_GROUP", Only<NonConfigurablePatternElementsWithRandomSpawnGroup>("RandomSpawnGroup"));
		Add("CAMERA_SHAKE", CameraShake());
		Add("CROUCH_BAR", CrouchBar());
		Add("MUD", Mud());
		Add("COIN", Coin(), 10);
		Add("COIN_GROUP", Only<CollectibleGroup>("CoinGroup"));
		Add("HEN", Hen());
		Add("KILL_STONE", KillStone());
		Add("FAILLE_FIXE", FailleFixe());
		Add("FAILLE_SHOOTER", FailleShooter<FailleShooterFixe>("FailleShooter"));
		Add("FAILLE_SHOOTER_TIMED", FailleShooter<FailleShooterFixeWithFixedTime>("FailleShooterTimed"));
		Add("FAILLE_SCROLLING", FailleScrolling());
		Add("EPINEUX", Epineux());
		Add("COLLAPSING_CHAIN", CollapsingChain());
		Add("COLLAPSING_ELEMENT", CollapsingElementPiece());
		Add("DIPLO_ANNONCE", DiploAnnonce());
		Add("DIPLODOCUS", Diplodocus());
		Add("PTERO_ANNONCE", PteroAnnonce());
		Add("PTERO_HORIZONTAL", PteroHorizontal());
		Add("PTERO_SUIVEUR", PteroSuiveur());
		Add("TREX_ANNONCE", TRexAnnonce());
		Add("TREX", TRex());
		Add("POWERUP_MAGNET", PowerUp("PowerUpMagnet", PowerUpWithPortal.PowerUpType.MAGNETIC_CHICKEN));
		Add("POWERUP_GLIDER", PowerUp("PowerUpGlider", PowerUpWithPortal.PowerUpType.MOON_GRAVITY));
		Add("POWERUP_ROBOT", PowerUp("PowerUpRobot", PowerUpWithPortal.PowerUpType.CHICKENATOR));
		Add("HEADSTART_ENTER_PORTAL", HeadstartEnterPortal());
		Add("HEADSTART_EXIT_PORTAL", HeadstartExitPortal());
		Add("INITIAL_PORTAL", Only<InitialPortal>("InitialPortal"));
		Add("TUTORIAL_PART", TutorialPart());
		Add("COLLECT_PARTICLES", Effect<AutodestructibleParticleSystemWithSoundForCollectible>("CollectParticles"));
		Add("CARCASSE_PARTICLES", Effect<AutodestructibleParticleSystemWithSoundForCarcasse>("CarcasseParticles"));
		Add("POWERUP_DESTRUCTION_PARTICLES", Effect<AutodestructibleParticleSystemWithSoundForPowerUpDestruction>("PowerUpDestructionParticles"));
		Add("SCORE_BEATEN_PARTICLES", Effect<AutodestructibleParticleSystemWithSoundForScoreBeaten>("ScoreBeatenParticles"));
		Add("POUSSIN_DEATH_PARTICLES", PoussinDeathParticles());
		Add("ATTACK_MARKER", AttackMarker());
		Add("BONUS_IN_GAME_BUTTON", BonusInGameButton());
		Add("FRIEND_SCORE_MARKER", FriendScoreMarker());
		return templates;
	}

	static void Add(string id, GameObject prefab, int preloadCount = 0)
	{
		GameObjectPoolManager.PoolTemplate t = new GameObjectPoolManager.PoolTemplate();
		t.id = id;
		t.prefab = prefab;
		t.preloadCount = preloadCount;
		templates.Add(t);
	}

	static Vector3 V(float x, float y, float z = 0) { return new Vector3(x, y, z); }

	// ---------------------------------------------------------------- level structure

	static GameObject LevelPatternTemplate()
	{
		GameObject p = Build.Prefab("LevelPattern");
		LevelPattern pattern = K.Add<LevelPattern>(p);
		pattern.endTransform = Build.Obj("EndPosition", p).transform;
		return p;
	}

	static GameObject ColliderDelegate()
	{
		GameObject p = Build.Prefab("ColliderDelegate");
		K.Box(p, Vector3.zero, V(1, 4, 4), true);
		K.Add<ColliderMessageDelegate>(p);
		return p;
	}

	// 10 units of ground from its origin along x (patterns scale x for other lengths), top at y = 0, on the ground's
	// layer; now and then a decoration stands in its slot, behind the chicken's lane.
	static GameObject Ground()
	{
		GameObject p = Build.Prefab("Ground");
		p.layer = K.LayerGround;
		DecoratedGround ground = K.Add<DecoratedGround>(p);
		K.Box(p, V(5, -0.5f), V(10, 1, 4));
		ground._renderers = new Renderer[] { Build.Art(p) };
		DecoratedGround.DecoratedSlotConfiguration slot = new DecoratedGround.DecoratedSlotConfiguration();
		slot.transformToSpawn = Build.Obj("DecorationSlot", p, V(5, 0, 2.5f)).transform;
		DecoratedGround.DecoratedSlotConfiguration.DecorationElementConfiguration decoration = new DecoratedGround.DecoratedSlotConfiguration.DecorationElementConfiguration();
		decoration.name = "DECORATION";
		decoration.localScale = Vector3.one;
		slot.decorationElements = new List<DecoratedGround.DecoratedSlotConfiguration.DecorationElementConfiguration> { decoration };
		slot.spawnChance = 0.3f;
		ground.decoratedSlots.Add(slot);
		return p;
	}

	// A piece of scenery that takes the environment's decoration material.
	static GameObject Decoration()
	{
		GameObject p = Build.Prefab("Decoration");
		K.Add<DecorationForEnvironment>(p)._renderers = new Renderer[] { Build.Art(p) };
		return p;
	}

	// A prefab with just one component, which the pattern parameters set up (such as a group of elements placed
	// together: all of them, or one picked by weight).
	static GameObject Only<T>(string name) where T : Component
	{
		GameObject p = Build.Prefab(name);
		K.Add<T>(p);
		return p;
	}

	// An obstacle hanging from 0.7 up: the chicken passes under it crouching.
	static GameObject CrouchBar()
	{
		GameObject p = Build.Prefab("CrouchBar");
		p.layer = K.LayerObstacle;
		K.Box(p, V(2, 2.35f), V(4, 3.3f, 4));
		return p;
	}

	// 1 unit of mud along x (scaled by the pattern): slows the chicken down and loads the stinking mud.
	static GameObject Mud()
	{
		GameObject p = Build.Prefab("Mud");
		p.layer = K.LayerMud;
		K.Box(p, V(0.5f, 0.25f), V(1, 0.5f, 4), true);
		return p;
	}

	// ---------------------------------------------------------------- collectibles

	static GameObject Coin()
	{
		GameObject p = Build.Prefab("Coin");
		Collectible coin = K.Add<Collectible>(p);
		p.AddComponent<SphereCollider>().isTrigger = true;
		coin.isCountAsCollectible = true;
		coin.isMagnetizable = true;
		coin.rotationCurve = K.Curve(0, 0, 0.7f, 180);
		coin.transformToAnimate = Build.Obj("Visual", p).transform;
		coin.nameOfParticleEffectInGameObjectPoolManager = "COLLECT_PARTICLES";
		// it jumps as the chicken takes it
		AnimateOnChickenEnter jump = K.Add<AnimateOnChickenEnter>(p);
		jump.animationToPlay = K.Anim(coin.transformToAnimate.gameObject);
		jump.animationClipToPlay = K.Clip("coin_jump", 0.5f);
		jump.animationSpeedRelativeToNormalChickenSpeed = 1f / 6f;
		return p;
	}

	// A breeding hen: going through her gives a chick and a DNA strand.
	static GameObject Hen()
	{
		GameObject p = Build.Prefab("Hen");
		PouletForReproduction hen = K.Add<PouletForReproduction>(p);
		hen.audioSource = K.Audio(p);
		hen.pouletForReproductionGameObject = Build.Obj("Hen", p, V(0, 0.5f));
		hen.reproductionTrigger = K.Trigger(p, "ReproductionTrigger", V(0, 0.5f), V(1, 1, 2));
		hen.checkForMaxPoussinsTrigger = K.Trigger(p, "CheckForMaxPoussinsTrigger", V(-4, 0.5f), V(1, 2, 2));
		hen.poufReproductionParticles = K.Particles("PoufParticles", p);
		// she looks at the chicken that comes through her, over her idle loop
		K.Box(p, V(0, 0.5f), V(1, 1, 2), true);
		AnimateMixingOnChickenEnter look = K.Add<AnimateMixingOnChickenEnter>(p);
		look.animationToPlay = K.Anim(hen.pouletForReproductionGameObject, K.Clip("hen_idle", 1, WrapMode.Loop));
		look.animationToPlay.playAutomatically = true;
		look.animationClipToMix = K.Clip("hen_look", 1);
		look.transformsForMixing.Add(Build.Obj("Head", hen.pouletForReproductionGameObject, V(0, 0.4f)).transform);
		look.newClipName = "hen_look_mixed";
		look.animationSpeedRelativeToNormalChickenSpeed = 1f / 6f;
		return p;
	}

	// ---------------------------------------------------------------- hazards

	// A stone that may stand tilted (the pattern's rotation); its kill zone stays upright.
	static GameObject KillStone()
	{
		GameObject p = Build.Prefab("KillStone");
		PoolableObjectWithCollidersWithWorldFixedRotation stone = K.Add<PoolableObjectWithCollidersWithWorldFixedRotation>(p);
		Build.ArtObj("Stone", p, V(0, 0.5f));
		GameObject killZone = Build.Obj("KillZone", p);
		K.Box(killZone, V(0, 0.5f), V(1, 1, 1), true);
		K.Add<KillOnTouch>(killZone).shouldKillPoussins = true;
		stone.collidersToRotate.Add(killZone.transform);
		return p;
	}

	// The ground shakes under the chicken that enters it.
	static GameObject CameraShake()
	{
		GameObject p = Build.Prefab("CameraShake");
		K.Box(p, V(0, 1), V(1, 4, 4), true);
		K.Add<ShakeCameraOnChickenEnter>(p);
		return p;
	}

	static KillOnTouch Killer(GameObject go, Vector3 center, Vector3 size)
	{
		K.Box(go, center, size, true);
		KillOnTouch kill = K.Add<KillOnTouch>(go);
		kill.shouldKillPoussins = true;
		return kill;
	}

	// A rift in the ground, with its ambient sound (the pattern leaves the gap in the ground).
	static GameObject FailleFixe()
	{
		GameObject p = Build.Prefab("FailleFixe");
		K.Add<FailleFixe>(p).audioSource = K.Audio(p);
		return p;
	}

	// A rift behind the run that shoots something across the chicken's lane: jump over it. T is FailleShooterFixe
	// or FailleShooterFixeWithFixedTime, which have the same fields.
	static GameObject FailleShooter<T>(string name) where T : PoolableObject
	{
		GameObject p = Build.Prefab(name);
		dynamic faille = K.Add<T>(p);
		faille.ligntning_01_Trigger = K.Trigger(p, "Lightning01Trigger", V(-12, 1), V(1, 4, 4));
		faille.ligntning_02_Trigger = K.Trigger(p, "Lightning02Trigger", V(-6, 1), V(1, 4, 4));
		faille.failleTrigger = K.Trigger(p, "FailleTrigger", V(-2, 1), V(1, 4, 4));
		GameObject rift = Build.Obj("Faille", p, V(0, 0, 6));
		faille.failleGameObject = rift;
		faille.failleTransform = rift.transform;
		GameObject incomming = Build.Obj("Incomming", p, V(0, 0, 12));
		faille.incommingGameObject = incomming;
		faille.incommingTransform = incomming.transform;
		Killer(incomming, V(0, 0.5f), V(6, 1, 1));
		faille.incommingSpeed = 30;
		return p;
	}

	// A rift that follows the scrolling: its faille and what it shoots move with the camera (their local
	// positions are taken from the camera when the rift opens, so they are given relative to it).
	static GameObject FailleScrolling()
	{
		GameObject p = Build.Prefab("FailleScrolling");
		FailleSuivantScrolling faille = K.Add<FailleSuivantScrolling>(p);
		faille.failleTrigger = K.Trigger(p, "FailleTrigger", V(0, 1), V(1, 4, 4));
		faille.failleGameObject = Build.Obj("Faille", p, V(-5, -3, 6));
		faille.failleTransform = faille.failleGameObject.transform;
		faille.incommingGameObject = Build.Obj("Incomming", p, V(-5, -2.5f, 12));
		faille.incommingTransform = faille.incommingGameObject.transform;
		Killer(faille.incommingGameObject, Vector3.zero, V(3, 1, 1));
		faille.incommingDelay = 0.5f;
		faille.incommingSpeed = 30;
		return p;
	}

	// A spiky plant: its kill zone ends the chicken (the robot breaks it); destructible by the dinosaurs.
	static GameObject Epineux()
	{
		GameObject p = Build.Prefab("Epineux");
		p.layer = K.LayerDestructible;
		K.Box(p, V(0, 0.5f), V(1.5f, 1, 2), true);
		Epineux plant = K.Add<Epineux>(p);
		plant.audioSource_Destruction = K.Audio(p);
		plant.nameOfParticleEffectInGameObjectPoolManager = "CARCASSE_PARTICLES";
		plant.triggersKillZone.Add(K.Trigger(p, "KillZone", V(0, 0.5f), V(1.2f, 1, 1.5f)));
		// the body the robot chicken bumps into (on while the robot is on): nothing in the run's physics stops the
		// chicken on it (the stand-in has no layer collision matrix), so it is a trigger here
		GameObject physical = Build.Obj("Physical", p);
		plant.physicalColliders.Add(K.Box(physical, V(0, 0.5f), V(1, 1, 1), true));
		List<Renderer> renderers = new List<Renderer>();
		foreach (float x in new float[] { -0.3f, 0.3f })
		{
			Epineux.EpineuDestroyedPart part = new Epineux.EpineuDestroyedPart();
			part.partTransform = Build.ArtObj("Spike", p, V(x, 0.5f)).transform;
			renderers.Add(part.partTransform.renderer);
			plant.epineuDestroyedParts.Add(part);
		}
		plant._renderers = renderers.ToArray();
		plant.destructionParticlesSpawnPlaceholders.Add(Build.Obj("ParticlesSpawn", p, V(0, 0.5f)).transform);
		return p;
	}

	// Ground that collapses piece after piece (CollapsingElement pieces spawned from the pattern parameters).
	// The Rigidbody makes the trigger and the pieces one body, whose enter messages reach the chain.
	static GameObject CollapsingChain()
	{
		GameObject p = Build.Prefab("CollapsingChain");
		p.AddComponent<Rigidbody>();
		CollapsingElementChain chain = K.Add<CollapsingElementChain>(p);
		GameObject trigger = Build.Obj("Trigger", p);
		K.Box(trigger, Vector3.zero, V(1, 4, 4), true);
		chain.triggerTranform = trigger.transform;
		chain.cameraShakeTrigger = K.Trigger(p, "CameraShakeTrigger", Vector3.zero, V(1, 4, 4));
		chain.cameraShakeTriggerTransform = chain.cameraShakeTrigger.transform;
		chain.aSH_EarthQuake = K.Ash(p);
		return p;
	}

	static GameObject CollapsingElementPiece()
	{
		GameObject p = Build.Prefab("CollapsingElement");
		CollapsingElement piece = K.Add<CollapsingElement>(p);
		K.Box(p, V(2, -0.5f), V(4, 1, 4));
		GameObject visual = Build.ArtObj("Visual", p);
		piece._renderers = new Renderer[] { visual.renderer };
		piece.burstTransform = visual.transform;
		piece.length = 4;
		return p;
	}

	// ---------------------------------------------------------------- dinosaurs

	static GameObject DiploAnnonce()
	{
		GameObject p = Build.Prefab("DiploAnnonce");
		DiplodocusAnnonceWithGroundSpeed annonce = K.Add<DiplodocusAnnonceWithGroundSpeed>(p);
		annonce.annonceTrigger = K.Trigger(p, "AnnonceTrigger", V(0, 1), V(1, 4, 4));
		annonce.surviveTrigger = K.Trigger(p, "SurviveTrigger", V(40, 1), V(1, 4, 4));
		GameObject head = Build.ArtObj("DiploHead", p, V(0, 6, 10));
		annonce.annonceTransform = head.transform;
		annonce.diploRenderers.Add(head.renderer);
		annonce.annonceAnimationClip = K.Clip("diplo_head_annonce", 2);
		annonce.annonceAnimation = K.Anim(head, annonce.annonceAnimationClip);
		annonce.annonceAnimationSpeed = 0.1f;
		annonce.annoncePositionRelativeToCamera = V(-12, 3, 25);
		annonce.aSH_Shout = K.Ash(head);
		return p;
	}

	// The diplodocus: its foot (a solid obstacle) shows when the chicken enters its trigger, comes down (crushing
	// a chicken under it) and walks ahead step after step. diploTransform is a child of the trigger.
	public static AnimationClip diploLoopClip;

	static GameObject Diplodocus()
	{
		GameObject p = Build.Prefab("Diplodocus");
		Diplodocus diplo = K.Add<Diplodocus>(p);
		GameObject trigger = Build.Obj("DiploTrigger", p, V(0, 1));
		K.Box(trigger, Vector3.zero, V(1, 4, 4), true);
		diplo.triggerTranform = trigger.transform;
		diplo.diplodocusTrigger = K.Add<ColliderMessageDelegate>(trigger);
		diplo.diploGameObject = Build.Obj("Diplo", trigger, V(15, -1));
		GameObject foot = Build.ArtObj("Foot", diplo.diploGameObject);
		foot.layer = K.LayerObstacle;
		diplo.diploColliders.Add(K.Box(foot, V(0, 0.6f), V(1.5f, 1.2f, 2)));
		diplo.diploRenderers.Add(foot.renderer);
		// the clips move the foot: up while the diplodocus comes, down at the end of its fall, up and down at
		// each step, up when it leaves
		diplo.translationAnimClip = K.ClipMovingY("diplo_translation", 3.333333f, "Foot", 0, 6);
		diplo.fallAnimClip = K.ClipMovingY("diplo_fall", 1.666667f, "Foot", 0, 6, 1, 6, 1.666667f, 0);
		diplo.loopAnimClip = diploLoopClip = K.ClipMovingY("diplo_loop", 3.333334f, "Foot", 0, 0, 0.8f, 6, 2.2f, 6, 3, 0);
		diplo.liftAnimClip = K.ClipMovingY("diplo_lift", 1.333333f, "Foot", 0, 0, 1, 6);
		diplo.animationDiplo = K.Anim(diplo.diploGameObject, diplo.translationAnimClip, diplo.fallAnimClip, diplo.loopAnimClip, diplo.liftAnimClip);
		diplo.eventsOnAnimation.Add(K.Event("StepOnGround", "diplo_loop", 3f));
		diplo.eventsOnAnimation.Add(K.Event("Passage", "diplo_translation", 0.5f));
		diplo.aSH_StepOnGround = K.Ash(diplo.diploGameObject);
		diplo.aSH_Passage = K.Ash("Passage", diplo.diploGameObject);
		return p;
	}

	// A pterodactyl flying by high in the sky (the announcement of the others).
	static GameObject PteroAnnonce()
	{
		GameObject p = Build.Prefab("PteroAnnonce");
		PterodactileAnnonce annonce = K.Add<PterodactileAnnonce>(p);
		annonce.annonceTrigger = K.Trigger(p, "AnnonceTrigger", V(0, 1), V(1, 4, 4));
		annonce.annonceTransform = Build.Obj("Annonce", p, V(30, 6, 8)).transform;
		annonce.annonceSpeed = 1;
		annonce.annonceMaxDistance = 40;
		return p;
	}

	// A pterodactyl flying at the chicken's head height towards it: crouch.
	static GameObject PteroHorizontal()
	{
		GameObject p = Build.Prefab("PteroHorizontal");
		PterodactileHorizontal ptero = K.Add<PterodactileHorizontal>(p);
		ptero.annonceTrigger = K.Trigger(p, "AnnonceTrigger", V(0, 1), V(1, 4, 4));
		ptero.annonceTransform = Build.Obj("Annonce", p, V(30, 6, 8)).transform;
		ptero.annonceSpeed = 1;
		ptero.annonceMaxDistance = 40;
		ptero.pterodactileTrigger = K.Trigger(p, "PterodactileTrigger", V(5, 1), V(1, 4, 4));
		GameObject flyer = Build.Obj("Pterodactile", p, V(35, 0));
		Killer(flyer, V(0, 0.9f), V(1.5f, 0.6f, 1));
		ptero.pterodactileTransform = flyer.transform;
		ptero.pterodactileSpeed = 12;
		ptero.pterodactileMaxDistance = 60;
		return p;
	}

	// A pterodactyl that follows the chicken (under the camera) and dives on it at each attack trigger:
	// its kill zone comes down to the chicken's head (the attack clip moves it); crouch.
	static GameObject PteroSuiveur()
	{
		GameObject p = Build.Prefab("PteroSuiveur");
		PterodactileSuiveur ptero = K.Add<PterodactileSuiveur>(p);
		ptero.annonceTrigger = K.Trigger(p, "AnnonceTrigger", V(0, 1), V(1, 4, 4));
		GameObject flyer = Build.Obj("Pterodactile", p);
		ptero.pterodactileTransform = flyer.transform;
		ptero.pterodactileProjector = flyer.AddComponent<Projector>();
		ptero.missionTrigger_onPteroHead = K.Trigger(flyer, "Head", V(0, 3.5f), V(1, 0.5f, 1));
		ptero.triggerKillZone = K.Trigger(flyer, "KillZone", V(0, 2.5f), V(1, 0.4f, 1));
		ptero.pterodactileAnimationClipArrival = K.Clip("ptero_arrival", 1);
		ptero.pterodactileAnimationClipFollowing = K.Clip("ptero_following", 1, WrapMode.Loop);
		ptero.pterodactileAnimationClipAttack = K.ClipMovingY("ptero_attack", 1, "KillZone", 0, 2.5f, 0.4f, 0.8f, 0.6f, 0.8f, 1, 2.5f);
		ptero.pterodactileAnimationClipLastAttack = K.Clip("ptero_lastAttack", 1);
		ptero.pterodactileAnimation = K.Anim(flyer, ptero.pterodactileAnimationClipArrival, ptero.pterodactileAnimationClipFollowing,
			ptero.pterodactileAnimationClipAttack, ptero.pterodactileAnimationClipLastAttack);
		ptero.eventsOnAnimation.Add(K.Event("Attack", "ptero_attack", 0.4f));
		ptero.eventsOnAnimation.Add(K.Event("Wings", "ptero_following", 0.5f));
		ptero.markerForAttack_CodeName = "ATTACK_MARKER";
		ptero.hauteurClaquementSpawnPlaceholder = Build.Obj("HauteurClaquement", flyer, V(0, 1)).transform;
		ptero.pterodactileFollowingLerp = 5;
		ptero.animationSpeedRelativeToMaxChickenSpeed = 0.1f;
		ptero.aSH_Wings = K.Ash("Wings", flyer);
		ptero.aSH_Shout = K.Ash("Shout", flyer);
		ptero.aSH_Passage = K.Ash("Passage", flyer);
		ptero.aSH_Attack = K.Ash("Attack", flyer);
		return p;
	}

	static GameObject TRexAnnonce()
	{
		GameObject p = Build.Prefab("TRexAnnonce");
		TRexAnnonce annonce = K.Add<TRexAnnonce>(p);
		annonce.annonceTrigger = K.Trigger(p, "AnnonceTrigger", V(0, 1), V(1, 4, 4));
		GameObject rex = Build.Obj("TRexFar", p, V(20, 4, 12));
		annonce.transformsForMixing.Add(Build.Obj("Head", rex, V(0, 2)).transform);
		annonce.animationClipToMix = K.Clip("trex_roar", 1.5f);
		annonce.newClipName = "trex_roar_mixed";
		annonce.animationToPlay = K.Anim(rex, K.Clip("trex_idle", 1, WrapMode.Loop));
		annonce.animationSpeedRelativeToNormalChickenSpeed = 1f / 6f;
		annonce.aSH_Shout = K.Ash(rex);
		return p;
	}

	// The T-Rex comes from behind, runs along and eats a chicken that is not fast enough (hold to outrun it
	// until its end trigger); it crushes a chicken it runs under. Its body is tRexGameObject.
	static GameObject TRex()
	{
		GameObject p = Build.Prefab("TRex");
		TRex rex = K.Add<TRex>(p);
		rex.triggerAnnonce = K.Trigger(p, "TriggerAnnonce", V(0, 1), V(1, 4, 4));
		rex.triggerFinPoursuite = K.Trigger(p, "TriggerFinPoursuite", V(60, 1), V(1, 4, 4));
		GameObject body = Build.Obj("TRex", p, V(-30, 0));
		rex.tRexGameObject = body;
		rex.transformsForMixing.Add(Build.Obj("Head", body, V(0, 3)).transform);
		rex.triggerAttaque = K.Trigger(body, "TriggerAttaque", V(0.5f, 1), V(1, 2, 2));
		rex.triggerEcrasement = K.Trigger(body, "TriggerEcrasement", V(-2, 0.5f), V(2, 1, 2));
		rex.triggerDestruction = K.Trigger(body, "TriggerDestruction", V(1, 1), V(2, 2, 2));
		rex.annonceAnimClip = K.Clip("trex_annonce", 1, WrapMode.Loop);
		rex.poursuiteAnimClip = K.Clip("trex_poursuite", 1, WrapMode.Loop);
		rex.startPoursuiteAnimClip = K.Clip("trex_startPoursuite", 1);
		rex.attaqueAnimClip = K.Clip("trex_attaque", 1);
		rex.disparitionAnimClip = K.Clip("trex_disparition", 1);
		rex.startPoursuiteMixedName = "trex_startPoursuite_mixed";
		rex.attaqueMixedName = "trex_attaque_mixed";
		rex.disparitionMixedName = "trex_disparition_mixed";
		rex.tRexAnimation = K.Anim(body, rex.annonceAnimClip, rex.poursuiteAnimClip, rex.startPoursuiteAnimClip, rex.attaqueAnimClip, rex.disparitionAnimClip);
		rex.startAnnonceMargin = 12;
		rex.aSH_ShoutArrival = K.Ash("ShoutArrival", body);
		rex.aSH_ShoutAbandon = K.Ash("ShoutAbandon", body);
		rex.aSH_StepOnGround = K.Ash("StepOnGround", body);
		rex.aSH_EatChicken = K.Ash("EatChicken", body);
		return p;
	}

	// ---------------------------------------------------------------- portals

	// A power-up portal: the chicken enters it (flies straight, at the portal's height), takes the power-up
	// inside, and leaves by the exit portal 8 units further.
	static GameObject PowerUp(string name, PowerUpWithPortal.PowerUpType type)
	{
		GameObject p = Build.Prefab(name);
		PowerUpWithPortal portal = K.Add<PowerUpWithPortal>(p);
		portal.powerUpType = type;
		portal.enterPortalTransform = Build.Obj("EnterPortal", p, V(0, 1)).transform;
		portal.exitPortalTransform = Build.Obj("ExitPortal", p, V(8, 1)).transform;
		GameObject hiding = Build.ArtObj("HidingChicken", p, V(4, 1));
		portal.hidingChickenTransform = hiding.transform;
		portal.hidingChickenGraphicalOnlyObject = K.Add<GraphicalOnlyGameObject>(hiding);
		portal.enterPortalTrigger = K.Trigger(p, "EnterPortalTrigger", V(0, 1), V(1, 4, 4));
		portal.noJumpTrigger = K.Trigger(p, "NoJumpTrigger", V(4.25f, 1), V(7.5f, 4, 4));
		portal.insidePortalTrigger = K.Trigger(p, "InsidePortalTrigger", V(3, 1), V(1, 4, 4));
		portal.exitPortalTrigger = K.Trigger(p, "ExitPortalTrigger", V(8, 1), V(1, 4, 4));
		portal.ash_Portal_EnterPortal_Open = K.Ash("EnterPortalSound", p);
		portal.ash_Portal_ExitPortal_Close = K.Ash("ExitPortalSound", p);
		return p;
	}

	static GameObject HeadstartEnterPortal()
	{
		GameObject p = Build.Prefab("HeadstartEnterPortal");
		Headstart_EnterPortal portal = K.Add<Headstart_EnterPortal>(p);
		portal.enterPortalTransform = Build.Obj("EnterPortal", p, V(0, 0.5f)).transform;
		GameObject hiding = Build.ArtObj("HidingChicken", p, V(1, 0.5f));
		portal.hidingChickenTransform = hiding.transform;
		portal.hidingChickenGraphicalOnlyObject = K.Add<GraphicalOnlyGameObject>(hiding);
		portal.enterPortalTrigger = K.Trigger(p, "EnterPortalTrigger", V(0, 0.5f), V(1, 4, 4));
		portal.noJumpTrigger = K.Trigger(p, "NoJumpTrigger", V(1.5f, 0.5f), V(1.5f, 4, 4));
		portal.insidePortalTrigger = K.Trigger(p, "InsidePortalTrigger", V(2, 0.5f), V(0.5f, 4, 4));
		return p;
	}

	static GameObject HeadstartExitPortal()
	{
		GameObject p = Build.Prefab("HeadstartExitPortal");
		Headstart_ExitPortal portal = K.Add<Headstart_ExitPortal>(p);
		portal.exitPortalTransform = Build.Obj("ExitPortal", p).transform;
		GameObject hiding = Build.ArtObj("HidingChicken", p);
		portal.hidingChickenTransform = hiding.transform;
		portal.hidingChickenGraphicalOnlyObject = K.Add<GraphicalOnlyGameObject>(hiding);
		portal.noJumpTrigger = K.Trigger(p, "NoJumpTrigger", V(1, 0), V(3, 4, 4));
		portal.exitPortalTrigger = K.Trigger(p, "ExitPortalTrigger", V(0, 0), V(1, 4, 4));
		return p;
	}

	// The info trigger shows the tutorial screen (once), the success trigger marks the tutorial passed.
	static GameObject TutorialPart()
	{
		GameObject p = Build.Prefab("TutorialPart");
		TutorialPart part = K.Add<TutorialPart>(p);
		part.triggerInfo = K.Trigger(p, "TriggerInfo", V(0, 1), V(1, 4, 4));
		part.triggerSuccess = K.Trigger(p, "TriggerSuccess", V(10, 1), V(1, 4, 4));
		return p;
	}

	// ---------------------------------------------------------------- effects

	static GameObject Effect<T>(string name) where T : PoolableObject
	{
		GameObject p = Build.Prefab(name);
		K.Particles(p);
		// each effect type has its own audioSource field
		dynamic effect = K.Add<T>(p);
		effect.audioSource = K.Audio(p);
		return p;
	}

	static GameObject PoussinDeathParticles()
	{
		GameObject p = Build.Prefab("PoussinDeathParticles");
		K.Particles(p);
		K.Add<AutoDestructibleParticleSystem>(p);
		return p;
	}

	// The mark where the pterodactyl's beak snaps: grows and goes back to the pool.
	static GameObject AttackMarker()
	{
		GameObject p = Build.Prefab("AttackMarker");
		AutodestructibleAnimatedObject marker = K.Add<AutodestructibleAnimatedObject>(p);
		marker.animationSpeedMultiplier = 1;
		marker.transformToAnimate = Build.Obj("Marker", p).transform;
		foreach (AutodestructibleAnimatedObject.CustomAnimationCurve c in new[] { marker.localScaleAnimation.curveX, marker.localScaleAnimation.curveY, marker.localScaleAnimation.curveZ })
		{
			c.useCurve = true;
			c.animationCurve = K.Curve(0, 0.1f, 0.5f, 1);
		}
		return p;
	}

	// ---------------------------------------------------------------- HUD pieces handed out by the pool

	static GameObject BonusInGameButton()
	{
		GameObject p = Build.Prefab("BonusInGameButton");
		K.Box(p, Vector3.zero, V(1.2f, 1.2f, 0.1f));
		BonusInGameButton bonus = K.Add<BonusInGameButton>(p);
		bonus.iconRenderer = Build.Art(p);
		bonus.numberLabel = Build.Text(p, "Quantity");
		bonus.check = Build.Obj("Check", p, V(0.4f, -0.4f, -0.1f));
		Build.Control<UIButton>(p, bonus, "Use");
		return p;
	}

	static GameObject FriendScoreMarker()
	{
		GameObject p = Build.Prefab("FriendScoreMarker");
		FriendScoreOnDistanceLine marker = K.Add<FriendScoreOnDistanceLine>(p);
		marker.label = Build.Text(p, "FriendScoreDistance");
		marker.picture = Build.Art(Build.Obj("Picture", p));
		return p;
	}
}
