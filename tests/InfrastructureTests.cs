/*
 * Tests for the game's plumbing, each starting from World.Fresh(). They cover the object pool's
 * init/activate cycle, the MD5 signature, flags that outlive a restart, the highscore, decimal
 * parsing of setup XML under a comma-decimal culture, and the database copy that survives a quit.
 * The directory returned by World.Fresh() is passed back to World.Restart, World.Home or
 * Player.Boot to start again on the same saved data.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

public class InfrastructureTests
{
	/// <summary>
	/// Records each pool callback after the base call has run, so an entry shows the state the base
	/// left: in Init, whether _transform is already set; in Activate, whether the object is active.
	/// </summary>
	class Recorder : PoolableObject
	{
		public List<string> calls = new List<string>();
		public override void Init(string id) { base.Init(id); calls.Add("Init " + id + " " + (_transform != null)); }
		public override void Activate() { base.Activate(); calls.Add("Activate " + gameObject.activeSelf); }
		public override void Desactivate() { base.Desactivate(); calls.Add("Desactivate"); }
	}

	[Fact]
	public void PoolInitsOnceActivatesEachHandOutAndReusesReturnedInstances()
	{
		World.Fresh();
		GameObject template = Engine.CreatePrefab("ROCK");
		template.AddComponent<Recorder>();
		GameObjectPoolManager pool = World.Add<GameObjectPoolManager>();
		pool.templates.Add(new GameObjectPoolManager.PoolTemplate { id = "ROCK", prefab = template });
		// Awake is sent only after the ROCK template is in templates, so the pool finds it when it
		// wakes.
		pool.SendMessage("Awake");

		GameObject first = pool.CreateNewInstanceOf("ROCK", new Vector3(3, 0, 0));
		Assert.Equal(3f, first.transform.position.x);
		pool.DestroyGameObject(first);
		GameObject second = pool.CreateNewInstanceOf("ROCK");

		Assert.Same(first, second);
		// Init runs once for the instance's whole life, Activate on each hand-out with the object
		// already active, and Desactivate when it is handed back.
		Assert.Equal(new[] { "Init ROCK True", "Activate True", "Desactivate", "Activate True" }, second.GetComponent<Recorder>().calls);
		// A request made while the only pooled instance is still out gets a new object.
		Assert.NotSame(second, pool.CreateNewInstanceOf("ROCK"));
	}

	[Fact]
	public void Md5SignatureOfAKnownString()
	{
		World.Fresh();
		AppSettings settings = World.Add<AppSettings>();
		settings.hmacMd5Key = "c";
		// md5("ab_c")
		Assert.Equal("b729e657a1c56541d587f2fb7bc81b51", settings.getMd5Hash("ab"));
		// Checks the MD5 class alone, so a failure here is told apart from a failure in how
		// getMd5Hash builds its input.
		Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Md5Of("abc"));
	}

	static string Md5Of(string s)
	{
		MD5.MD5 md5 = new MD5.MD5();
		md5.init();
		// The length is the number of chars; with ASCII input that equals the number of bytes
		// hashed.
		md5.update(s.ToCharArray(), (ulong)s.Length);
		md5.md5final();
		return md5.toHexString();
	}

	[Fact]
	public void AFlagSurvivesARestart()
	{
		string dir = World.Fresh();
		World.Add<FlagsManager>().SetFlag("OPEN_MENU_MARKET", true);
		// Saved before the restart, so the flag is on disk in dir when World.Restart reads it
		// back.
		PlayerPrefs.Save();

		World.Restart(dir);
		FlagsManager flags = World.Add<FlagsManager>();
		Assert.True(flags.IsFlagUp("OPEN_MENU_MARKET"));
		// A flag that was never set reads as down.
		Assert.False(flags.IsFlagUp("RESET_TUTORIAL"));
	}

	[Fact]
	public void OnlyTheHighestHighscoreIsKept()
	{
		World.Fresh();
		CreditsManager credits = World.Add<CreditsManager>();
		credits.highscoreDistance = 120f;
		// A lower value is ignored: after 120 then 80 the highscore stays 120, and 300 replaces
		// it.
		credits.highscoreDistance = 80f;
		Assert.Equal(120f, credits.highscoreDistance);
		credits.highscoreDistance = 300f;
		Assert.Equal(300f, credits.highscoreDistance);
	}

	// Setup files have dot decimals; a device with comma decimals reads them the same.
	[Fact]
	public void AChickenSetupReadsItsDotDecimalsUnderACommaDecimalCulture()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		// fr-FR takes a comma as its decimal separator, so reading "9.5" with the current culture
		// would not give 9.5. The finally block puts the old culture back for the other tests.
		CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
		try
		{
			CharacterSetup.Setup setup = new CharacterSetup.Setup();
			// The second string is the base setup; the dodo's 9.5 must win over the base's 20 for
			// gravity.
			setup.LoadSetup("<SETUP name=\"dodo\"><gravity bodyPart=\"body\" value=\"9.5\"/></SETUP>",
				"<SETUP name=\"base\"><gravity bodyPart=\"body\" value=\"20\"/></SETUP>");
			Assert.Equal(9.5f, setup.dicoVariables["gravity"].value);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void AnEventSetupReadsItsDotDecimalDefaultFileUnderACommaDecimalCulture()
	{
		World.Fresh();
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
		try
		{
			EventVariables setup = World.Add<EventVariables>();
			setup.eventName = "RACE";
			setup.nSetups = 1;
			setup.setupXMLdefault = new TextAsset("RACE", "<EVENTVARIABLES name=\"RACE\"><speed min=\"0.5\" max=\"2\" value=\"1.5\"/></EVENTVARIABLES>");
			setup.SendMessage("LoadSetupFromDefaultFile");
			Assert.Equal(1.5f, setup.listSetups[0].dicoVariables["speed"].value);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	// The game works on a copy of its database, saved at the end of a game and when the app quits: what came after
	// the end of a game is read back after a quit and a restart.
	[Fact]
	public void WhatCameAfterTheEndOfAGameIsReadBackAfterAQuitAndARestart()
	{
		string dir = World.Fresh();
		Player player = World.Home(dir);
		// 42 is saved explicitly. The 8 that follows is only saved by Quit, so the 50 read after
		// the reboot (42 + 8) shows that the quit wrote the database.
		StatisticsManager.manager.DistanceHasBeenRun(42f);
		player.Frames(3);
		SQLiteDBManager.manager.SaveDatabaseToFile();
		StatisticsManager.manager.DistanceHasBeenRun(8f);
		player.Frames(3);
		player.Quit();

		Player.Boot(dir);
		World.Until(() => StatisticsManager.manager.isReady);
		Assert.Equal(50f, StatisticsManager.manager.GetStatistics("STAT_DIST_RUN_GLOBAL"));
	}
}
