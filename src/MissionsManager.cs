/*
 * Holds the current set of missions. The definitions come from a text asset (one line per mission:
 * set number, slot, statistic code, threshold, type, category, LANG code). A mission is achieved when
 * its statistic reaches its threshold, as StatisticsManager reports through onStatChanged. The set
 * number and the achieved flags are kept in the database; a mission's progress is its statistic.
 * When a mission of the set becomes current, its TEMP statistic is reset, so it counts from then on.
 * Each achieved mission shows an achievement popup, one after the other.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissionsManager : MonoBehaviour
{
	public static MissionsManager manager;

	[System.Serializable]
	public class Mission
	{
		public int setNumber;
		public int slot;
		public string statCode;
		public float threshold;
		public string type;
		public string category;
		public string code;
		public string descr;
		public float progress;
		public bool achieved;
	}

	#region DB QUERY
	private const string queryCreateMissionsTable = "CREATE TABLE IF NOT EXISTS missions (setNumber INT, slot INT, achieved INT, PRIMARY KEY (setNumber, slot));";
	private const string queryCreateMissionSetsTable = "CREATE TABLE IF NOT EXISTS missionsets (setNumber INT PRIMARY KEY);";
	private const string querySelectMission = "SELECT achieved FROM missions WHERE setNumber=? AND slot=?;";
	private const string queryUpdateMission = "INSERT OR REPLACE INTO missions (setNumber,slot,achieved) VALUES(?,?,?);";
	private const string queryInsertMissionSet = "INSERT OR REPLACE INTO missionsets (setNumber) VALUES(?);";
	private const string querySelectMissionSetsCount = "SELECT COUNT(*) as count FROM missionsets;";
	#endregion

	public TextAsset txtMissions;

	public int nCurrMissions = 3;
	public int nMissionsSetBigReward = 5;
	public int nMissionsSetMediumReward = 2;

	public string popupAchievementPrefabCode = "POPUP_ACHIEVEMENT";

	[HideInInspector]
	public int missionSetNumber = 0;

	List<Mission> allMissions = new List<Mission>();

	[HideInInspector]
	public List<Mission> currentMissionsDescrProgress = new List<Mission>();

	List<string> popupTexts = new List<string>();
	PopupAchievement popupAchievement;

	[HideInInspector]
	public bool isPopupActive = false;

	public bool canAnimatePopup
	{
		get { return Time.timeScale > 0 && GameObject.Find("CameraGUI") != null; }
	}

	public int nCurrMissionsAchieved
	{
		get { return currentMissionsDescrProgress.FindAll(m => m.achieved).Count; }
	}

	public bool allCurrMissionsAchieved
	{
		get { return currentMissionsDescrProgress.Count > 0 && nCurrMissionsAchieved == currentMissionsDescrProgress.Count; }
	}

	void Awake()
	{
		if (!manager)
		{
			manager = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	IEnumerator Start()
	{
		while (!StatisticsManager.manager || !StatisticsManager.manager.isReady)
		{
			yield return null;
		}

		SQLiteDBManager.manager.QUERY(queryCreateMissionsTable, true);
		SQLiteDBManager.manager.QUERY(queryCreateMissionSetsTable, true);

		string[] lines = txtMissions.text.Split('\n');
		for (int i = 1; i < lines.Length; i++)
		{
			string line = lines[i].Trim();
			if (line.Length == 0)
				continue;
			string[] data = line.Split(';');
			Mission mission = new Mission();
			mission.setNumber = int.Parse(data[0]);
			mission.slot = int.Parse(data[1]);
			mission.statCode = data[2];
			mission.threshold = float.Parse(data[3], System.Globalization.CultureInfo.InvariantCulture);
			mission.type = data[4];
			mission.category = data[5];
			mission.code = data[6];
			allMissions.Add(mission);
		}

		SQLiteQuery q = SQLiteDBManager.manager.QUERY(querySelectMissionSetsCount, false);
		q.Step();
		missionSetNumber = q.GetInteger("count");
		q.Release();

		LoadCurrentMissions();

		StatisticsManager.manager.onStatChanged += StatHasChanged;
	}

	// The missions of missionSetNumber become current. A mission with no row in the database is new:
	// its TEMP statistic is reset and it starts at 0.
	void LoadCurrentMissions()
	{
		currentMissionsDescrProgress = allMissions.FindAll(m => m.setNumber == missionSetNumber);
		currentMissionsDescrProgress.Sort(delegate (Mission m1, Mission m2) { return m1.slot.CompareTo(m2.slot); });

		foreach (Mission mission in currentMissionsDescrProgress)
		{
			mission.descr = string.Format(LANG.manager.TEXT(mission.code), mission.threshold);

			SQLiteQuery q = SQLiteDBManager.manager.QUERY(querySelectMission, false, mission.setNumber, mission.slot);
			if (q.Step())
			{
				mission.achieved = q.GetInteger("achieved") == 1;
				mission.progress = StatisticsManager.manager.GetStatistics(mission.statCode);
			}
			else
			{
				StatisticsManager.manager.ResetTempStat(mission.statCode);
				mission.achieved = false;
				mission.progress = 0;
			}
			q.Release();
		}

		UpdateDBCurrMissions();
	}

	void StatHasChanged(string statCode, float value, float orderingDir)
	{
		foreach (Mission mission in currentMissionsDescrProgress)
		{
			if (mission.achieved || mission.statCode != statCode)
				continue;

			mission.progress = value;
			if (mission.progress >= mission.threshold)
			{
				mission.achieved = true;
				if (FlurryCustomManager.manager != null)
					FlurryCustomManager.manager.LogMissionAchieved(mission.code);
				popupTexts.Add(mission.descr);
				if (!isPopupActive)
					DisplayPopup();
			}
		}
	}

	// Shows the next waiting achievement; the popup sends this message back once it has gone.
	void DisplayPopup()
	{
		if (popupTexts.Count == 0)
		{
			isPopupActive = false;
			return;
		}

		isPopupActive = true;
		string text = popupTexts[0];
		popupTexts.RemoveAt(0);

		if (!popupAchievement)
		{
			GameObject go = Instantiate(PrefabsManager.manager.GetPrefab(popupAchievementPrefabCode)) as GameObject;
			popupAchievement = go.GetComponent<PopupAchievement>();
			popupAchievement.SetText(text);
		}
		else
		{
			popupAchievement.SetText(text);
			popupAchievement.gameObject.SetActive(true);
		}
	}

	public void GameHasBeenStarted()
	{
		StartCoroutine(RefreshProgressAfterGameStatsReset());
	}

	// StatisticsManager resets the GAME statistics right after this manager is told the game starts.
	IEnumerator RefreshProgressAfterGameStatsReset()
	{
		yield return null;

		foreach (Mission mission in currentMissionsDescrProgress)
		{
			if (!mission.achieved)
				mission.progress = StatisticsManager.manager.GetStatistics(mission.statCode);
		}
	}

	public void UpdateDBCurrMissions()
	{
		foreach (Mission mission in currentMissionsDescrProgress)
		{
			SQLiteDBManager.manager.QUERY(queryUpdateMission, true, mission.setNumber, mission.slot, mission.achieved ? 1 : 0);
		}
	}

	// Records the achieved set, gives a medal and the set's reward: the big one every nMissionsSetBigReward
	// sets, the medium one every nMissionsSetMediumReward sets, the small one otherwise.
	public void UpdateDBAchievedMissions()
	{
		UpdateDBCurrMissions();
		SQLiteDBManager.manager.QUERY(queryInsertMissionSet, true, missionSetNumber);
		MedalsManager.manager.GiveMedal();

		int nSetsAchieved = missionSetNumber + 1;
		if (nSetsAchieved % nMissionsSetBigReward == 0)
			RewardManager.manager.GiveBigReward();
		else if (nSetsAchieved % nMissionsSetMediumReward == 0)
			RewardManager.manager.GiveMediumReward();
		else
			RewardManager.manager.GiveSmallReward();
	}

	public void SetNextCurrentMissions()
	{
		missionSetNumber++;
		LoadCurrentMissions();
		SQLiteDBManager.manager.SaveDatabaseToFile();
	}

	public void SkipCurrentMission(int slot)
	{
		if (slot >= currentMissionsDescrProgress.Count)
			return;

		Mission mission = currentMissionsDescrProgress[slot];
		mission.achieved = true;
		if (FlurryCustomManager.manager != null)
			FlurryCustomManager.manager.LogMissionSkipped(mission.code);

		UpdateDBCurrMissions();
		SQLiteDBManager.manager.SaveDatabaseToFile();
	}

	public void SetSkipMissionsDescriptions()
	{
		BonusManager.manager.SetSkipMissionDescriptions(currentMissionsDescrProgress.ConvertAll(m => m.descr));
	}

	// A skip-mission bonus counts as bought (quantity 1) when its mission is achieved or when there
	// is no mission left in its slot, so that only the missions still to do can be skipped.
	public void SetSkipMissionsQty()
	{
		for (int i = 0; i < nCurrMissions; i++)
		{
			bool done = i >= currentMissionsDescrProgress.Count || currentMissionsDescrProgress[i].achieved;
			BonusManager.manager.SetQuantity("SKIP_MISSION_" + (i + 1), done ? 1 : 0);
		}
	}
}
