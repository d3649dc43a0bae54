/*
 * Drives the menu screens as a player would. Player.Press taps named buttons, Player.Show returns
 * the screen as lines such as "button name" and "text   name: value", and Frames, Seconds and
 * World.Until let the game run until a state is reached. The tests cover market purchases in
 * credits and DNA, skip-mission bonuses, in-app credit packs, accessories, saved custom chickens
 * with their photos, the species tree, and the missions and medals screens. Calling World.Home
 * again on the same dir restarts the game on the data it saved.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using Xunit;

public class MenuScreensTests
{
	/// <summary>
	/// Starts a fresh game at the home menu, opens the market and, when a tab is named, opens that
	/// tab.
	/// </summary>
	static Player Market(string tab = null)
	{
		Player player = World.Home(World.Fresh());
		player.Press("marketButton");
		if (tab != null)
			player.Press(tab);
		return player;
	}

	[Fact]
	public void BuyingTakesThePriceInCreditsOrDnaAndGivesTheItemOrSaysCreditsAreShort()
	{
		Player player = Market();
		float credits = CreditsManager.manager.credits;
		player.Press("HEADSTART_action");
		// HEADSTART costs 500 credits; one purchase leaves 2 in stock.
		Assert.Equal(credits - 500, CreditsManager.manager.credits);
		Assert.Equal(2, BonusManager.manager.GetQuantity("HEADSTART"));

		player.Press("tabUpgrades");
		player.Press("EXTRA_TIME_ROBOT_action");
		// The robot upgrade costs more than the credits left, so the popup appears and neither the
		// credits nor the upgrade count change.
		Assert.True(Object.FindObjectOfType(typeof(NotEnoughCreditsPopup)));
		Assert.Equal(credits - 500, CreditsManager.manager.credits);
		Assert.Equal(0, UpgradeManager.manager.GetQuantity("EXTRA_TIME_ROBOT"));

		// the starter pack costs 20 DNA: all of it; a second one finds too few
		player.Press("tabPackages");
		player.Press("STARTER_PACK_action");
		player.Press("STARTER_PACK_action");
		// The first pack takes all 20 DNA and adds 2 each: HEADSTART goes from 2 to 4. Counts of 2
		// rather than 4 show the second press bought nothing.
		Assert.Equal(0, CreditsManager.manager.dnaStrand);
		Assert.Equal(4, BonusManager.manager.GetQuantity("HEADSTART"));
		Assert.Equal(2, BonusManager.manager.GetQuantity("CHICKS_START"));
		Assert.Equal(2, UpgradeManager.manager.GetQuantity("MAGNET"));
	}

	[Fact]
	public void SkipMissionBonusesCarryTheCurrentMissionsAndSkipTheOneBought()
	{
		Player player = Market();
		player.Press("SKIP_MISSION_2");
		// Selecting SKIP_MISSION_2 shows the description of currentMissionsDescrProgress[1], the
		// second mission.
		Assert.Contains("text   descr: " + MissionsManager.manager.currentMissionsDescrProgress[1].descr, player.Show());
		player.Press("SKIP_MISSION_2_action");
		Assert.True(MissionsManager.manager.currentMissionsDescrProgress[1].achieved);
		// the first mission, skipped by the launch gift, is not for sale
		Assert.DoesNotContain("button SKIP_MISSION_1_action", player.Show());
	}

	[Fact]
	public void ACreditPackUnpaidFailsAndGivesNothingPaidGivesItsCreditsAndEndsTheAds()
	{
		Player player = Market("tabCredits");
		float credits = CreditsManager.manager.credits;
		player.Press("CREDITS_1000_action");
		// Purchases fail unless GoogleIAB.testPurchasesSucceed is set, so the first press must
		// give nothing.
		Assert.Contains("text   message: " + LANG.manager.TEXT("PURCHASE_FAILED"), player.Show());
		Assert.Equal(credits, CreditsManager.manager.credits);

		player.Seconds(3.5f);
		GoogleIAB.testPurchasesSucceed = true;
		try
		{
			player.Press("CREDITS_1000_action");
			// The credits arrive after the purchase call returns, so the test waits up to 1 second
			// for them.
			World.Until(() => CreditsManager.manager.credits == credits + 1000, 1f);
		}
		finally { GoogleIAB.testPurchasesSucceed = false; }
		Assert.Contains("text   message: " + LANG.manager.TEXT("PURCHASE_SUCCESSFUL"), player.Show());
		Assert.DoesNotContain("gui texture", player.Show());
	}

	static Transform Worn(string accessory)
	{
		// Searches the whole character hierarchy by name; null means the accessory is not worn.
		return Tools.FindChildRecursive(ChickenGFX.manager.character.transform, accessory);
	}

	[Fact]
	public void AnAccessoryBoughtAndEquippedIsWornAfterARestartAndRemovedInTheCustomisationScreen()
	{
		string dir = World.Fresh();
		Player player = World.Home(dir);
		player.Press("marketButton");
		player.Press("tabAccessories");
		// The first press buys the top hat and the second equips it.
		player.Press("TOPHAT_action");
		player.Press("TOPHAT_action");
		// A parent named Bone_Head means the hat hangs on the head bone.
		Assert.Equal("Bone_Head", Worn("ACCESSORY_HATS_TOPHAT").parent.name);

		player = World.Home(dir);
		Assert.Equal("Bone_Head", Worn("ACCESSORY_HATS_TOPHAT").parent.name);
		player.Press("customizationButton");
		player.Press("remove_HATS");
		Assert.Null(Worn("ACCESSORY_HATS_TOPHAT"));
		// Removing the only worn accessory leaves the saved configuration empty.
		Assert.Empty(AccessoriesManager.manager.GetConfigAccessories());
	}

	// Clearing the hats takes out the whole hat entry, though another hat's name starts like the worn one's.
	[Fact]
	public void ClearingACategoryLeavesTheOtherEntriesWhole()
	{
		World.Fresh();
		AccessoriesManager manager = World.Add<AccessoriesManager>();
		foreach (string name in new[] { "CAP", "CAPTAIN" })
		{
			Accessory hat = World.Add<Accessory>();
			hat.category = "HATS";
			hat.name = name;
			manager.items.Add(hat);
		}
		// strConfig holds "|"-separated ACCESSORY_<category>_<name> entries. CAPTAIN begins with
		// CAP, yet removing HATS must drop the whole "ACCESSORY_HATS_CAPTAIN" entry and its
		// separator, leaving only the sunglasses.
		manager.strConfig = "ACCESSORY_GLASSES_SUNGLASSES|ACCESSORY_HATS_CAPTAIN";
		manager.RemoveCategoryFromConfig("HATS");
		Assert.Equal("ACCESSORY_GLASSES_SUNGLASSES", manager.strConfig);
	}

	[Fact]
	public void ACustomChickenIsSavedWithItsPhotoChosenAgainAfterARestartAndErased()
	{
		string dir = World.Fresh();
		Player player = World.Home(dir);
		SpeciesTree.manager.AddUnlockedNode(1);    // the dodo, as the species tree's unlock does
		player.Press("customizationButton");
		// Steps the wings to the next species, which with the dodo unlocked is the dodo. The wait
		// is for its wing mesh to appear on the character.
		player.Press("right_ailes");
		World.Until(() => ChickenGFX.manager.character && ChickenGFX.manager.character.transform.Find("pouletall_ailes-dodo"));
		player.Press("saveButton");
		string photo = Path.Combine(dir, "CUSTOM_CONFIG_1.png");
		// The photo is written after saveButton returns, so the test waits for the file itself.
		World.Until(() => File.Exists(photo));

		player = World.Home(dir);
		player.Press("customizationButton");
		// Resetting first puts the wings back to base, so the dodo that custom_1 brings back can
		// only come from the saved configuration.
		player.Press("resetButton");
		Assert.Equal("base", CharacterCustomization.manager.currentConfig.GetSpecies("ailes"));
		player.Press("custom_1");
		Assert.Equal("dodo", CharacterCustomization.manager.currentConfig.GetSpecies("ailes"));
		player.Press("eraseButton");
		Assert.Empty(CharacterCustomization.manager.savedConfigs);
		// Erasing removes the saved config, its photo file and its button.
		Assert.False(File.Exists(photo));
		Assert.DoesNotContain("button custom_1", player.Show());
	}

	// The tree's positions read the same on a device in French, whose decimal separator is a comma.
	[Fact]
	public void ASpeciesPositionWithDecimalsIsReadOnAFrenchDevice()
	{
		XmlDocument xml = new XmlDocument();
		xml.LoadXml("<SPECIES name=\"dodo\" id=\"1\" parents=\"0\" friendlyNameEN=\"Dodo\" friendlyNameFR=\"Dodo\" descrEN=\"\" descrFR=\"\" posX=\"-3.5\" posY=\"4.25\" cost=\"10\"/>");
		SpeciesTreeSetup.Species species = new SpeciesTreeSetup.Species { parents = new List<int>() };
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
		try { species.InitWithXMLAttributesCollection(xml.DocumentElement.Attributes); }
		finally { CultureInfo.CurrentCulture = culture; }
		// posX and posY become x and y of phyPos, with z left at 0.
		Assert.Equal(new Vector3(-3.5f, 4.25f, 0f), species.phyPos);
	}

	[Fact]
	public void UnlockingASpeciesTakesItsDnaPlaysTheEggCinematicAndMakesItTheChickenThatPlays()
	{
		Player player = World.Home(World.Fresh());
		int dna = CreditsManager.manager.dnaStrand;
		player.Press("speciesTreeButton");
		player.Press("dodo");
		Assert.Contains("text   name: Dodo", player.Show());
		player.Press("actionButton");
		// The dodo costs 10 DNA.
		Assert.Equal(dna - 10, CreditsManager.manager.dnaStrand);
		Assert.True(Object.FindObjectOfType(typeof(EggCrackCinematics)));
		// Taps each step until the cinematic object is gone, for up to 20 seconds.
		World.Until(() => { player.Tap(); return !Object.FindObjectOfType(typeof(EggCrackCinematics)); }, 20f);
		Assert.Equal("dodo", SpeciesTree.manager.strSelectedSpeciesInTree);
		// The dodo's wings jump to 3.2, against 2.5 for the plain chicken below.
		Assert.Equal(3.2f, ChickenGFX.manager.gameplaySetup.GetParamValue("ailes_jumpingHeight"));

		// the punk costs 15 DNA: no unlock offered; the plain chicken can be chosen again
		player.Press("punk");
		// With 15 DNA needed and too few left after the dodo, no action button is offered.
		Assert.DoesNotContain("button actionButton", player.Show());
		player.Press("base");
		player.Press("actionButton");
		World.Until(() => ChickenGFX.manager.character);
		Assert.Equal(2.5f, ChickenGFX.manager.gameplaySetup.GetParamValue("ailes_jumpingHeight"));
		Assert.True(CharacterCustomization.manager.currentConfig.isReferenceSpecies);
	}

	[Fact]
	public void TheMissionsScreenShowsTheSetAndEachMissionsProgress()
	{
		Player player = World.Home(World.Fresh());
		// 40 of the 100 coins for the second mission, shown as "40 / 100".
		StatisticsManager.manager.CoinsHaveBeenCollected(40);
		player.Frames(3);
		player.Press("missionsButton");
		string shown = player.Show();
		Assert.Contains("text   experimentsSet: " + LANG.manager.TEXT("SET_N") + " 1/5", shown);
		Assert.Contains("text   descr: " + MissionsManager.manager.currentMissionsDescrProgress[1].descr, shown);
		Assert.Contains("text   progress: 40 / 100", shown);
		// the first mission was skipped by the launch gift
		Assert.Contains("text   check: done", shown);
	}

	/// <summary>
	/// GameObject.Find only finds active objects; activeInHierarchy also rules out one whose parent
	/// is inactive.
	/// </summary>
	static bool Shows(string name)
	{
		GameObject go = GameObject.Find(name);
		return go != null && go.activeInHierarchy;
	}

	[Fact]
	public void AfterAGameInWhichAMedalWasGivenTheMedalsScreenShowsIt()
	{
		Player player = World.Home(World.Fresh());
		// Given before the game, so the medal is shown when the game ends.
		MedalsManager.manager.GiveMedal();
		player.Press("playButton");
		World.Until(() => Shows("TutorialOk"), 20f);
		player.Seconds(1);
		player.Press("TutorialOk");
		// the launch gift's reward screen comes first
		World.Until(() => { if (RewardScreen.manager) player.Press("okButton"); return MedalsScreen.manager; }, 30f);
		player.Frames(1);
		Assert.Contains("text   medalsText: 1 / " + MedalsManager.manager.nMaxMedals, player.Show());
		player.Press("okButton");
		// Closing the screen clears the flag, so it is not shown again.
		Assert.False(MedalsManager.manager.shouldDisplayMedalsScreen);
	}
}
