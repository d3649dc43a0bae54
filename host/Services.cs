// Starts the stand-in of the game's servers (stubs/Servers/GameServers.cs) on this machine, on a free port of the loopback address, which serverUrl then names,
// with the key the game signs with, keeping its file in a "servers" folder beside the game's data.
using System;
using System.IO;

public static partial class Scenes
{
	public static void StartServices(string dataPath)
	{
		try { serverUrl = GameServers.Start(Path.Combine(dataPath, "servers"), signingKey, 0); }
		catch (Exception e) { Console.WriteLine("! game servers not started: " + e.Message); }
	}
}
