using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using State = GameManager.GameState;

// The run, through the host's Main scene frame by frame with the stand-in's touches.
public class RunTests : IDisposable
{
	static GameManager game { get { return GameManager.manager; } }
	static ChickenMotor motor { get { return GameManager.manager.chickenMotor; } }

	// a run test fails when the game logs an exception
	readonly List<string> exceptions = new List<string>();

	public RunTests()
	{
		Application.RegisterLogCallback((text, stack, type) => { if (type == LogType.Exception) exceptions.Add(text + "\n" + stack); });
	}

	public void Dispose()
	{
		Application.RegisterLogCallback(null);
		Assert.Empty(exceptions);
	}

	// ---------------------------------------------------------------- the motor, the deaths

	[Fact]
	public void AJumpRisesToItsBaseHeightAndLandsBackOnTheGround()
	{
		Player player = RunWorld.Run("NEUTRAL");
		player.Seconds(1);
		player.Swipe(true);
		Assert.True(motor.IsJumping());
		float top = 0;
		World.Until(() => { top = Mathf.Max(top, RunWorld.chicken.y); return motor.IsGrounded(); }, 2);
		Assert.InRange(top, motor.jumping.baseHeight - 0.2f, motor.jumping.baseHeight + 0.05f);
		Assert.False(motor.IsJumping());
		Assert.Equal(0f, RunWorld.chicken.y, 2);
	}

	[Fact]
	public void ACrouchEndsAfterItsDuration()
	{
		Player player = RunWorld.Run("NEUTRAL");
		player.Seconds(1);
		CharacterController body = game.pouletGameObject.GetComponent<CharacterController>();
		float standing = body.height;
		player.Swipe(false);
		Assert.True(motor.IsCrouching());
		Assert.True(body.height < standing);
		player.Seconds(motor.crouching.crouchingDuration - 0.2f);
		Assert.True(motor.IsCrouching());
		player.Seconds(0.3f);
		Assert.False(motor.IsCrouching());
		Assert.Equal(standing, body.height);
	}

	// The chick of last chance: used, the chicken comes back on the next neutral ground; left to time out, the game ends.
	[Fact]
	public void ADeathWithTheChickOfLastChanceInStockRespawnsWhenUsedAndEndsWhenLeft()
	{
		Player player = RunWorld.Run("GAP");
		BonusManager.manager.SetQuantity("CHICK_LAST_CHANCE", 2);
		RunWorld.UntilState(State.WAITING_FOR_DEATH_BONUSES);
		Assert.Contains("button CHICK_LAST_CHANCE", player.Show());
		player.Click("CHICK_LAST_CHANCE");
		Assert.Equal(1, BonusManager.manager.GetQuantity("CHICK_LAST_CHANCE"));
		RunWorld.UntilState(State.PLAYING, 5);
		Assert.Equal(0, PoussinsManager.manager.numberOfPoussins);

		RunWorld.UntilState(State.WAITING_FOR_DEATH_BONUSES);
		player.Seconds(PowerUpConsommableScreenManager.manager.deathBonusesButtonsDisplayDuration + 0.1f);
		Assert.Equal(State.END_GAME, game.gameState);
		Assert.Equal(1, BonusManager.manager.GetQuantity("CHICK_LAST_CHANCE"));
		player.Seconds(1);
		Assert.DoesNotContain("CHICK_LAST_CHANCE", player.Show());
	}

	// fallen into a gap, or crushed under the diplodocus's foot
	[Theory]
	[InlineData("GAP")]
	[InlineData("DIPLO")]
	public void AChickTakesTheDeadChickensPlaceAndTheRunGoesOn(string pattern)
	{
		Player player = RunWorld.Run(pattern);
		PoussinsManager.manager.AddPoussin();
		PoussinsManager.manager.AddPoussin();
		RunWorld.UntilState(State.WAITING_FOR_NEUTRAL_PATTERN);
		RunWorld.UntilState(State.PLAYING, 5);
		Assert.Equal(1, PoussinsManager.manager.numberOfPoussins);
		float x = RunWorld.chicken.x;
		player.Seconds(1);
		Assert.True(RunWorld.chicken.x > x + 3);
		Assert.True(motor.IsGrounded());
	}

	// ---------------------------------------------------------------- the run, job by job

	// 1. The chicken runs, the camera follows, patterns come ahead and the passed ones go back to the pool.
	[Fact]
	public void ARunMovesOnWithTheCameraNewPatternsAheadAndTheDistanceOnTheHud()
	{
		Player player = RunWorld.Run("NEUTRAL", "COINS");
		LevelPatternManager levels = LevelPatternManager.manager;
		GameObject first = levels.patternInstances[0]._gameObject;
		float offset = game.chickenCamera._transform.position.x - RunWorld.chicken.x;
		player.Seconds(10);
		Assert.Equal(State.PLAYING, game.gameState);
		Assert.InRange(RunWorld.chicken.x, 50, 80);
		Assert.InRange(game.chickenCamera._transform.position.x - RunWorld.chicken.x, offset - 1, offset + 1);
		Assert.DoesNotContain(levels.patternInstances, p => p._gameObject == first);
		Assert.False(first.activeSelf);
		Assert.True(levels.patternInstances.Last().endPosition.x > game.chickenCamera._transform.position.x + levels.rightLimit);
		Assert.Contains("text   DistanceValue: " + game.distanceReached.ToString("### ### ##0. m"), player.Show());
	}

	// A pattern without its end transform is handed out as the pool does (Init, Activate) and gets one when loaded.
	[Fact]
	public void APatternWithoutAnEndTransformGetsOneOnLoading()
	{
		RunWorld.Boot(true);
		LevelPattern pattern = World.Add<LevelPattern>();
		pattern.Init("LEVEL_PATTERN_TEMPLATE");
		pattern.Activate();
		LevelPatternManager.LevelPatternConfig config = new LevelPatternManager.LevelPatternConfig();
		config.endPatternLocalPosition = new Vector3(12, 0, 0);
		pattern.LoadPattern(config);
		Assert.Equal(12f, pattern.endTransform.localPosition.x);
	}

	// While every pattern of the level is held back (its diplodocus is still about), neutral ground comes ahead.
	[Fact]
	public void NeutralPatternsComeAheadWhileEveryPatternOfTheLevelIsHeldBack()
	{
		Player player = RunWorld.Boot(true);
		LevelPatternManager levels = LevelPatternManager.manager;
		levels.levelConfigs[0].levelConfigPatterns = new List<LevelPatternManager.LevelConfigPattern> { new LevelPatternManager.LevelConfigPattern("DIPLO", levels.GetPatternIndexWithName("DIPLO")) };
		levels.NotifyDiploSpawn();
		RunWorld.UntilState(State.PLAYING, 1);
		player.Seconds(5);
		Assert.Equal(State.PLAYING, game.gameState);
		Assert.True(levels.patternInstances.Last().endPosition.x > game.chickenCamera._transform.position.x + levels.rightLimit);
		Assert.DoesNotContain(levels.patternInstances, p => p.patternName == "DIPLO");
	}

	// A random group saved with a choice whose instance was not linked loads back, spawning the linked choice.
	[Fact]
	public void ARandomGroupSavedWithAnUnlinkedChoiceLoadsItsLinkedOne()
	{
		RunWorld.Boot(true);
		GameObjectPoolManager pool = GameObjectPoolManager.manager;
		NonConfigurablePatternElementsWithRandomSpawnGroup group = pool.CreateNewInstanceOf("RANDOM_SPAWN_GROUP").GetComponent<NonConfigurablePatternElementsWithRandomSpawnGroup>();
		group.spawnConfigurations = new List<NonConfigurablePatternElementsWithRandomSpawnGroup.SpawnConfiguration>
		{
			new NonConfigurablePatternElementsWithRandomSpawnGroup.SpawnConfiguration(),
			new NonConfigurablePatternElementsWithRandomSpawnGroup.SpawnConfiguration { poolableObjectInstance = PoolableObject.GetComponentIn(pool.CreateNewInstanceOf("KILL_STONE")) },
		};
		group.LoadParameters(group.SaveParameters());
		Assert.Equal(1, group._transform.childCount);
		Assert.Equal("KILL_STONE", group._transform.GetChild(0).name);
	}

	// The level data has dot decimals (0.5); a device with comma decimals loads its patterns all the same.
	[Theory]
	[InlineData("COINS")]
	[InlineData("TRANSITION")]
	[InlineData("COLLAPSE")]
	[InlineData("DIPLO")]
	[InlineData("TREX")]
	public void APatternWithDecimalParametersLoadsUnderACommaDecimalCulture(string pattern)
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
		try
		{
			Player player = RunWorld.Run(pattern);
			player.Seconds(1);
			Assert.Equal(State.PLAYING, game.gameState);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	// The pterodactiles' trigger positions too.
	[Fact]
	public void ThePterodactilesReadTheirTriggerPositionsUnderACommaDecimalCulture()
	{
		RunWorld.Run("NEUTRAL");
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
		try
		{
			PterodactileHorizontal horizontal = GameObjectPoolManager.manager.CreateNewInstanceOf("PTERO_HORIZONTAL").GetComponent<PterodactileHorizontal>();
			horizontal.LoadParameters(new Dictionary<string, string> { { "pterodactileTriggerTransformLocalPositionX", "2.5" },
				{ "pterodactileTriggerTransformLocalPositionY", "1" }, { "pterodactileTriggerTransformLocalPositionZ", "0" } });
			Assert.Equal(2.5f, horizontal.pterodactileTrigger.transform.localPosition.x);
			PterodactileSuiveur suiveur = GameObjectPoolManager.manager.CreateNewInstanceOf("PTERO_SUIVEUR").GetComponent<PterodactileSuiveur>();
			suiveur.LoadParameters(new Dictionary<string, string> { { "numberOfAttackTriggers", "1" },
				{ "localPositionX_0", "2.5" }, { "localPositionY_0", "1" }, { "localPositionZ_0", "0" } });
			Assert.Equal(2.5f, suiveur.pterodactileTriggers[0].transform.localPosition.x);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	// 2. Holding speeds the chicken up; a swipe up before the gap carries it over onto the ground beyond.
	[Fact]
	public void HoldingSpeedsUpAndASwipeUpJumpsOverTheGap()
	{
		Player player = RunWorld.Run("GAP");
		player.Seconds(1);
		float normal = ChickenParameters.manager.horizontalNormalSpeed;
		Assert.InRange(motor.movement.velocity.x, normal - 0.1f, normal + 0.1f);
		player.Hold(2);
		Assert.True(motor.movement.velocity.x > normal + 1);
		World.Until(() => RunWorld.chicken.x > 31, 3);
		player.Swipe(true);
		World.Until(() => RunWorld.chicken.x > 40, 3);
		Assert.Equal(State.PLAYING, game.gameState);
		Assert.True(motor.IsGrounded());
	}

	// A crouch started before the bar lasts while the bar is overhead, past its duration, and the chicken passes under.
	[Fact]
	public void ASwipeDownPassesUnderTheBarCrouchingAsLongAsItIsOverhead()
	{
		Player player = RunWorld.Run("CROUCH");
		World.Until(() => RunWorld.chicken.x > 31, 6);
		player.Swipe(false);
		player.Seconds(motor.crouching.crouchingDuration + 0.1f);
		Assert.InRange(RunWorld.chicken.x, 34, 38);
		Assert.True(motor.IsCrouching());
		World.Until(() => RunWorld.chicken.x > 40, 2);
		Assert.False(motor.IsCrouching());
		Assert.Equal(State.PLAYING, game.gameState);
	}

	// 3. A line of coins and a breeding hen: the HUD counts the coins, the hen gives a chick and a DNA strand.
	[Fact]
	public void CoinsAndABreedingHenAreCountedOnTheHud()
	{
		Player player = RunWorld.Run("COINS", "HEN");
		World.Until(() => RunWorld.chicken.x > 100, 20);
		Assert.Equal(5, game.collectibleCollected);
		Assert.Equal(1, game.dnaStrandCollected);
		Assert.Equal(1, PoussinsManager.manager.numberOfPoussins);
		string shown = player.Show();
		Assert.Contains("text   CoinsCount: 5", shown);
		Assert.Contains("text   DnaCount: 1", shown);
	}

	// The bought COINS_X2 upgrade and the COINS_X2 start bonus each double a coin; the DNA stays single.
	[Fact]
	public void TheCoinUpgradeAndTheCoinBonusEachDoubleACoin()
	{
		Player player = RunWorld.Boot(true, "NEUTRAL");
		CreditsManager.manager.SetQuantity("COINS_X2", 1);
		BonusManager.manager.SetQuantity("COINS_X2", 1);
		RunWorld.UntilState(State.PLAYING, 1);
		Assert.Contains("text   CoinsX2Text: x2", player.Show());
		player.Click("COINS_X2");
		Assert.Contains("text   CoinsX4Text: x4", player.Show());
		game.Collect();
		game.DnaStrandCollected();
		Assert.Equal(4, game.collectibleCollected);
		Assert.Equal(1, game.dnaStrandCollected);
		Assert.Equal(0, BonusManager.manager.GetQuantity("COINS_X2"));
	}

	// 4. Killed on touching a stone, fallen below the camera into a gap, left behind by the camera at a crouch bar,
	// crushed under a diplodocus's foot: each death costs a chick, the last one ends the game.
	[Fact]
	public void EachWayToDieCostsAChickAndTheLastDeathEndsTheGame()
	{
		System.IO.StringWriter log = World.Log();
		RunWorld.Run("KILL", "GAP", "CROUCH", "DIPLO");
		for (int i = 0; i < 3; i++)
			PoussinsManager.manager.AddPoussin();
		RunWorld.UntilState(State.END_GAME, 60);
		string[] deaths = log.ToString().Split('\n').Where(l => l.Contains("event DEATH")).ToArray();
		Assert.Equal(4, deaths.Length);
		Assert.Contains("CHICKEN_KILLED_ON_TOUCH", deaths[0]);
		Assert.Contains("FALL_OUT_OF_SCREEN", deaths[1]);
		Assert.Contains("LEFT_OUT_OF_SCREEN", deaths[2]);
		Assert.Contains("VERTICALY_CRUSHED", deaths[3]);
		Assert.Equal(0, PoussinsManager.manager.numberOfPoussins);
	}

	// 5. Through the magnet's portal: the run stands still while its title is announced, then the coins above the
	// chicken come to it, until it wears off.
	[Fact]
	public void TheMagnetPortalIsAnnouncedPullsTheHighCoinsAndWearsOff()
	{
		RunWorld.Run("POWERUP_MAGNET", "NEUTRAL");
		ChickenController chicken = game.chickenController;
		GameObject title = HUDManager.manager.powerUpBigText_MagneticChicken.gameObject;
		World.Until(() => title.activeSelf, 8);
		Assert.True(chicken.magneticChicken_IsActive);
		Assert.Equal(0f, Time.timeScale);
		World.Until(() => RunWorld.chicken.x > 60, 10);
		Assert.False(title.activeSelf);
		Assert.Equal(5, game.collectibleCollected);
		World.Until(() => !chicken.magneticChicken_IsActive, chicken.magneticChicken_Duration);
	}

	// The robot's armour takes the spiky plant's hit in the chicken's place.
	[Fact]
	public void TheRobotTakesTheSpikyPlantsHitAndTheRunGoesOn()
	{
		RunWorld.Run("POWERUP_ROBOT", "NEUTRAL");
		ChickenController chicken = game.chickenController;
		World.Until(() => chicken.chickenator_IsActive, 8);
		World.Until(() => RunWorld.chicken.x > 55, 8);
		Assert.Equal(State.PLAYING, game.gameState);
		Assert.True(chicken.chickenator_lastTimeDammaged > 0);
		Assert.True(chicken.chickenator_IsActive);
	}

	// 6. The headstart start bonus: its button consumes it (the other bonus's button leaves, unused), the chicken
	// enters the portal ahead and comes out of the exit portal a headstart further, the distance counted.
	[Fact]
	public void TheHeadstartBonusCarriesTheChickenFromItsPortalToTheExitPortalFurtherOn()
	{
		Player player = RunWorld.Boot(true, "NEUTRAL");
		BonusManager.manager.SetQuantity("HEADSTART", 1);
		BonusManager.manager.SetQuantity("ADN_X2", 1);
		RunWorld.UntilState(State.PLAYING, 1);
		player.Click("HEADSTART");
		Assert.Equal(0, BonusManager.manager.GetQuantity("HEADSTART"));
		Assert.Equal(1, BonusManager.manager.GetQuantity("ADN_X2"));
		Vector3 exit = game.headstart_PositionPlanned;
		Assert.True(exit.x > RunWorld.chicken.x + PowerUpConsommableScreenManager.manager.headstart_Distance);
		RunWorld.UntilState(State.WAITING_FOR_HEADSTART, 5);
		RunWorld.UntilState(State.PLAYING, 10);
		Assert.InRange(RunWorld.chicken.x, exit.x - 0.5f, exit.x + 0.5f);
		Assert.True(game.distanceReached >= PowerUpConsommableScreenManager.manager.headstart_Distance);
		player.Seconds(1);
		Assert.True(motor.IsGrounded());
		Assert.DoesNotContain("button ADN_X2", player.Show());
		Assert.False(game.bonus_ADNx2);
	}

	// 7. The pause screen stops the run and switches the sounds; resuming counts 3-2-1 before the run goes on.
	[Fact]
	public void PauseStopsTheRunSwitchesTheSoundsAndResumesAfterA321Countdown()
	{
		Player player = RunWorld.Run("NEUTRAL");
		player.Seconds(1);
		player.Click("Pause");
		Assert.Equal(State.PAUSE, game.gameState);
		float x = RunWorld.chicken.x;
		player.Click("SoundOn");
		player.Click("MusicOn");
		Assert.False(OptionsManager.manager.isSoundsOn);
		Assert.False(OptionsManager.manager.isMusicOn);
		string shown = player.Show();
		Assert.Contains("button SoundOff", shown);
		Assert.Contains("button MusicOff", shown);
		player.Click("Resume");
		Assert.Contains("text   CountdownLabel: 3", player.Show());
		player.Seconds(1);
		Assert.Contains("text   CountdownLabel: 2", player.Show());
		Assert.Equal(State.PAUSE, game.gameState);
		Assert.Equal(x, RunWorld.chicken.x);
		RunWorld.UntilState(State.PLAYING, 1);
		Assert.Contains("text   CountdownLabel: Go !", player.Show());
		player.Seconds(1);
		Assert.True(RunWorld.chicken.x > x + 3);
	}

	// The user leaves the app during a run and comes back: the run stands paused on the pause screen.
	[Fact]
	public void LeavingTheAppDuringARunPausesIt()
	{
		Player player = RunWorld.Run("NEUTRAL");
		player.Seconds(1);
		player.Command("suspend");
		player.Command("resume");
		player.Frames(1);
		Assert.Equal(State.PAUSE, game.gameState);
		float x = RunWorld.chicken.x;
		player.Seconds(1);
		Assert.Equal(x, RunWorld.chicken.x);
		Assert.Contains("button Resume", player.Show());
	}

	// Restart from the pause screen starts a new run; quit keeps the run's coins and goes back to the menu.
	[Fact]
	public void RestartFromThePauseStartsANewRunAndQuitKeepsTheCoinsAndGoesToTheMenu()
	{
		Player player = RunWorld.Run("NEUTRAL", "COINS");
		World.Until(() => game.collectibleCollected == 5, 15);
		player.Click("Pause");
		player.Click("Restart");
		RunWorld.UntilState(State.PLAYING, 1);
		Assert.Equal(0, game.collectibleCollected);
		Assert.InRange(RunWorld.chicken.x, 0, 1);
		World.Until(() => game.collectibleCollected == 5, 20);
		float credits = CreditsManager.manager.credits;
		player.Click("Pause");
		player.Click("Quit");
		Assert.Equal(credits + 5, CreditsManager.manager.credits);
		World.Until(() => Application.loadedLevelName == "Menu" && Menu.manager, 10);
	}

	// 8. The jump tutorial stops the first run until OK; once passed it is not shown again in the next run.
	[Fact]
	public void TheJumpTutorialPanelIsShownUntilPassedAndNotAgain()
	{
		Player player = RunWorld.Boot(false);
		RunWorld.UntilState(State.TUTORIAL, 10);
		Assert.Contains("Swipe up to jump!", player.Show());
		player.Seconds(0.5f);
		player.Click("TutorialOk");
		RunWorld.UntilState(State.PLAYING, 2);
		World.Until(() => RunWorld.chicken.x > 32.5f, 3);
		player.Swipe(true);
		World.Until(() => RunWorld.chicken.x > 40, 3);
		Assert.Equal(1, PlayerPrefs.GetInt("Tutorial.JUMP"));
		player.Click("Pause");
		player.Click("Restart");
		RunWorld.UntilState(State.TUTORIAL, 15);
		string shown = player.Show();
		Assert.Contains("Swipe down to crouch!", shown);
		Assert.DoesNotContain("jump", shown);
	}

	// 9. Game over: the run's coins and DNA join the totals; the end screen shows the run's distance (the best one),
	// its coins and DNA, all saved; its market button opens the menu's market.
	[Fact]
	public void TheEndScreenShowsAndSavesTheRunAndItsMarketButtonOpensTheMarket()
	{
		Player player = RunWorld.Run("COINS", "HEN", "KILL", "KILL");
		RunWorld.UntilState(State.WAITING_FOR_NEUTRAL_PATTERN, 30);
		float credits = CreditsManager.manager.credits;
		int dna = CreditsManager.manager.dnaStrand;
		RunWorld.UntilState(State.END_GAME, 20);
		Assert.Equal(credits + 5, CreditsManager.manager.credits);
		Assert.Equal(dna + 1, CreditsManager.manager.dnaStrand);
		RunWorld.UntilEndScreen(player);
		string distance = game.distanceReached.ToString("### ### ##0. m");
		string shown = player.Show();
		Assert.Contains("text   Distance: " + distance, shown);
		Assert.Contains("text   BestDistance: " + distance, shown);
		Assert.Contains("text   GameCoinsCount: 5", shown);
		Assert.Contains("text   GameDnaCount: 1", shown);
		credits = CreditsManager.manager.credits;
		dna = CreditsManager.manager.dnaStrand;
		player.Click("Market");
		World.Until(() => MarketManager.manager, 10);
		World.Restart(Application.persistentDataPath);
		Assert.Equal(distance, PlayerPrefs.GetFloat("HIGHSCORE_DISTANCE").ToString("### ### ##0. m"));
		Assert.Equal(credits, PlayerPrefs.GetFloat("CREDITS"));
		Assert.Equal(dna, PlayerPrefs.GetInt("DNA_STRAND"));
	}

	// The last mission of the set achieved in the run: after the game, the missions popup, the rewards, then the
	// medals screen with one medal more.
	[Fact]
	public void AGameThatAchievesTheLastMissionOfItsSetEndsOnTheMedalsScreenWithOneMedalMore()
	{
		Player player = RunWorld.Run("COINS", "KILL");
		int medals = MedalsManager.manager.nMedals;
		MissionsManager.manager.SkipCurrentMission(0);
		MissionsManager.manager.SkipCurrentMission(2);
		StatisticsManager.manager.CoinsHaveBeenCollected(95);
		RunWorld.UntilState(State.END_GAME, 20);
		World.Until(() => MissionsPopup.manager, 5);
		player.Click("okButton");
		World.Until(() => RewardScreen.manager, 5);
		player.Click("okButton");
		player.Frames(1);
		player.Click("okButton");
		World.Until(() => MedalsScreen.manager, 5);
		player.Frames(1);
		Assert.Equal(medals + 1, MedalsManager.manager.nMedals);
		Assert.Contains("text   medalsText: " + (medals + 1) + " / 16", player.Show());
	}

	// Replay from the end screen starts a new run in the same scene.
	[Fact]
	public void ReplayFromTheEndScreenStartsANewRun()
	{
		Player player = RunWorld.Run("KILL");
		RunWorld.UntilState(State.END_GAME, 10);
		RunWorld.UntilEndScreen(player);
		player.Click("Replay");
		RunWorld.UntilState(State.PLAYING, 1);
		Assert.False(HUDManager.manager.endGameScreen.activeSelf);
		Assert.Equal(0f, game.distanceReached);
		player.Seconds(3);
		Assert.InRange(RunWorld.chicken.x, 15, 20);
		Assert.Contains("button Pause", player.Show());
	}

	// 10. Signed in to Facebook from the menu, a friend's score stands on the distance line of the run started from the
	// play button, counting down the metres left, and goes once passed.
	[Fact]
	public void AFriendsScoreCountsDownOnTheDistanceLineUntilPassed()
	{
		string dir = RunWorld.Fresh(true);
		Prime31.Facebook.AddFriendScore("ann", "Ann", 40);
		Player player = World.Home(dir, keepFacebookWindow: true);
		player.Click("facebookButton");
		World.Until(() => !FacebookCustomManager_Window.manager && Menu.manager.playButtonGO.activeSelf, 10);
		player.Click("playButton");
		World.Until(() => GameManager.manager && game.gameState == State.PLAYING, 10);
		player.Seconds(1);
		Assert.Matches("text   FriendScoreDistance: +3[34] m", player.Show());
		World.Until(() => game.distanceReached > 41, 10);
		Assert.DoesNotContain("FriendScoreDistance", player.Show());
	}
}
