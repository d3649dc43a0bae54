/*
 * The consumable bonus buttons of the run : one pooled BonusInGameButton per bonus in stock
 * (BonusManager.GetBonuses), laid out from startBonusesButtonsParent / deathBonusesButtonsParent.
 * - start bonuses : shown at the start of a run (GameManager.StartGame), for
 *   startBonusesButtonsDisplayDuration seconds of game time; the first time, the bonuses tutorial
 *   screen is opened (HUDManager.ShowTutorialScreen_BonusesAtStart);
 * - death bonuses : shown when the chicken died with no chick left (GameManager state
 *   WAITING_FOR_DEATH_BONUSES); declining them (DeclineDeathBonuses, button target) or letting
 *   deathBonusesButtonsDisplayDuration real seconds go by ends the game (GameManager.EndGame).
 * Using a button consumes one bonus (BonusManager.BonusHasBeenConsumed), shows the new quantity, makes
 * every button of its group disappear (the used one with its check mark) and applies the bonus :
 * the x2 bonuses of GameManager, chicks (PoussinsManager), the headstart (portals spawned in the
 * level, GameManager.headstart_*Planned) or the chick of last chance (GameManager.UseChickOfLastChance).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PowerUpConsommableScreenManager : MonoBehaviour
{
	public static PowerUpConsommableScreenManager manager;

	// pool id (GameObjectPoolManager) of the BonusInGameButton template
	public string bonusInGameButton_NameInGameObjectPoolManager = "BONUS_IN_GAME_BUTTON";
	public Transform startBonusesButtonsParent;
	public Transform deathBonusesButtonsParent;
	public Vector3 spaceBetweenButtons = new Vector3(0f, -1.5f, 0f);
	public float startBonusesButtonsDisplayDuration = 6f;
	public float deathBonusesButtonsDisplayDuration = 4f;
	// "no thanks" button shown with the death bonuses (its target : DeclineDeathBonuses)
	public GameObject deathBonuses_DeclineButtonGameObject;

	// names of the bonuses (Bonus.name, the market item names)
	public string bonusName_ADNx2 = "ADN_X2";
	public string bonusName_COINSx2 = "COINS_X2";
	public string bonusName_CHICKSx2 = "CHICKS_X2";
	public string bonusName_CHICKS_START = "CHICKS_START";
	public string bonusName_HEADSTART = "HEADSTART";
	public string bonusName_CHICK_LAST_CHANCE = "CHICK_LAST_CHANCE";

	public int chicksStart_NumberOfChicks = 3;

	public float headstart_Distance = 500f;
	public string headstart_EnterPortal_NameInGameObjectPoolManager = "HEADSTART_ENTER_PORTAL";
	public string headstart_ExitPortal_NameInGameObjectPoolManager = "HEADSTART_EXIT_PORTAL";
	// where the enter portal opens, from the chicken (y from the chicken's spawn height)
	public Vector3 headstart_EnterPortalOffsetFromChicken = new Vector3(15f, 0f, 0f);
	// where the exit portal opens, from the start of the neutral pattern reached
	public Vector3 headstart_ExitPortalOffsetInPattern = new Vector3(2f, 0f, 0f);

	private const string TUTORIAL_BONUSES_AT_START_KEY = "Tutorial.BONUSES_AT_START";

	private List<BonusInGameButton> startBonusesButtons = new List<BonusInGameButton>();
	private List<BonusInGameButton> deathBonusesButtons = new List<BonusInGameButton>();

	void Awake()
	{
		manager = this;
	}

	#region Start bonuses

	public void ShowStartBonusesButtons()
	{
		HideStartBonusesButtons();

		CreateButtons(Bonus.TIME_PLACEMENT.start, startBonusesButtonsParent, startBonusesButtons);

		StartCoroutine("HideStartBonusesButtonsAfterDelay");

		if (PlayerPrefs.GetInt(TUTORIAL_BONUSES_AT_START_KEY, 0) == 0)
		{
			PlayerPrefs.SetInt(TUTORIAL_BONUSES_AT_START_KEY, 1);
			HUDManager.ShowTutorialScreen_BonusesAtStart();
		}
	}

	IEnumerator HideStartBonusesButtonsAfterDelay()
	{
		yield return new WaitForSeconds(startBonusesButtonsDisplayDuration);
		RemoveButtons(startBonusesButtons);
	}

	public void HideStartBonusesButtons()
	{
		StopCoroutine("HideStartBonusesButtonsAfterDelay");
		RemoveButtons(startBonusesButtons);
	}

	#endregion

	#region Death bonuses

	public void ShowDeathBonusesButtons()
	{
		HideDeathBonusesButtons();

		CreateButtons(Bonus.TIME_PLACEMENT.death, deathBonusesButtonsParent, deathBonusesButtons);

		deathBonuses_DeclineButtonGameObject.SetActive(true);

		StartCoroutine("DeathBonusesTimeOut_Coroutine");
	}

	IEnumerator DeathBonusesTimeOut_Coroutine()
	{
		// real time : the game clock may be slowed down when the chicken dies
		float timeOut = Time.realtimeSinceStartup + deathBonusesButtonsDisplayDuration;
		while (Time.realtimeSinceStartup < timeOut)
		{
			yield return null;
		}
		DeclineDeathBonuses();
	}

	public void DeclineDeathBonuses()
	{
		GameManager.manager.EndGame();
	}

	public void HideDeathBonusesButtons()
	{
		StopCoroutine("DeathBonusesTimeOut_Coroutine");
		RemoveButtons(deathBonusesButtons);
		deathBonuses_DeclineButtonGameObject.SetActive(false);
	}

	#endregion

	#region Buttons

	private void CreateButtons(Bonus.TIME_PLACEMENT timePlacement, Transform parent, List<BonusInGameButton> buttons)
	{
		List<Bonus> bonuses = BonusManager.manager.GetBonuses(timePlacement);
		for (int i = 0; i < bonuses.Count; i++)
		{
			GameObject buttonGameObject = GameObjectPoolManager.manager.CreateNewInstanceOf(bonusInGameButton_NameInGameObjectPoolManager, spaceBetweenButtons * i, Vector3.zero, Vector3.one, parent);
			buttonGameObject.name = bonuses[i].name;
			BonusInGameButton button = buttonGameObject.GetComponent<BonusInGameButton>();
			button.SetupWith(OnBonusUsed, bonuses[i]);
			buttons.Add(button);
		}
	}

	// every button leaves (the pool takes it back at the end of its disappearing)
	private void RemoveButtons(List<BonusInGameButton> buttons)
	{
		for (int i = 0; i < buttons.Count; i++)
		{
			buttons[i].StartDisappearing(false);
		}
		buttons.Clear();
	}

	private void OnBonusUsed(Bonus bonus, BonusInGameButton usedButton)
	{
		if (usedButton.isDisappearing)
			return;

		List<BonusInGameButton> buttons;
		if (startBonusesButtons.Contains(usedButton))
		{
			buttons = startBonusesButtons;
			StopCoroutine("HideStartBonusesButtonsAfterDelay");
		}
		else
		{
			buttons = deathBonusesButtons;
			StopCoroutine("DeathBonusesTimeOut_Coroutine");
			deathBonuses_DeclineButtonGameObject.SetActive(false);
		}

		BonusManager.manager.BonusHasBeenConsumed(bonus.name);
		usedButton.UpdateQuantity();

		for (int i = 0; i < buttons.Count; i++)
		{
			buttons[i].StartDisappearing(buttons[i] == usedButton);
		}
		buttons.Clear();

		ApplyBonus(bonus);
	}

	#endregion

	#region Bonuses effects

	private void ApplyBonus(Bonus bonus)
	{
		string bonusName = bonus.name;

		// the HUD shows the doubling marks of the x2 bonuses at once
		if (bonusName == bonusName_ADNx2)
		{
			GameManager.manager.bonus_ADNx2 = true;
			HUDManager.manager.Refresh();
			if (StatisticsManager.manager != null)
				StatisticsManager.manager.UseStartBonus_ADN_X2();
		}
		else if (bonusName == bonusName_COINSx2)
		{
			GameManager.manager.bonus_COINSx2 = true;
			HUDManager.manager.Refresh();
			if (StatisticsManager.manager != null)
				StatisticsManager.manager.UseStartBonus_COINS_X2();
		}
		else if (bonusName == bonusName_CHICKSx2)
		{
			GameManager.manager.bonus_CHICKSx2 = true;
			if (StatisticsManager.manager != null)
				StatisticsManager.manager.UseStartBonus_CHICKS_X2();
		}
		else if (bonusName == bonusName_CHICKS_START)
		{
			for (int i = 0; i < chicksStart_NumberOfChicks; i++)
			{
				PoussinsManager.manager.AddPoussin();
			}
			if (StatisticsManager.manager != null)
				StatisticsManager.manager.UseStartBonus_CHICKS_START();
		}
		else if (bonusName == bonusName_HEADSTART)
		{
			PlanHeadstart();
			if (StatisticsManager.manager != null)
				StatisticsManager.manager.UseStartBonus_HEADSTART();
		}
		else if (bonusName == bonusName_CHICK_LAST_CHANCE)
		{
			if (StatisticsManager.manager != null)
				StatisticsManager.manager.UseDeathBonus_CHICK_LAST_CHANCE();
			GameManager.manager.UseChickOfLastChance();
		}
	}

	// Opens the enter portal ahead of the chicken and the exit portal headstart_Distance further, at
	// the start of a neutral pattern; the enter portal starts the headstart (GameManager.HeadstartStarted).
	private void PlanHeadstart()
	{
		LevelPatternManager levelPatternManager = LevelPatternManager.manager;
		Vector3 spawnPosition = GameManager.manager.spawnForChicken.position;

		LevelPattern exitPattern = levelPatternManager.ForcePatternSpawnForDistance(headstart_Distance);
		Vector3 exitPosition = new Vector3(exitPattern._transform.position.x, spawnPosition.y, spawnPosition.z) + headstart_ExitPortalOffsetInPattern;
		GameObject exitPortal = GameObjectPoolManager.manager.CreateNewInstanceOf(headstart_ExitPortal_NameInGameObjectPoolManager, exitPosition);
		exitPattern.AddPatternElement(exitPortal);

		Vector3 enterPosition = new Vector3(GameManager.manager.pouletTransform.position.x, spawnPosition.y, spawnPosition.z) + headstart_EnterPortalOffsetFromChicken;
		GameObject enterPortal = GameObjectPoolManager.manager.CreateNewInstanceOf(headstart_EnterPortal_NameInGameObjectPoolManager, enterPosition);
		LevelPattern enterPattern = levelPatternManager.currentLevelPattern;
		for (int i = 0; i < levelPatternManager.patternInstances.Count; i++)
		{
			LevelPattern pattern = levelPatternManager.patternInstances[i];
			if (pattern._transform.position.x <= enterPosition.x && enterPosition.x < pattern.endPosition.x)
			{
				enterPattern = pattern;
				break;
			}
		}
		enterPattern.AddPatternElement(enterPortal);

		GameManager.manager.headstart_PositionPlanned = exitPosition;
		GameManager.manager.headstart_DistancePlanned = exitPosition.x - enterPosition.x;
		GameManager.manager.headstart_TimePlanned = GameManager.manager.headstart_DistancePlanned / ChickenParameters.manager.horizontalNormalSpeed;
	}

	#endregion
}
