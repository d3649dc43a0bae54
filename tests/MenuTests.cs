/*
 * Tests the launch and the home menu. They check the home screen's contents, the splash screens
 * moving on without servers, asset bundles being asked for again until they arrive, back, home and
 * Escape navigation between stacked screens, sound switches kept across starts, the first tip, and
 * what a second start keeps.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void LaunchShowsTheHomeMenuWithCreditsBadgeAndPlay()
	{
		Player player = World.Home(World.Fresh());
		string shown = player.Show();
		Assert.Contains("scene: Menu", shown);
		// Credits use the "N0" format in the game language's culture: 1500 shows as "1,500" in an
		// English culture.
		Assert.Contains("text   credits: " + CreditsManager.manager.credits.ToString("N0", LANG.manager.cultureInfo), shown);
		// The badge shows the boolean from CanAffordToUnlockSpecies as text, "True" or "False".
		Assert.Contains("text   dnaBadge: " + SpeciesTree.manager.CanAffordToUnlockSpecies(CreditsManager.manager.dnaStrand), shown);
		Assert.Contains("button playButton", shown);
	}

	// The partner portal's activation and the interstitial fail or time out: the launch moves on to the menu scene
	// without them (which then waits for the asset bundles, served by the same servers).
	[Fact]
	public void WithoutItsServersTheSplashScreensStillMoveOnToTheMenu()
	{
		Player player = Player.Boot(World.Fresh());
		// The servers stop right after boot, before the portal activation and the interstitial can
		// answer.
		GameServers.Stop();
		World.Until(() => Application.loadedLevelName == "Menu", 10f);
		player.Seconds(1);
		string shown = player.Show();
		// No interstitial texture and no partner button were left on screen.
		Assert.DoesNotContain("gui texture", shown);
		Assert.DoesNotContain("garlezoButton", shown);
	}

	// Bundles that do not come at first (an accessory, the species tree's setup) are asked for again until they do.
	[Fact]
	public void BundlesThatDoNotComeAtFirstAreAskedForAgainUntilTheyDo()
	{
		Player player = Player.Boot(World.Fresh());
		// Each bundle is downloaded once to keep its main asset, then Serve(name, null) makes the
		// server answer without it. Downloads complete at once here, as the isDone check confirms.
		Object[] bundles = new[] { "SpeciesTreeSetup.txt", "HATS_CAP_ACCESSORY.txt" }.Select(name => {
			WWW download = new WWW(CharacterGenerator.AssetbundleBaseURL + name);
			Assert.True(download.isDone);
			Object bundle = download.assetBundle.mainAsset;
			AssetBundle.Serve(name, null);
			return bundle; }).ToArray();
		player.Seconds(15);
		// After 15 seconds of missing bundles, neither manager is ready.
		Assert.False(AccessoriesManager.manager.isReady);
		Assert.False(SpeciesTree.manager.isReady);
		AssetBundle.Serve("SpeciesTreeSetup.txt", bundles[0]);
		AssetBundle.Serve("HATS_CAP_ACCESSORY.txt", bundles[1]);
		// An active play button shows the menu finished loading once the bundles came.
		World.Until(() => Menu.manager && Menu.manager.playButtonGO.activeSelf, 20f);
		Assert.NotNull(AccessoriesManager.manager.GetAccessory("CAP"));
	}

	[Fact]
	public void BackFromTheMarketReturnsHomeAndEscapeAtHomeQuits()
	{
		Player player = World.Home(World.Fresh());
		player.Press("marketButton");
		Assert.True(MarketManager.manager);
		Assert.False(Menu.manager.homeMenuIsDisplayed);
		player.Key("Escape");
		Assert.True(Menu.manager.homeMenuIsDisplayed);
		Assert.Contains("button playButton", player.Show());
		player.Key("Escape");
		// Escape at the home menu asks the application to quit.
		Assert.True(Engine.quitRequested);
	}

	// A screen opened from another stacks on it: back returns to the first, home to the home menu.
	[Fact]
	public void AScreenOpenedFromAnotherGoesBackToItAndHomeClosesBoth()
	{
		Player player = World.Home(World.Fresh());
		player.Press("speciesTreeButton");
		player.Press("missionsButton");
		Assert.True(MissionsPopup.manager);
		// The missions screen replaces the species tree rather than opening over it.
		Assert.False(MenuSpeciesTree.manager);
		player.Press("backButton");
		Assert.True(MenuSpeciesTree.manager);
		Assert.False(MissionsPopup.manager);
		player.Press("marketButton");
		// Home from the market closes both the market and the species tree under it.
		player.Press("homeButton");
		Assert.True(Menu.manager.homeMenuIsDisplayed);
		Assert.Contains("button playButton", player.Show());
	}

	static AudioSource Source(string name)
	{
		// First throws if no source has that name.
		return SoundsManager.manager.soundSources.First(s => s.name == name).source;
	}

	[Fact]
	public void TheSoundSwitchesOfTheMenuAndOfTheOptionsScreenPersistToTheNextStart()
	{
		string dir = World.Fresh();
		Player player = World.Home(dir);
		// Music starts on, so one press turns it off and mutes the music source.
		player.Press("musicButton");
		Assert.False(OptionsManager.manager.isMusicOn);
		Assert.True(Source(SoundsManager.SOURCE_MUSIC).mute);

		player.Press("optionsButton");
		Assert.Contains("text   musicState: Off", player.Show());
		player.Press("optionsSoundButton");
		// Sounds are turned off and music back on.
		player.Press("optionsMusicButton");
		Assert.True(OptionsManager.manager.isMusicOn);
		Assert.False(OptionsManager.manager.isSoundsOn);
		Assert.Contains("text   soundsState: Off", player.Show());
		Assert.True(Source(SoundsManager.SOURCE_SOUNDS).mute);

		// A restart on the same dir reads both switches back and applies them to the sources.
		World.Home(dir);
		Assert.True(OptionsManager.manager.isMusicOn);
		Assert.False(OptionsManager.manager.isSoundsOn);
		Assert.True(Source(SoundsManager.SOURCE_SOUNDS).mute);
		Assert.False(Source(SoundsManager.SOURCE_MUSIC).mute);
	}

	[Fact]
	public void ATipSlidesInAfterItsDelayAndOpensTheScreenItNames()
	{
		Player player = World.Home(World.Fresh());
		// One second before delayFirstTip no tip is shown; after 2.5 seconds more, 1.5 seconds
		// past the delay, it is.
		player.Seconds(TipsManager.manager.delayFirstTip - 1f);
		Assert.False(TipPopup.manager);
		player.Seconds(2.5f);
		Assert.Contains("text   text: " + LANG.manager.TEXT("TIP_MARKET"), player.Show());
		player.Press("tipButton");
		Assert.True(MarketManager.manager);
	}

	// Credits spent and the skipped Facebook window are kept; the launch gift is not given twice.
	[Fact]
	public void ASecondStartKeepsCreditsAndFlags()
	{
		string dir = World.Fresh();
		Player player = World.Home(dir);
		player.Press("marketButton");
		player.Press("HEADSTART_action");
		float credits = CreditsManager.manager.credits;

		// Even when asked to keep the Facebook window, none appears, because the skip was saved.
		// The unchanged credits and a HEADSTART count of 2 show the launch gift was not given
		// again.
		World.Home(dir, keepFacebookWindow: true);
		Assert.False(FacebookCustomManager_Window.manager);
		Assert.Equal(credits, CreditsManager.manager.credits);
		Assert.Equal(2, BonusManager.manager.GetQuantity("HEADSTART"));
	}
}
