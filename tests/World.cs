using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh engine with its own data folder; Restart keeps the folder, as a second start of the game does.
public static class World
{
	public static string Fresh()
	{
		string dir = Path.Combine(Path.GetTempPath(), "chicken-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Restart(dir);
		return dir;
	}

	public static void Restart(string dir)
	{
		Engine.Reset();
		Engine.SetDataPath(dir, Path.Combine(dir, "cache"));
		Engine.Seed(1);
	}

	public static T Add<T>(string name = null) where T : Component
	{
		return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
	}

	// The game started from its first scene until the home menu stands with its chicken built; the Facebook
	// connect window of a first start is skipped (and the skip remembered) unless keepFacebookWindow.
	public static Player Home(string dir, bool keepFacebookWindow = false)
	{
		Player player = Player.Boot(dir);
		Until(() => Menu.manager && Menu.manager.playButtonGO.activeSelf && MissionsManager.manager.currentMissionsDescrProgress.Count > 0, 20f);
		if (FacebookCustomManager_Window.manager && !keepFacebookWindow)
			player.Press("homeButton");
		return player;
	}

	// Presses each button in turn, as a player does, with a frame after each for the screen it opens to start.
	public static void Press(this Player player, params string[] names)
	{
		foreach (string name in names)
		{
			Assert.True(player.Click(name), "no button " + name);
			player.Frames(1);
		}
	}

	// Runs frames until the condition holds, at most maxSeconds of game time.
	public static void Until(Func<bool> condition, float maxSeconds = 10f)
	{
		for (int i = Mathf.CeilToInt(maxSeconds / Engine.frameStep); i > 0 && !condition(); i--)
			Engine.Step();
		Assert.True(condition(), "not reached in " + maxSeconds + " s");
	}

	// What the game prints from now on (Debug.Log, the plugin stand-ins, Application.OpenURL).
	public static StringWriter Log()
	{
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		return log;
	}
}
