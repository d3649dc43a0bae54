using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	static Player BootToHome(string dir)
	{
		Player player = Player.Boot(dir);
		player.Seconds(6);
		if (FacebookCustomManager_Window.manager)
			player.Click("homeButton");
		return player;
	}

	[Fact]
	public void LaunchShowsTheHomeMenuWithCreditsBadgeAndPlay()
	{
		Player player = BootToHome(World.Fresh());
		string shown = player.Show();
		Assert.Contains("scene: Menu", shown);
		Assert.Contains("text   credits: " + CreditsManager.manager.credits.ToString("N0", LANG.manager.cultureInfo), shown);
		Assert.Contains("text   dnaBadge: " + SpeciesTree.manager.CanAffordToUnlockSpecies(CreditsManager.manager.dnaStrand), shown);
		Assert.Contains("button playButton", shown);
	}

	[Fact]
	public void BackFromTheMarketReturnsHomeAndEscapeAtHomeQuits()
	{
		Player player = BootToHome(World.Fresh());
		player.Click("marketButton");
		Assert.True(MarketManager.manager);
		Assert.False(Menu.manager.homeMenuIsDisplayed);
		player.Key("Escape");
		Assert.True(Menu.manager.homeMenuIsDisplayed);
		Assert.Contains("button playButton", player.Show());
		player.Key("Escape");
		Assert.True(Engine.quitRequested);
	}
}
