// The scene list in build order, as the code expects it: the splash scenes load the next scene by index, and
// "Menu", "LoadingScene" and "Main" are loaded by name. Each scene is a method that builds its objects in code.
using System;
using UnityEngine;

public static partial class Scenes
{
	public static readonly string[] buildOrder = { "Garlezo", "Intersticiel", "Menu", "LoadingScene", "Main" };

	public static void Register()
	{
		Engine.RegisterScene("Garlezo", BuildGarlezo);
		Engine.RegisterScene("Intersticiel", BuildIntersticiel);
		Engine.RegisterScene("Menu", BuildMenu);
		Engine.RegisterScene("LoadingScene", BuildLoadingScene);
		Engine.RegisterScene("Main", BuildMain);
		RegisterDebugScenes();
	}

	public static void StopServices()
	{
		GameServers.Stop();
	}
}
