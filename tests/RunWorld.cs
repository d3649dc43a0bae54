using System;
using UnityEngine;

// The run of the host's Main scene, started as the game starts it on a fresh data folder: the tutorials passed
// (unless asked), the named patterns looped (the level manager's debug list) or else the levels.
public static class RunWorld
{
	public static Vector3 chicken { get { return GameManager.manager.pouletTransform.position; } }

	// A fresh data folder, the tutorials passed if asked.
	public static string Fresh(bool tutorialsPassed)
	{
		string dir = World.Fresh();
		if (tutorialsPassed)
		{
			foreach (TutorialManager.TutorialID id in Enum.GetValues(typeof(TutorialManager.TutorialID)))
				PlayerPrefs.SetInt("Tutorial." + id, 1);
			PlayerPrefs.SetInt("Tutorial.BONUSES_AT_START", 1);
		}
		PlayerPrefs.Save();
		return dir;
	}

	// Boots "Main" without running a frame, so the managers can still be seeded.
	public static Player Boot(bool tutorialsPassed, params string[] patterns)
	{
		string dir = Fresh(tutorialsPassed);
		string[] loop = Scenes.mainPatternLoop;
		Scenes.mainPatternLoop = patterns.Length > 0 ? patterns : null;
		try { return Player.Boot(dir, "Main"); }
		finally { Scenes.mainPatternLoop = loop; }
	}

	// The chicken runs.
	public static Player Run(params string[] patterns)
	{
		Player player = Boot(true, patterns);
		UntilState(GameManager.GameState.PLAYING, 1);
		return player;
	}

	public static void UntilState(GameManager.GameState state, float maxSeconds = 10)
	{
		World.Until(() => GameManager.manager.gameState == state, maxSeconds);
	}

	// After a game over, the reward of the first start's gift is taken (OK), then the end screen stands.
	public static void UntilEndScreen(Player player)
	{
		World.Until(() => RewardScreen.manager, 5);
		player.Click("okButton");
		World.Until(() => HUDManager.manager.endGameScreen.activeSelf, 5);
	}
}
