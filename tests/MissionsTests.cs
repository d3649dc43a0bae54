/*
 * Tests the mission sets: a mission completing at its goal, the move to the next set with its
 * statistics reset, the rewards every second and fifth set give, and the queue of reward screens.
 * The end-of-game steps are called directly on MissionsManager.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MissionsTests
{
	// The launch gift skips the first mission of set 1; 100 coins and 3 games started finish the other two.
	[Fact]
	public void AMissionCompletesAtItsGoalAndAfterTheGameTheNextSetFollowsAndIsKept()
	{
		string dir = World.Fresh();
		Player player = World.Home(dir);
		MissionsManager missions = MissionsManager.manager;
		// 99 coins leave the 100-coin mission open; the 100th completes it.
		StatisticsManager.manager.CoinsHaveBeenCollected(99);
		player.Frames(3);
		Assert.False(missions.currentMissionsDescrProgress[1].achieved);
		StatisticsManager.manager.CoinsHaveBeenCollected(1);
		player.Frames(3);
		Assert.True(missions.currentMissionsDescrProgress[1].achieved);
		// Its completion text appears on screen within 3 seconds.
		World.Until(() => player.Show().Contains("text   text: " + missions.currentMissionsDescrProgress[1].descr), 3f);

		// The powerup count is raised here so that its reset to 0 under the next set can be
		// checked.
		StatisticsManager.manager.IncreaseStatistics("STAT_N_POWERUPS_TEMP", 2);
		StatisticsManager.manager.IncreaseStatistics("STAT_N_GAMES_STARTED_TEMP", 3);
		player.Frames(2);
		Assert.True(missions.allCurrMissionsAchieved);

		// as the end of the game does (HUDManager): the small reward, then the next set, counting from now
		float credits = CreditsManager.manager.credits;
		missions.UpdateDBAchievedMissions();
		missions.SetNextCurrentMissions();
		// Finishing set 0 pays the small reward's credits.
		Assert.Equal(credits + PackageManager.manager.GetPackage("REWARD_SMALL").credits, CreditsManager.manager.credits);
		Assert.Equal(1, missions.missionSetNumber);
		Assert.Equal("STAT_N_POWERUPS_TEMP", missions.currentMissionsDescrProgress[1].statCode);
		Assert.Equal(0, missions.nCurrMissionsAchieved);
		// The next set counts from now: the 2 powerups counted earlier are gone.
		Assert.Equal(0f, StatisticsManager.manager.GetStatistics("STAT_N_POWERUPS_TEMP"));

		// The set number and its missions are read back after a restart.
		World.Home(dir);
		Assert.Equal(1, MissionsManager.manager.missionSetNumber);
		Assert.Equal("STAT_N_POWERUPS_TEMP", MissionsManager.manager.currentMissionsDescrProgress[1].statCode);
	}

	// Every second finished set gives the medium reward, every fifth the big one; their screens follow in turn.
	[Fact]
	public void TheSetRewardsGiveWhatTheyPromiseAndTheCrownHidesTheCrest()
	{
		Player player = World.Home(World.Fresh());
		MissionsManager missions = MissionsManager.manager;
		float credits = CreditsManager.manager.credits;
		int dna = CreditsManager.manager.dnaStrand;
		// Set number 1, the second set, gives the medium reward (500 credits, 5 DNA, 1 headstart).
		// Set number 4, the fifth, gives the big one (1000 credits, 20 DNA, the crown). Together
		// they add 1500 credits and 25 DNA.
		missions.missionSetNumber = 1;
		missions.UpdateDBAchievedMissions();
		missions.missionSetNumber = 4;
		missions.UpdateDBAchievedMissions();
		Assert.Equal(credits + 500 + 1000, CreditsManager.manager.credits);
		Assert.Equal(dna + 5 + 20, CreditsManager.manager.dnaStrand);
		Assert.Equal(2, BonusManager.manager.GetQuantity("HEADSTART"));
		Assert.True(AccessoriesManager.manager.GetAccessory("CROWN").hasBeenRewarded);

		RewardManager.manager.DisplayRewards();
		player.Frames(2);
		// the launch gift's small package waits in the queue first
		Assert.Contains("text   rewardText: Small reward | +200 credits", player.Show());
		player.Press("okButton");
		Assert.Contains("text   rewardText: Medium reward | +500 credits | +5 DNA | +1 Headstart", player.Show());
		player.Press("okButton");
		// The big reward's line continues with the crown's name, so only its start is matched.
		Assert.Contains("text   rewardText: Big reward | +1000 credits | +20 DNA | +1 ", player.Show());
		player.Press("okButton");
		Assert.False(RewardManager.manager.hasRewardsToDisplay);

		// Presses both buttons in turn: the customisation screen, then the crown.
		player.Press("customizationButton", "CROWN_action");
		player.Frames(1);
		Transform head = Tools.FindChildRecursive(ChickenGFX.manager.character.transform, "Bone_Head");
		Assert.NotNull(head.Find("ACCESSORY_HATS_CROWN"));
		// The crest is scaled to zero so it does not show under the crown.
		Assert.Equal(Vector3.zero, head.Find("Bone_Crest").localScale);
	}
}
