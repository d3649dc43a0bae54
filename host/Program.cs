// The start: does Unity's part and no more. Registers the scenes in build order, loads the first one (or the scene
// named on the command line) and runs the frames, driven by the typed commands of Player.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string dataPath = Environment.GetEnvironmentVariable("CHICKEN_DATA");
		if (string.IsNullOrEmpty(dataPath))
			dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ChickenRun");
		Player player = Player.Boot(dataPath, args.Length > 0 ? args[0] : null);
		string line = null;
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
		{
			if (line.Trim() == "quit")
				break;
			try { player.Command(line); }
			catch (Exception e) { Console.WriteLine("! " + e.Message); }
		}
		// typed quit, or the game quit by itself
		if (line != null || Engine.quitRequested)
			player.Quit();
		Scenes.StopServices();
		return 0;
	}
}
