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
}
