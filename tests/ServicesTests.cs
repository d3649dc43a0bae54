/*
 * Drives the game's online services end to end: social sign-in and the friends' scores list, the
 * interstitial and in-run ads, the server's launch gift, the partner portal, and analytics and
 * signed tracking. Each test starts from a fresh data folder, boots a scene with Player.Boot or
 * World.Home, then presses, runs frames and waits with World.Until for a condition within a number
 * of seconds. World.Log captures the log, so assertions can read the lines the services write. The
 * malformed-reply tests write the reply into the data folder, point the manager's request URL at
 * that file and empty its query format, so the file is what gets read.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ServicesTests
{
	[Fact]
	public void FacebookConnectsFromTheLaunchWindowAndListsTheFriendsScoresWithThePlayersBest()
	{
		Player player = World.Home(World.Fresh(), keepFacebookWindow: true);
		player.Press("facebookButton");
		// The login state is read only once the launch window's manager is gone.
		World.Until(() => !FacebookCustomManager_Window.manager, 10f);
		Assert.True(FacebookCustomManager.manager.isLoggedIn);

		// The friend and the best distance are set before the scores window opens; three seconds
		// of frames let both settle.
		Prime31.Facebook.AddFriendScore("friend1", "Alice", 900);
		CreditsManager.manager.highscoreDistance = 1234f;
		player.Seconds(3);
		player.Press("facebookButton");
		// Two rows: the player's own plus the one friend added, with the best of 1234 shown as
		// "1,234".
		World.Until(() => FacebookScoresWindow.manager.list.Count == 2, 10f);
		string shown = player.Show();
		Assert.Contains("text   name: Me", shown);
		Assert.Contains("text   score: 1,234", shown);
		Assert.Contains("text   name: Alice", shown);
	}

	[Fact]
	public void TheInterstitialShowsTheServersAdAndATapLogsTheClickAndOpensItsUrl()
	{
		StringWriter log = World.Log();
		Player player = Player.Boot(World.Fresh());
		// Waits for an ad whose picture has loaded; one more frame lets it draw.
		World.Until(() => AdManager.manager && AdManager.manager.adIntersticiel && AdManager.manager.adIntersticiel.currAdInfo.hasPix, 6f);
		player.Frames(1);
		Assert.Equal("Intersticiel", Application.loadedLevelName);
		Assert.Contains("gui texture", player.Show());
		player.Press("");
		// The click URL carries the ad and the placement id, and must reach both the analytics
		// event and Application.OpenURL.
		string url = GameServers.baseUrl + "ads/click?ad=starterpack&placeId=SplashScreen";
		Assert.Contains("[Flurry] event AD_CLICKED {PLACE_ID=SplashScreen, URL=" + url, log.ToString());
		Assert.Contains("[Application.OpenURL] " + url, log.ToString());
	}

	/// <summary>
	/// The first reply closes its tag wrongly; the second is well formed but has no XML
	/// declaration.
	/// </summary>
	[Theory]
	[InlineData("<?xml version=\"1.0\"?><Ad><Text>Hello</Ad>")]
	[InlineData("<Ad><Text>Hello</Text></Ad>")]
	public void AnAdReplyThatIsNotWellFormedOrHasNoDeclarationFailsTheInterstitial(string reply)
	{
		string dir = World.Fresh();
		File.WriteAllText(Path.Combine(dir, "ad.xml"), reply);
		Player.Boot(dir, "Intersticiel");
		AdManager.manager.baseURL = "file://" + Path.Combine(dir, "ad.xml");
		AdManager.manager.formatStringParametersAdRequest = string.Empty;
		int failed = 0;
		AdManager.manager.adIntersticiel.onAdFailedToLoadAD += (ad, timeNext, param) => failed++;
		// Either reply must raise the failure event exactly once within a second.
		World.Until(() => failed == 1, 1f);
	}

	[Fact]
	public void TheRunsBillboardShowsTheInGameAdAndATapOnItOpensItsUrl()
	{
		StringWriter log = World.Log();
		Player player = World.Home(World.Fresh());
		player.Press("playButton");
		World.Until(() => Application.loadedLevelName == "Main" && GameObject.Find("Billboard"), 5f);
		player.Seconds(0.5f);
		Renderer billboard = GameObject.Find("Billboard").renderer;
		Assert.True(billboard.enabled);
		// Assert.Same requires the very material object of the in-game ad slot, not an equal one.
		Assert.Same(PubMaterialsManager.manager.GetPubMaterial("PUB_INGAME").material, billboard.material);
		player.Click("Billboard");
		string url = PubMaterialsManager.manager.GetPubMaterial("PUB_INGAME").ad.currAdInfo.adClickUrl;
		Assert.StartsWith(GameServers.baseUrl + "ads/click?", url);
		Assert.Contains("[Application.OpenURL] " + url, log.ToString());
	}

	[Fact]
	public void TheServersLaunchGiftIsAppliedWithItsAlert()
	{
		StringWriter log = World.Log();
		World.Home(World.Fresh());
		Assert.Contains("[Alert] Welcome gift: ", log.ToString());
		// Initial credits plus the gift's 500 plus the REWARD_SMALL package's credits.
		Assert.Equal(CreditsManager.manager.initCredits + 500 + PackageManager.manager.GetPackage("REWARD_SMALL").credits, CreditsManager.manager.credits);
		Assert.Equal(CreditsManager.manager.initDnaStrand + 5, CreditsManager.manager.dnaStrand);
		Assert.Equal(1, BonusManager.manager.GetQuantity("HEADSTART"));
		Assert.Equal(1, UpgradeManager.manager.GetQuantity("MAGNET"));
		Assert.True(MissionsManager.manager.currentMissionsDescrProgress[0].achieved);
	}

	[Fact]
	public void ThePartnerPortalActivatesAtLaunchShowsTheServersTextsAndTakesASignedScore()
	{
		StringWriter log = World.Log();
		Player player = World.Home(World.Fresh());
		// The "(Clone)" suffix is the name Unity gives an instantiated copy.
		player.Press("garlezoButton(Clone)");
		Assert.Contains("text   text: Sign up to play the challenges and win prizes. No challenge score yet.", player.Show());
		player.Press("garlezoPageButton");
		// The page link carries this device's UDID.
		Assert.Contains("[Application.OpenURL] " + GameServers.baseUrl + "garlezo/page?udid=" + AppSettings.manager.UDID, log.ToString());

		GarlezoManager.manager.UpdateScore(420, 60);
		World.Until(() => GarlezoManager.manager.GameOverPopupContent().Contains("Challenge score: 420."), 5f);
	}

	[Theory]
	[InlineData("<GARLEZO><Activate>1</GARLEZO>")]
	[InlineData("<GARLEZO><Activate>1</Activate><url>CONFIG</url></GARLEZO>")]
	public void APartnerPortalReplyThatIsNotWellFormedIsTakenAsNotReceived(string access)
	{
		string dir = World.Fresh();
		File.WriteAllText(Path.Combine(dir, "access.xml"), access.Replace("CONFIG", "file://" + Path.Combine(dir, "config.xml")));
		File.WriteAllText(Path.Combine(dir, "config.xml"), "<GARLEZO><Subscriber>1</GARLEZO>");
		Player.Boot(dir);
		GarlezoManager.manager.urlGarlezoAccessRequest = "file://" + Path.Combine(dir, "access.xml");
		GarlezoManager.manager.formatStringParametersAccessRequest = string.Empty;
		GarlezoManager.manager.formatStringParametersConfigRequest = string.Empty;
		// In both cases the menu button must still become displayable within a second.
		World.Until(() => GarlezoManager.manager.canDisplayMenuButton, 1f);
	}

	[Fact]
	public void AnalyticsSessionAndSignedTrackingReachTheirStandIns()
	{
		StringWriter log = World.Log();
		Player player = World.Home(World.Fresh());
		Assert.Contains("[Flurry] session started", log.ToString());
		Assert.Contains("/push/register -> 200 token registered", log.ToString());
		string udid = AppSettings.manager.UDID;
		// The launch gift's REWARD_SMALL package is tracked as a win under this device's UDID.
		Assert.Contains("win PACKAGEMARKETITEMREWARDSREWARD_SMALL 1 " + udid, GameServers.tracked);

		player.Press("marketButton", "HEADSTART_action");
		// Buying the headstart from the market is tracked as a 500 spend.
		World.Until(() => GameServers.tracked.Contains("spend BONUSMARKETITEMSTART_BONUSESHEADSTART 500 " + udid), 5f);

		// Setting the best distance reports it to the leaderboard as 1234.
		CreditsManager.manager.highscoreDistance = 1234f;
		Assert.Equal(1234, GameCenter.bestScores[GameCenterCustomManager.manager.leaderboardID]);
	}
}
