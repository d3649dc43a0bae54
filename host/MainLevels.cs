// The level data of the run, as LevelPatternManager holds it in its inspector: the pattern configurations
// (levelPatternConfigsLoaded: each a length and its elements, pool ids with local placements and the string
// parameters their LoadParameters reads) and the level configurations (levelConfigs: duration, environment and
// weighted patterns). Plainest data that lets every element appear. Patterns are laid along +x from their
// origin; ground tops are at y = 0. CHICKEN_PATTERNS (or Scenes.mainPatternLoop) names patterns to loop on
// instead of the level-based generation (the manager's debug list), e.g. CHICKEN_PATTERNS=TREX,DIPLO.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using LPM = LevelPatternManager;

/// <summary>
/// Fill is the only public entry point. It builds the patterns first and stores them in a static
/// field, because Ref and Index, which Levels and the start slots rely on, search that list by
/// name.
/// </summary>
public static class MainLevels
{
	// the pattern configurations, which Ref and Index look names up in
	static List<LPM.LevelPatternConfig> patterns;

	// tutorial steps: id -> pattern name
	public static readonly KeyValuePair<TutorialManager.TutorialID, string>[] tutorialPatterns =
	{
		new KeyValuePair<TutorialManager.TutorialID, string>(TutorialManager.TutorialID.JUMP, "TUTO_JUMP"),
		new KeyValuePair<TutorialManager.TutorialID, string>(TutorialManager.TutorialID.CROUCH, "TUTO_CROUCH"),
		new KeyValuePair<TutorialManager.TutorialID, string>(TutorialManager.TutorialID.SPEED_UP, "TUTO_SPEED_UP"),
		new KeyValuePair<TutorialManager.TutorialID, string>(TutorialManager.TutorialID.REPRODUCTION, "TUTO_REPRODUCTION"),
	};

	public static void Fill(LevelPatternManager manager, string[] patternLoop)
	{
		// This must run before Levels and Ref. On the first call, patterns is still null and
		// FindIndex would throw; on later calls it would search the previous list.
		patterns = Patterns();
		manager.levelPatternConfigsLoaded = patterns;
		manager.levelConfigs = Levels();
		manager.initialPatternConfigIndex = Ref("START");
		manager.initialPatternWithBonusesConfigIndex = Ref("START_WITH_BONUSES");
		manager.patternConfigForRespawn = Ref("NEUTRAL");
		// All three transition slots point to the single TRANSITION pattern.
		manager.transitionPatternWithoutEnvironmentChange = Ref("TRANSITION");
		manager.transitionPatternFromCaveToOther = Ref("TRANSITION");
		manager.transitionPatternFromOtherToCave = Ref("TRANSITION");
		manager.generationMethod = LPM.GenerationMethod.LEVEL_BASED_GENERATION;

		if (patternLoop != null && patternLoop.Length > 0)
		{
			// Names are trimmed, and unknown ones are dropped after Index logs a warning. For
			// example, "TREX", " DIPLO" and "NOPE" give {24, 20}, following the order of the
			// Patterns list.
			int[] loop = patternLoop.Select(n => Index(n.Trim())).Where(i => i >= 0).ToArray();
			// If no name matches, generation stays level-based.
			if (loop.Length > 0)
			{
				manager.generationMethod = LPM.GenerationMethod.LOOP_ON_DEBUG_LIST;
				manager.debugPatternConfig = loop;
			}
		}
	}

	static int Index(string name)
	{
		// FindIndex returns the first match, or -1 if there is none. The names in Patterns are all
		// distinct.
		int index = patterns.FindIndex(p => p.name == name);
		if (index < 0)
			Debug.LogWarning("MainLevels : no pattern " + name);
		return index;
	}

	static LPM.LevelConfigPattern Ref(string name, int weight = 1)
	{
		// An unknown name still yields a reference with index -1, after the warning.
		return new LPM.LevelConfigPattern(name, Index(name), weight);
	}

	// ---------------------------------------------------------------- levels

	static LPM.LevelConfig Level(string name, string environment, float duration, params LPM.LevelConfigPattern[] weighted)
	{
		LPM.LevelConfig level = new LPM.LevelConfig();
		level.name = name;
		level.environmentName = environment;
		level.duration = duration;
		// The weighted references are copied into a list, in call order.
		level.levelConfigPatterns = weighted.ToList();
		return level;
	}

	static LPM.LevelConfig[] Levels()
	{
		// These are the weights for the final Cave level. COINS and HEN count twice; every other
		// entry counts once.
		List<LPM.LevelConfigPattern> last = new List<LPM.LevelConfigPattern>
		{
			Ref("COINS", 2), Ref("HEN", 2), Ref("GAP"), Ref("KILL"), Ref("EPINEUX"), Ref("MUD"), Ref("COLLAPSE"),
			Ref("FAILLE_FIXE"), Ref("FAILLE_SHOOTER"), Ref("FAILLE_SHOOTER_TIMED"), Ref("FAILLE_SCROLLING"),
			Ref("DIPLO"), Ref("PTERO_ANNONCE"), Ref("PTERO_HORIZONTAL"), Ref("PTERO_SUIVEUR"),
			Ref("POWERUP_MAGNET"), Ref("POWERUP_GLIDER"), Ref("POWERUP_ROBOT"), Ref("TREX"),
		};

		// Level3's duration of 100000 is far above the 40 and 60 of the first two levels. Only
		// Level1 includes CROUCH.
		return new LPM.LevelConfig[]
		{
			Level("Level1", "Plain", 40,
				Ref("COINS", 3), Ref("HEN", 2), Ref("GAP", 2), Ref("KILL"), Ref("EPINEUX"), Ref("MUD"), Ref("CROUCH"),
				Ref("FAILLE_FIXE"), Ref("POWERUP_MAGNET")),
			Level("Level2", "Plain", 60,
				Ref("COINS", 2), Ref("HEN", 2), Ref("COLLAPSE"), Ref("FAILLE_SHOOTER"), Ref("FAILLE_SHOOTER_TIMED"),
				Ref("FAILLE_SCROLLING"), Ref("DIPLO"), Ref("PTERO_ANNONCE"), Ref("PTERO_HORIZONTAL"), Ref("PTERO_SUIVEUR"),
				Ref("POWERUP_GLIDER"), Ref("POWERUP_ROBOT")),
			Level("Level3", "Cave", 100000, last.ToArray()),
		};
	}

	// ---------------------------------------------------------------- patterns

	static LPM.LevelPatternConfig Pattern(string name, float length, params LPM.LevelPatternConfigElement[][] elements)
	{
		LPM.LevelPatternConfig config = new LPM.LevelPatternConfig();
		config.name = name;
		// The pattern's end is its length along +x, for example (40, 0, 0) for START.
		config.endPatternLocalPosition = new Vector3(length, 0, 0);
		// Element arrays are flattened in argument order, so a helper that yields several
		// elements, such as Ground, adds all of them.
		config.elements = elements.SelectMany(e => e).ToList();
		return config;
	}

	static LPM.LevelPatternConfigElement[] El(string id, float x, float y = 0, params object[] parameters)
	{
		LPM.LevelPatternConfigElement e = new LPM.LevelPatternConfigElement();
		e.name = id;
		e.ID = id;
		e.localPosition = new Vector3(x, y, 0);
		e.parametersInInspector = new List<LPM.LevelPatternConfigElement.DictionaryEntry>();
		// Parameters are read as key/value pairs, and a trailing unpaired item is ignored. Each
		// key must be a string, or the cast throws. For example, "annonceSpeed", 0.5f becomes the
		// entry annonceSpeed = "0.5".
		for (int i = 0; i + 1 < parameters.Length; i += 2)
			e.parametersInInspector.Add(new LPM.LevelPatternConfigElement.DictionaryEntry((string)parameters[i], Str(parameters[i + 1])));
		return new LPM.LevelPatternConfigElement[] { e };
	}

	static string Str(object value)
	{
		// The invariant culture keeps the decimal point, giving "0.5" and not "0,5" under a comma
		// locale. Integers come out as plain digits, for example 2 gives "2".
		return value is float ? ((float)value).ToString(CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	// Ground from x0 to x1 in pieces of at most 10 units.
	static LPM.LevelPatternConfigElement[] Ground(float x0, float x1)
	{
		List<LPM.LevelPatternConfigElement> list = new List<LPM.LevelPatternConfigElement>();
		// Ground(0, 14) gives a full piece at x 0 with scale 1, then a piece at x 10 with scale
		// min(10, 4) / 10 = 0.4. The 0.01 margin keeps float drift from adding a sliver at the
		// end, and the result is empty when x1 is not beyond x0.
		for (float x = x0; x < x1 - 0.01f; x += 10)
		{
			LPM.LevelPatternConfigElement e = El("GROUND", x)[0];
			e.localScale = new Vector3(Mathf.Min(10, x1 - x) / 10f, 1, 1);
			list.Add(e);
		}
		return list.ToArray();
	}

	static LPM.LevelPatternConfigElement[] Scaled(string id, float x, float length)
	{
		LPM.LevelPatternConfigElement e = El(id, x)[0];
		// Unlike Ground, the length goes straight into scale x; for example, the MUD strip gets
		// 30.
		e.localScale = new Vector3(length, 1, 1);
		return new LPM.LevelPatternConfigElement[] { e };
	}

	static LPM.LevelPatternConfigElement[] Tutorial(TutorialManager.TutorialID id, float infoX, float successX)
	{
		// Both triggers are placed relative to the element. In TUTO_JUMP, with infoX 6 and
		// successX 19, the success trigger sits at local x 13, which is pattern x 19, past the gap
		// from 14 to 17.
		return El("TUTORIAL_PART", infoX, 0,
			"tutorialId", id.ToString(),
			"triggerInfoTranformLocalPositionX", 0f, "triggerInfoTranformLocalPositionY", 1f, "triggerInfoTranformLocalPositionZ", 0f,
			"triggerSuccessTranformLocalPositionX", successX - infoX, "triggerSuccessTranformLocalPositionY", 1f, "triggerSuccessTranformLocalPositionZ", 0f);
	}

	static LPM.LevelPatternConfigElement[] CoinGroup(float x, float y, int count, float step)
	{
		// Coins are spaced step apart from x. CoinGroup(6, 0.7f, 5, 1.5f) places coins at local x
		// 0, 1.5, 3, 4.5 and 6, which is pattern x 6 to 12, all at height 0.7.
		List<object> p = new List<object> { "numberOfElements", count };
		for (int i = 0; i < count; i++)
			p.AddRange(new object[] { "poolabledObjectID_" + i, "COIN", "localPositionX_" + i, i * step, "localPositionY_" + i, 0f, "localPositionZ_" + i, 0f });
		return El("COIN_GROUP", x, y, p.ToArray());
	}

	// A stone, upright (two times in three) or tilted.
	static LPM.LevelPatternConfigElement[] RandomStone(float x)
	{
		List<object> p = new List<object> { "numberOfElements", 2 };
		// Both choices use KILL_STONE and differ only in their z rotation, 0 or 20.
		float[] weights = { 2f, 1f }, tilts = { 0f, 20f };
		for (int i = 0; i < 2; i++)
			p.AddRange(new object[] { "spawnWeight_" + i, weights[i], "poolabledObjectID_" + i, "KILL_STONE",
				"localPositionX_" + i, 0f, "localPositionY_" + i, 0f, "localPositionZ_" + i, 0f,
				"localEulerAnglesX_" + i, 0f, "localEulerAnglesY_" + i, 0f, "localEulerAnglesZ_" + i, tilts[i] });
		return El("RANDOM_SPAWN_GROUP", x, 0, p.ToArray());
	}

	// Pieces of scenery behind the chicken's lane, every step units from x.
	static LPM.LevelPatternConfigElement[] Decorations(float x, int count, float step)
	{
		List<object> p = new List<object> { "numberOfElements", count };
		for (int i = 0; i < count; i++)
			p.AddRange(new object[] { "poolabledObjectID_" + i, "DECORATION", "localPositionX_" + i, i * step, "localPositionY_" + i, 0f, "localPositionZ_" + i, 2.5f });
		// In TRANSITION, Decorations(5, 3, 10) puts pieces at pattern x 5, 15 and 25, all at z
		// 2.5.
		return El("ELEMENTS_GROUP", x, 0, p.ToArray());
	}

	static LPM.LevelPatternConfigElement[] CollapsingChain(float x, int pieces)
	{
		// Pieces are spaced 4 units apart. In COLLAPSE, CollapsingChain(8, 4) places them at
		// pattern x 8, 12, 16 and 20, between the ground that ends at 8 and the ground that
		// restarts at 24.
		List<object> p = new List<object> { "collapseDelay", 0.5f, "collapseSpeed", 1f, "numberOfElements", pieces,
			"triggerTransformLocalPositionX", 0f, "triggerTransformLocalPositionY", 1f, "triggerTransformLocalPositionZ", 0f,
			"cameraShakeTriggerTransformLocalPositionX", 0f, "cameraShakeTriggerTransformLocalPositionY", 1f, "cameraShakeTriggerTransformLocalPositionZ", 0f };
		for (int i = 0; i < pieces; i++)
			p.AddRange(new object[] { "poolabledObjectID_" + i, "COLLAPSING_ELEMENT", "speedOffset_" + i, 0f, "fallingSpeed_" + i, 8f, "fallingDistance_" + i, 20f,
				"localPositionX_" + i, i * 4f, "localPositionY_" + i, 0f, "localPositionZ_" + i, 0f,
				"localEulerAnglesX_" + i, 0f, "localEulerAnglesY_" + i, 0f, "localEulerAnglesZ_" + i, 0f });
		return El("COLLAPSING_CHAIN", x, 0, p.ToArray());
	}

	static LPM.LevelPatternConfigElement[] Diplodocus(float x)
	{
		// numberOfSteps is 2, matching the _0 and _1 entries. Boolean values are passed as the
		// strings "True". The dinosaur itself sits at local (9.5, -1), relative to the element.
		return El("DIPLODOCUS", x, 0,
			"useFirstStep", "True", "activateOnlyWhenTriggered", "True", "fakeDistanceForDelay", 0f,
			"speedRelativeToChickenSpeedBeforeFirstStep", 1f, "distanceBeforeFirstStep", 0f,
			"fallAnimationSpeed", 1f, "liftAnimationSpeed", 1f, "pauseTimeBeforeLiftAnimation", 0f,
			"numberOfSteps", 2,
			"animationSpeed_0", 1f, "pauseTimeBeforeAnimation_0", 0f, "distance_0", 19.24231f,
			"animationSpeed_1", 1f, "pauseTimeBeforeAnimation_1", 0f, "distance_1", 19.24231f,
			"triggerTransformLocalPositionX", 0f, "triggerTransformLocalPositionY", 1f, "triggerTransformLocalPositionZ", 0f,
			"triggerTransformLocalEulerAnglesX", 0f, "triggerTransformLocalEulerAnglesY", 0f, "triggerTransformLocalEulerAnglesZ", 0f,
			"diploTransformLocalPositionX", 9.5f, "diploTransformLocalPositionY", -1f, "diploTransformLocalPositionZ", 0f,
			"diploTransformLocalEulerAnglesX", 0f, "diploTransformLocalEulerAnglesY", 0f, "diploTransformLocalEulerAnglesZ", 0f);
	}

	static LPM.LevelPatternConfigElement[] PteroSuiveur(float x, params float[] attackX)
	{
		// The trigger count follows the arguments. PteroSuiveur(5, 25, 45) places attack triggers
		// at local x 25 and 45, which is pattern x 30 and 50, inside the pattern's length of 60.
		List<object> p = new List<object> { "numberOfAttackTriggers", attackX.Length };
		for (int i = 0; i < attackX.Length; i++)
			p.AddRange(new object[] { "localPositionX_" + i, attackX[i], "localPositionY_" + i, 1f, "localPositionZ_" + i, 0f });
		return El("PTERO_SUIVEUR", x, 0, p.ToArray());
	}

	static LPM.LevelPatternConfigElement[] TRex(float x, float endX)
	{
		// In TREX, TRex(10, 70) puts the end-of-chase trigger at local x 70, which is pattern x
		// 80, before the pattern ends at 90.
		return El("TREX", x, 0, "speedPoursuiteRelativeToMax", 0.9f,
			"triggerFinPoursuiteTranformLocalPositionX", endX, "triggerFinPoursuiteTranformLocalPositionY", 1f, "triggerFinPoursuiteTranformLocalPositionZ", 0f,
			"triggerFinPoursuiteTranformLocalEulerAnglesX", 0f, "triggerFinPoursuiteTranformLocalEulerAnglesY", 0f, "triggerFinPoursuiteTranformLocalEulerAnglesZ", 0f,
			"triggerFinPoursuiteTranformLocalScaleX", 1f, "triggerFinPoursuiteTranformLocalScaleY", 1f, "triggerFinPoursuiteTranformLocalScaleZ", 1f);
	}

	static List<LPM.LevelPatternConfig> Patterns()
	{
		// List order fixes each pattern's index, so inserting, removing or reordering entries
		// shifts every index that Ref, Index and the debug loop use.
		List<LPM.LevelPatternConfig> list = new List<LPM.LevelPatternConfig>
		{
			// where the run starts (the chicken appears at x 20 of it, through the initial portal)
			Pattern("START", 40, Ground(0, 40), El("INITIAL_PORTAL", 20)),
			Pattern("START_WITH_BONUSES", 60, Ground(0, 60), El("INITIAL_PORTAL", 20)),
			// plain ground: every other pattern, where a chick takes the chicken's place
			Pattern("NEUTRAL", 20, Ground(0, 20)),
			Pattern("TRANSITION", 30, Ground(0, 30), Decorations(5, 3, 10)),

			Pattern("TUTO_JUMP", 30, Ground(0, 14), Ground(17, 30), Tutorial(TutorialManager.TutorialID.JUMP, 6, 19)),
			Pattern("TUTO_CROUCH", 30, Ground(0, 30), El("CROUCH_BAR", 14), Tutorial(TutorialManager.TutorialID.CROUCH, 6, 20)),
			Pattern("TUTO_SPEED_UP", 40, Ground(0, 40), Tutorial(TutorialManager.TutorialID.SPEED_UP, 4, 30)),
			Pattern("TUTO_REPRODUCTION", 30, Ground(0, 30), El("HEN", 15), Tutorial(TutorialManager.TutorialID.REPRODUCTION, 6, 20)),

			Pattern("COINS", 30, Ground(0, 30), CoinGroup(6, 0.7f, 5, 1.5f), El("COIN", 22, 2.5f)),
			Pattern("HEN", 30, Ground(0, 30), El("HEN", 15)),
			Pattern("GAP", 30, Ground(0, 12), Ground(16, 30)),
			Pattern("CROUCH", 30, Ground(0, 30), El("CROUCH_BAR", 14)),
			Pattern("KILL", 30, Ground(0, 30), RandomStone(15)),
			Pattern("MUD", 40, Ground(0, 40), Scaled("MUD", 5, 30)),
			Pattern("EPINEUX", 30, Ground(0, 30), El("EPINEUX", 15)),
			Pattern("COLLAPSE", 32, Ground(0, 8), CollapsingChain(8, 4), Ground(24, 32)),
			Pattern("FAILLE_FIXE", 30, Ground(0, 12), Ground(15, 30), El("FAILLE_FIXE", 12)),
			Pattern("FAILLE_SHOOTER", 40, Ground(0, 40), El("FAILLE_SHOOTER", 25)),
			Pattern("FAILLE_SHOOTER_TIMED", 40, Ground(0, 40), El("FAILLE_SHOOTER_TIMED", 30)),
			Pattern("FAILLE_SCROLLING", 40, Ground(0, 40), El("FAILLE_SCROLLING", 15)),

			Pattern("DIPLO", 70, Ground(0, 70), El("DIPLO_ANNONCE", 2, 0, "annonceSpeed", 0.5f), Diplodocus(10)),
			Pattern("PTERO_ANNONCE", 30, Ground(0, 30), El("PTERO_ANNONCE", 5)),
			Pattern("PTERO_HORIZONTAL", 40, Ground(0, 40), El("PTERO_HORIZONTAL", 5)),
			Pattern("PTERO_SUIVEUR", 60, Ground(0, 60), PteroSuiveur(5, 25, 45)),
			Pattern("TREX", 90, Ground(0, 90), El("TREX_ANNONCE", 2), TRex(10, 70), El("CAMERA_SHAKE", 10)),

			Pattern("POWERUP_MAGNET", 40, Ground(0, 40), El("POWERUP_MAGNET", 10), CoinGroup(25, 3, 5, 1.5f)),
			Pattern("POWERUP_GLIDER", 40, Ground(0, 40), El("POWERUP_GLIDER", 10)),
			Pattern("POWERUP_ROBOT", 40, Ground(0, 40), El("POWERUP_ROBOT", 10), El("EPINEUX", 30)),
		};

		foreach (LPM.LevelPatternConfig p in list)
		{
			// The content flags come from names alone. containsPtero is true for the three PTERO_
			// patterns, containsPowerUp for the three POWERUP_ patterns, and every flag is false
			// for other names, so renaming a pattern changes its flags.
			p.containsDiplo = p.name == "DIPLO";
			p.containsPtero = p.name.StartsWith("PTERO");
			p.containsTRex = p.name == "TREX";
			p.containsPowerUp = p.name.StartsWith("POWERUP");
			p.containsPowerUp_MagneticChicken = p.name == "POWERUP_MAGNET";
			p.containsPowerUp_MoonGravity = p.name == "POWERUP_GLIDER";
			p.containsPowerUp_Chickenator = p.name == "POWERUP_ROBOT";
		}
		return list;
	}
}
