/*
 * Keeps player statistics in a SQLite table named stats and exposes event methods that gameplay
 * code calls. Start waits for SQLiteDBManager to be ready, then creates the table, or drops and
 * recreates it. It inserts or updates one row per line of a semicolon-separated definition asset,
 * caches the codes and only then sets isReady; before that, queueing and reset calls do nothing.
 * SetStatistics and IncreaseStatistics only queue SET or INCREASE entries, and Update applies one
 * entry per frame, runs the SQL and raises onStatChanged with the stored value and ordering
 * direction. Most events write three rows with the suffixes _GLOBAL, _GAME and _TEMP, and rows of
 * type 1 go back to initValue whenever a game starts. Real time spent in the app is added to
 * STAT_TIME_APP_GLOBAL periodically and on pause or quit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Unity component used as a singleton that survives scene loads, so the queue, the cached queries
/// and the timer persist across scenes.
/// </summary>
public class StatisticsManager : MonoBehaviour 
{
	#region Singleton
	/// <summary>
	/// The single live instance, assigned in Awake by the first StatisticsManager to wake.
	/// </summary>
	public static StatisticsManager manager;
	
	/// <summary>
	/// The first instance claims the singleton and survives scene loads. Any later copy destroys
	/// its own GameObject, so only one queue and one app timer ever run.
	/// </summary>
	void Awake()
	{
		if (!manager) 
		{
			manager = this;
			DontDestroyOnLoad(gameObject);
			// Baseline for the elapsed-time deltas that UpdateTimeAppGlobal adds to
			// STAT_TIME_APP_GLOBAL.
			timeSpentOnApp = Time.realtimeSinceStartup;
			// Stays false until Start has finished seeding the table and caching the codes.
			isReady = false;
		}
		else
		{
			Destroy(gameObject);
		}
	}
	#endregion
	#region DB QUERY
    //###########################################
    //########## STAT - DB Queries
    //###########################################
    private string queryCreateStatsTable = "CREATE TABLE IF NOT EXISTS stats (code TEXT PRIMARY KEY, initValue FLOA, type INT,orderingDir INT,data FLOA,value FLOA);";
    /// <summary>
    /// Run only when resetStats is set, which discards every stored value.
    /// </summary>
    private const string queryDeleteStatsTable = "DROP TABLE IF EXISTS stats;";

    /// <summary>
    /// Start passes the definition's initial value for both initValue and value, so a new row
    /// begins at its initial value.
    /// </summary>
    private string queryInsertStats = "INSERT INTO stats (code,initValue,type,orderingDir,data,value) VALUES(?,?,?,?,?,?);";

    /// <summary>
    /// Adds to the current value inside SQL, so no read is needed before the write.
    /// </summary>
    private string queryUpdateIncStats = "UPDATE stats SET value=value+? WHERE code=?;";
    private string queryUpdateSetStats = "UPDATE stats SET value=? WHERE code=?;";
	/// <summary>
	/// Rewrites only the definition columns and leaves value untouched, so accumulated progress
	/// survives a change in the definition asset.
	/// </summary>
	private string queryUpdate = "UPDATE stats SET initValue = ?,type = ?, orderingDir = ?, data=? WHERE code=?;";

    /// <summary>
    /// Type 1 rows are the per-game ones; GameHasBeenStarted runs this to reset all of them at
    /// once.
    /// </summary>
    private string queryUpdateResetStatsTypeGame = "UPDATE stats SET value=initValue WHERE type=1;";
	private string queryUpdateResetStatTypeGame = "UPDATE stats SET value=initValue WHERE type=1 AND code = ?;";
	/// <summary>
	/// Matches only when the row's type is 2, so calling ResetTempStat with a code of another type
	/// changes nothing and reports nothing.
	/// </summary>
	private string queryUpdateResetStatsTypeTemp = "UPDATE stats SET value=initValue WHERE type=2 AND code = ?;";
	private string queryUpdateResetStat = "UPDATE stats SET value=initValue WHERE code=?;";

    private string querySelectStatValue = "SELECT value FROM stats WHERE code=?;";
	private string querySelectStatType = "SELECT type FROM stats WHERE code=?;";
	private string querySelectStatData = "SELECT data FROM stats WHERE code=?;";
    /// <summary>
    /// Read back after each write to feed the stored value and direction to onStatChanged
    /// subscribers.
    /// </summary>
    private string querySelectStatComparison = "SELECT value, orderingDir FROM stats WHERE code=?;";
    private string querySelectStatCodes = "SELECT code FROM stats;";
    private string querySelectStatCount = "SELECT COUNT(*) as count FROM stats;";
    /// <summary>
    /// Returns 0 or 1, because code is the primary key.
    /// </summary>
    private string querySelectCountExist = "SELECT COUNT(*) as count FROM stats WHERE code=?;";
    //###########################################

    SQLiteQuery qrSelStat;
    /// <summary>
    /// These cached prepared queries are built on first use and then reused with Reset and fresh
    /// bindings instead of being rebuilt on every call.
    /// </summary>
    SQLiteQuery qrUpdateStat;
    /// <summary>
    /// Shared by SetStatisticsEffective and IncreaseStatisticsEffective; both reset it before
    /// binding.
    /// </summary>
    SQLiteQuery qrSelStatComp;
    SQLiteQuery qrIncStat;

    
    /// <summary>
    /// FIFO queue of object[] { operation, code, value } entries. SetStatistics and
    /// IncreaseStatistics fill it and Update drains one entry per frame.
    /// </summary>
    List<object> listStats = new List<object>();
    /// <summary>
    /// Codes read from the table after seeding. Used by StatisticsExists and by the undefined-code
    /// check in SetStatisticsEffective.
    /// </summary>
    List<string> listStatsCodes = new List<string>();
    #endregion
    #region STAT LOGIC
    //###########################################
    //########## STAT - LOGIC
    //###########################################

	public TextAsset txtStats;
	/// <summary>
	/// Expected to hold one "code;unit" pair per line.
	/// </summary>
	public TextAsset txtUserStatsCodes;
	
	List<UserStat> _userStats;
	/// <summary>
	/// Parsed lazily on first access and cached afterwards. Every line must contain at least one
	/// ';', because d[1] is read without a check.
	/// </summary>
	public List<UserStat> userStats
	{
		get
		{
			if(_userStats == null)
			{
				_userStats = new List<UserStat>();
				string[] strTypeStats = txtUserStatsCodes.text.Split('\n');
				foreach(string str in strTypeStats)
				{
					string[] d = str.Split(';');
					_userStats.Add(new UserStat(d[0], d[1]));
				}
			}
			
			return _userStats;
		}
	}
	
	/// <summary>
	/// orderingDir is stored as an integer but delivered here as a float.
	/// </summary>
	public delegate void StatNotification(string statCode, float value, float orderingDir);
	public event StatNotification onStatChanged;
	
	/// <summary>
	/// Set by OnApplicationPause; while true, Update skips the periodic time flush.
	/// </summary>
	bool appIsPaused = false;
    /// <summary>
    /// When true, Start drops the table and reinserts every definition, so all stored values return
    /// to their initial values.
    /// </summary>
    public bool resetStats = false;
    public bool isReady;
	
	/// <summary>
	/// Refills listStatsCodes from the table and returns true when at least one row exists.
	/// </summary>
	bool GetAllStatCodes()
	{
		bool isFound = false;
		listStatsCodes.Clear();
        SQLiteQuery qrGetAllStatCodes = SQLiteDBManager.manager.QUERY(querySelectStatCodes, false);
        while (qrGetAllStatCodes.Step())
		{
			isFound = true;
			listStatsCodes.Add(qrGetAllStatCodes.GetString("code"));
		}
		qrGetAllStatCodes.Release();
		
		return isFound;
	}
	
	/// <summary>
	/// Runs a COUNT query each time it is read; no result is cached.
	/// </summary>
	bool isStatTableEmpty
	{
		get
		{
            SQLiteQuery q = SQLiteDBManager.manager.QUERY(querySelectStatCount, false);
            q.Step();
			
			int nb = q.GetInteger("count");
			q.Release();
			return nb <= 0;
		}
	}

	/// <summary>
	/// True when the row's type column is 1, which is the kind GameHasBeenStarted resets.
	/// </summary>
	public bool isStatTypeGame(string statCode)
	{
        SQLiteQuery q = SQLiteDBManager.manager.QUERY(querySelectStatType, false, statCode);
        q.Step();
		
		int type = q.GetInteger("type");
		q.Release();
		return type == 1;
	}

    /// <summary>
    /// Coroutine that seeds the table; isReady is set only after every definition line has been
    /// processed.
    /// </summary>
    IEnumerator Start()
    {
        // Polls once per frame until the database manager reports ready.
        while (!SQLiteDBManager.manager.isReady)
        {
            yield return null;
        }

        if(resetStats)
            SQLiteDBManager.manager.QUERY(queryDeleteStatsTable, true);
        SQLiteDBManager.manager.QUERY(queryCreateStatsTable, true);

        // Each definition line is code;initValue;type;orderingDir;data. For example,
        // "STAT_X;0;1;1;0" inserts STAT_X with initValue 0, type 1, orderingDir 1, data 0 and
        // value 0.
        string txtLN = txtStats.text;
        string[] lines = txtLN.Split('\n');
        //Query to know weither or not there exist a line in the DB, thus to know if we need to Insert or Update the Data
        SQLiteQuery qrExist = SQLiteDBManager.manager.QUERY(querySelectCountExist, false);
        SQLiteQuery qrUpdate = SQLiteDBManager.manager.QUERY(queryUpdate, false);
        // Starts at index 1, so the first line is always skipped as a header.
        for(int i=1; i<lines.Length; i++)
        {
            string line = lines[i];
            // Skips any line containing "//" anywhere in it, and blank lines.
            if (!line.Contains("//") && line.Trim().Length > 0)
            {
                string[] data = line.Split(';');
                // Insert directly on a reset or an empty table. isStatTableEmpty is queried again
                // for each line, so once the first row has been inserted, later lines take the
                // exist-then-update path.
                if (resetStats || isStatTableEmpty)
                {
                    try
                    {
                        // A parse error or a duplicate code is logged and that line is skipped;
                        // the remaining lines are still processed.
                        SQLiteDBManager.manager.QUERY(queryInsertStats, true, data[0], float.Parse(data[1]), int.Parse(data[2]), int.Parse(data[3]), float.Parse(data[4]), float.Parse(data[1]));
                    }
                    catch (System.Exception ex)
                    {
                        Debug.LogError("STATS ERROR WHILE INSERTING VALUES :   error = " + ex.ToString());
                    }
                }
                else
                {
                    // Reset clears the previous step so the query can be bound and run again.
                    qrExist.Reset();
                    qrExist.BindAt(data[0], 1);
                    qrExist.Step();
                    int exist = qrExist.GetInteger("count");
                    //On verifie si il EXISTE bien dans la table,.... si oui, on Update la ligne, sinon on l'ajoute
                    if (exist > 0)
                    {
                        try
                        {
                            qrUpdate.Reset();
                            // Floats are bound as doubles; the placeholder order is initValue,
                            // type, orderingDir, data, then the code used in the WHERE clause.
                            qrUpdate.BindAt((double)float.Parse(data[1]), 1);
                            qrUpdate.BindAt(int.Parse(data[2]), 2);
                            qrUpdate.BindAt(int.Parse(data[3]), 3);
                            qrUpdate.BindAt((double)float.Parse(data[4]), 4);
                            qrUpdate.BindAt(data[0], 5);
                            qrUpdate.Step();
                        }
                        catch (System.Exception ex)
                        {
                            Debug.LogError("STATS ERROR WHILE UPDATING STATS :   error = " + ex.ToString());
                        }
                    }
                    else
                    {
                        try
                        {
                            SQLiteDBManager.manager.QUERY(queryInsertStats, true, data[0], float.Parse(data[1]), int.Parse(data[2]), int.Parse(data[3]), float.Parse(data[4]), float.Parse(data[1]));
                        }
                        catch (System.Exception ex)
                        {
                            Debug.LogError("STATS ERROR WHILE INSERTING VALUES :   error = " + ex.ToString());
                        }
                    }
                }
            }
        }
        // Releases the two prepared queries once the loop is done.
        qrExist.Release();
        qrUpdate.Release();

        // The code cache must be filled before isReady turns true, because StatisticsExists relies
        // on it.
        GetAllStatCodes();
        isReady = true;
		// Runs after isReady is set, because ResetStat does nothing before that.
		ResetMenuTimeStamps();
    }


    /// <summary>
    /// Returns 0 before the manager is ready. It reads the database directly, so any entry still
    /// waiting in listStats is not reflected in the result.
    /// </summary>
    public float GetStatistics(string statCode)
    {
        if (!isReady)
            return 0;
        if (qrSelStat == null){
            //query du stat selectionnée par son code
            qrSelStat = SQLiteDBManager.manager.QUERY(querySelectStatValue, false);
        }
        else{
            qrSelStat.Reset();
        }
        qrSelStat.BindAt(statCode, 1);
        qrSelStat.Step();
        return (float)qrSelStat.GetDouble("value");
    }

    public bool StatisticsExists(string statCode)
    {
        return listStatsCodes.Contains(statCode);
    }

    /// <summary>
    /// Applies a SET immediately. An undefined code only logs an error and the update still runs;
    /// the follow-up select then finds no row, logs a warning and raises no event.
    /// </summary>
    internal void SetStatisticsEffective(string statCode, float value)
    {
        if (!isReady)
            return;
        if (!listStatsCodes.Contains(statCode))
        {
            Debug.LogError("STAT WITH CODE " + statCode + "  NOT DEFINED");
        }

        if (qrUpdateStat == null)
        {
            qrUpdateStat = SQLiteDBManager.manager.QUERY(queryUpdateSetStats, false);
        }
        else
        {
            qrUpdateStat.Reset();
        }

        // Binding order follows the placeholders: the value first, then the code.
        qrUpdateStat.BindAt((double)value, 1);
        qrUpdateStat.BindAt(statCode, 2);
        qrUpdateStat.Step();

        if (qrSelStatComp == null){
            qrSelStatComp = SQLiteDBManager.manager.QUERY(querySelectStatComparison, false);
        }
        else{
            qrSelStatComp.Reset();
        }

        qrSelStatComp.BindAt(statCode, 1);

        // The event fires only when the row exists, and subscribers receive the value as stored
        // after the write.
        if (qrSelStatComp.Step())
        {
            float valueStat = (float)qrSelStatComp.GetDouble("value");
            int ordringDir = qrSelStatComp.GetInteger("orderingDir");
            if (onStatChanged != null)
                onStatChanged(statCode, valueStat, ordringDir);
        }
        else
        {
            Debug.LogWarning("No Stat to update with code = " + statCode);
        }
    }

    /// <summary>
    /// Applies an INCREASE immediately, without checking the code cache. For example, a stored 3
    /// plus an increment of 2.5 is stored as 5.5, and 5.5 is passed to onStatChanged.
    /// </summary>
    internal void IncreaseStatisticsEffective(string statCode, float increment)
    {
        if (!isReady)
            return;
        if (qrIncStat == null){
            qrIncStat = SQLiteDBManager.manager.QUERY(queryUpdateIncStats, false);
        }
        else{
            qrIncStat.Reset();
        }

        qrIncStat.BindAt((double)increment, 1);
        qrIncStat.BindAt(statCode, 2);
        qrIncStat.Step();


        if (qrSelStatComp == null){
            qrSelStatComp = SQLiteDBManager.manager.QUERY(querySelectStatComparison, false);
        }
        else{
            qrSelStatComp.Reset();
        }
        qrSelStatComp.BindAt(statCode, 1);

        if (qrSelStatComp.Step())
        {
            float valueStat = (float)qrSelStatComp.GetDouble("value");
            int ordringDir = qrSelStatComp.GetInteger("orderingDir");
            if (onStatChanged != null)
                onStatChanged(statCode, valueStat, ordringDir);
        }
        else
        {
            Debug.LogWarning("No Stat to update with code = " + statCode);
        }
    }
    
	/// <summary>
	/// Only queues the write, which Update applies in a later frame. Calls made before isReady are
	/// dropped, not deferred.
	/// </summary>
	public void SetStatistics(string statCode, float value)
	{
		if (!isReady)
			return;
		listStats.Add(new object[]{ "SET", statCode, value});
	}
	
	/// <summary>
	/// Queued like SetStatistics; calls made before isReady are lost.
	/// </summary>
	public void IncreaseStatistics(string statCode, float increment)
	{
		if (!isReady)
			return;
		listStats.Add(new object[]{ "INCREASE", statCode, increment});
	}

    /// <summary>
    /// When the loaded scene is "Main", queues an increment of 1 for every cached code.
    /// </summary>
    void Test()
    {
		if (Application.loadedLevelName.Equals("Main"))
		{
	        foreach (string stat in listStatsCodes)
	        {
	            IncreaseStatistics(stat, 1);
	        }
		}
    }

    /// <summary>
    /// Applies one queued entry per frame in arrival order, so an event that queues three entries
    /// takes three frames to land. An entry with an unknown operation name is removed without
    /// effect.
    /// </summary>
    void Update()
    {
        if (listStats.Count > 0)
        {
            object[] work = listStats[0] as object[];
            string opname = System.Convert.ToString(work[0]);
            string code = System.Convert.ToString(work[1]);
            float value = System.Convert.ToSingle(work[2]);
            switch (opname)
            {
                case "SET":
                {
                    SetStatisticsEffective(code, value);
                    break;
                }
                case "INCREASE":
                {
                    IncreaseStatisticsEffective(code, value);
                    break;
                }
            }
            listStats.RemoveAt(0);
        }
		
		// Flushes app time every targetFrameRate * 10 frames; at a target of 60 that is every
		// 600th frame, about ten seconds at full rate.
		if (!appIsPaused && Time.frameCount % (AppSettings.manager.targetFrameRate * 10) == 0)
			UpdateTimeAppGlobal();
    }

	/// <summary>
	/// Real-time baseline for the next time flush; it is moved forward on every flush and on
	/// resume.
	/// </summary>
	float timeSpentOnApp;
	/// <summary>
	/// Adds the time since the baseline directly, bypassing the queue, so the flush is not lost on
	/// pause or quit. For example, a baseline of 100 and a current time of 130 add 30 seconds and
	/// move the baseline to 130.
	/// </summary>
	void UpdateTimeAppGlobal()
	{
		if (isReady)
		{
			IncreaseStatisticsEffective("STAT_TIME_APP_GLOBAL", Time.realtimeSinceStartup - timeSpentOnApp);
			timeSpentOnApp = Time.realtimeSinceStartup;
		}
	}
	
	/// <summary>
	/// On pause, flushes time and calls LogEndSession. On resume, the baseline moves to now so
	/// paused time is never counted, and the menu TEMP timers are reset.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		appIsPaused = pause;
		if (pause)
		{
			UpdateTimeAppGlobal();
			FlurryCustomManager.manager.LogEndSession();
		}
		else
		{
			timeSpentOnApp = Time.realtimeSinceStartup;
			ResetMenuTimeStamps();
		}
	}
	
	/// <summary>
	/// Flushes the remaining app time before the session is ended.
	/// </summary>
	void OnApplicationQuit()
	{
		UpdateTimeAppGlobal();
		FlurryCustomManager.manager.LogEndSession();
	}
	
	/// <summary>
	/// Runs immediately with no isReady check, and affects only a row whose type is 2.
	/// </summary>
	public void ResetTempStat(string code)
	{
        SQLiteDBManager.manager.QUERY(queryUpdateResetStatsTypeTemp, true, code);
	}

	/// <summary>
	/// Resets the five menu TEMP timers to their initial values; called at the end of Start and on
	/// every resume.
	/// </summary>
	void ResetMenuTimeStamps()
	{
		ResetStat("STAT_TIME_MENU_SPECIESTREE_TEMP");
		ResetStat("STAT_TIME_MENU_CUSTOM_TEMP");
		ResetStat("STAT_TIME_MENU_MARKET_TEMP");
		ResetStat("STAT_TIME_MENU_HOME_TEMP");
		ResetStat("STAT_TIME_MENU_TEMP");
	}

	/// <summary>
	/// Reads the data column directly, with no isReady check and no use of the queue.
	/// </summary>
	public float GetStatData(string code)
	{
		float data = 0f;
		SQLiteQuery q = SQLiteDBManager.manager.QUERY(querySelectStatData, false, code);
        q.Step();
		data = (float)q.GetDouble("data");
		q.Release();
		return data;
	}

	/// <summary>
	/// Runs immediately rather than through the queue, so a write for the same code that is still
	/// queued lands after the reset.
	/// </summary>
	public void ResetStat(string code)
    {
        if (!isReady)
            return;
        SQLiteDBManager.manager.QUERY(queryUpdateResetStat, true, code);
    }

    /// <summary>
    /// Resets the code only if it is a type 1 row.
    /// </summary>
    public void ResetGameStat(string code)
    {
        if (!isReady)
            return;
        SQLiteDBManager.manager.QUERY(queryUpdateResetStatTypeGame, true, code);
    }

    #endregion

    #region UTILS
    //###########################################
    //########## STAT - DB UTILS
    //###########################################
    //call this methods from the singleton to log your action
	const float JUMPS_XDIST = 20f;

    //EVENTS
    public void CoinsHaveBeenCollected(int value)
    {
        // Each event method queues the same amount for the GLOBAL, GAME and TEMP variants of one
        // statistic.
        IncreaseStatistics("STAT_N_COINS_COLLECTED_GLOBAL", value);
        IncreaseStatistics("STAT_N_COINS_COLLECTED_GAME", value);
        IncreaseStatistics("STAT_N_COINS_COLLECTED_TEMP", value);
    }

    public void DistanceHasBeenRun(float value)
    {
        IncreaseStatistics("STAT_DIST_RUN_GLOBAL",value);
        IncreaseStatistics("STAT_DIST_RUN_GAME", value);
		IncreaseStatistics("STAT_DIST_RUN_TEMP", value);
    }

	public void DistanceWithAcceleration(float value)
	{
		IncreaseStatistics("STAT_DIST_ACCELERATE_GLOBAL",value);
		IncreaseStatistics("STAT_DIST_ACCELERATE_GAME", value);
		IncreaseStatistics("STAT_DIST_ACCELERATE_TEMP", value);
		
	}
	


    public void DistanceHasBeenSlided(float value)
    {
		IncreaseStatistics("STAT_DIST_SLIDE_GLOBAL",value);
        IncreaseStatistics("STAT_DIST_SLIDE_GAME", value);
        IncreaseStatistics("STAT_DIST_SLIDE_TEMP", value);
    }

    public void DistanceHasBeenFlight(float value)
    {
        IncreaseStatistics("STAT_DIST_FLY_GLOBAL", value);
		IncreaseStatistics("STAT_DIST_FLY_GAME", value);
        IncreaseStatistics("STAT_DIST_FLY_TEMP", value);
    }

	public void DistanceInMud(float value)
	{
		IncreaseStatistics("STAT_DIST_RUN_IN_MUD_GLOBAL", value);
		IncreaseStatistics("STAT_DIST_RUN_IN_MUD_GAME", value);
		IncreaseStatistics("STAT_DIST_RUN_IN_MUD_TEMP", value);
	}

	public void DistanceHasBeenFlightWithGlider(float value)
	{
		IncreaseStatistics("STAT_DIST_FLYGLIDER_GLOBAL", value);
		IncreaseStatistics("STAT_DIST_FLYGLIDER_GAME", value);
		IncreaseStatistics("STAT_DIST_FLYGLIDER_TEMP", value);
	}

    public void TimeHasBeenSpentRunning(float value)
    {
		IncreaseStatistics("STAT_TIME_PLAYED_GLOBAL", value);
		IncreaseStatistics("STAT_TIME_PLAYED_GAME", value);
		IncreaseStatistics("STAT_TIME_PLAYED_TEMP", value);
    }

    /// <summary>
    /// The counters are queued, but the type 1 reset runs at once. Entries already queued for GAME
    /// rows therefore apply after the reset and count toward the new game.
    /// </summary>
    public void GameHasBeenStarted()
    {
        if (!isReady)
            return;
        IncreaseStatistics("STAT_N_GAMES_STARTED_GLOBAL", 1);
		IncreaseStatistics("STAT_N_GAMES_STARTED_TEMP", 1);
        SQLiteDBManager.manager.QUERY(queryUpdateResetStatsTypeGame, true);
    }

    public void GameHasBeenEnded()
    {
        if (!isReady)
            return;
        IncreaseStatistics("STAT_N_GAMES_ENDED_GLOBAL", 1);
		IncreaseStatistics("STAT_N_GAMES_ENDED_TEMP", 1);
    }

    /// <summary>
    /// Records nothing.
    /// </summary>
    public void ChickHasBeenCollected()
    {
    }

    /// <summary>
    /// Uses SET rather than INCREASE, so the three rows hold the latest chick count, not a running
    /// total.
    /// </summary>
    public void ChicksNowInFamily(int numberOfChicksInFamily)
    {
        SetStatistics("STAT_N_CHICKS_INFAMILY_GLOBAL",numberOfChicksInFamily);
		SetStatistics("STAT_N_CHICKS_INFAMILY_GAME",numberOfChicksInFamily);
		SetStatistics("STAT_N_CHICKS_INFAMILY_TEMP",numberOfChicksInFamily);
    }

	
	public void PickUpPowerUp()
	{
		IncreaseStatistics("STAT_N_POWERUPS_GLOBAL", 1);
		IncreaseStatistics("STAT_N_POWERUPS_GAME", 1);
		IncreaseStatistics("STAT_N_POWERUPS_TEMP", 1);
	}
	
	public void PickUpMagnet()
	{
		IncreaseStatistics("STAT_N_MAGNET_COLLECTED_GLOBAL", 1);
		IncreaseStatistics("STAT_N_MAGNET_COLLECTED_GAME", 1);
		IncreaseStatistics("STAT_N_MAGNET_COLLECTED_TEMP", 1);
	}

	public void PickUpGlider()
	{
		IncreaseStatistics("STAT_N_GLIDER_COLLECTED_GLOBAL", 1);
		IncreaseStatistics("STAT_N_GLIDER_COLLECTED_GAME", 1);
		IncreaseStatistics("STAT_N_GLIDER_COLLECTED_TEMP", 1);
	}

	public void PickUpRobot()
	{
		IncreaseStatistics("STAT_N_ROBOT_COLLECTED_GLOBAL", 1);
		IncreaseStatistics("STAT_N_ROBOT_COLLECTED_GAME", 1);
		IncreaseStatistics("STAT_N_ROBOT_COLLECTED_TEMP", 1);
	}

	public void DetroyRobot()
	{
		IncreaseStatistics("STAT_N_DESTROY_ROBOT_GLOBAL", 1);
		IncreaseStatistics("STAT_N_DESTROY_ROBOT_GAME", 1);
		IncreaseStatistics("STAT_N_DESTROY_ROBOT_TEMP", 1);
	}

	public void RobotEndedWithoutDamage()
	{
		IncreaseStatistics("STAT_N_ROBOT_NODEATH_GLOBAL", 1);
		IncreaseStatistics("STAT_N_ROBOT_NODEATH_GAME", 1);
		IncreaseStatistics("STAT_N_ROBOT_NODEATH_TEMP", 1);
	}

    public void UseStartBonus_ADN_X2()
    {
        IncreaseStatistics("STAT_N_USE_BONUS_ADN_X2_GLOBAL", 1);
		IncreaseStatistics("STAT_N_USE_BONUS_ADN_X2_GAME", 1);
		IncreaseStatistics("STAT_N_USE_BONUS_ADN_X2_TEMP", 1);
    }

    public void UseStartBonus_CHICKS_X2()
    {
        IncreaseStatistics("STAT_N_USE_BONUS_CHICKS_X2_GLOBAL", 1);
		IncreaseStatistics("STAT_N_USE_BONUS_CHICKS_X2_GAME", 1);
		IncreaseStatistics("STAT_N_USE_BONUS_CHICKS_X2_TEMP", 1);
    }

    public void UseStartBonus_COINS_X2(){
        IncreaseStatistics("STAT_N_USE_BONUS_COINS_X2_GLOBAL", 1);
		IncreaseStatistics("STAT_N_USE_BONUS_COINS_X2_GAME", 1);
		IncreaseStatistics("STAT_N_USE_BONUS_COINS_X2_TEMP", 1);
    }

    public void UseStartBonus_HEADSTART()
    {
        IncreaseStatistics("STAT_N_USE_BONUS_HEADSTART_GLOBAL", 1);
		IncreaseStatistics("STAT_N_USE_BONUS_HEADSTART_GAME", 1);
		IncreaseStatistics("STAT_N_USE_BONUS_HEADSTART_TEMP", 1);
    }
    public void UseStartBonus_CHICKS_START()
    {
        IncreaseStatistics("STAT_N_USE_BONUS_CHICKS_START_GLOBAL", 1);
		IncreaseStatistics("STAT_N_USE_BONUS_CHICKS_START_GAME", 1);
		IncreaseStatistics("STAT_N_USE_BONUS_CHICKS_START_TEMP", 1);
    }

    public void UseDeathBonus_CHICK_LAST_CHANCE()
    {
        IncreaseStatistics("STAT_N_USE_BONUS_CHICK_LAST_CHANCE_GLOBAL", 1);
		IncreaseStatistics("STAT_N_USE_BONUS_CHICK_LAST_CHANCE_GAME", 1);
		IncreaseStatistics("STAT_N_USE_BONUS_CHICK_LAST_CHANCE_TEMP", 1);
    }

	
	
	public void ChickenDied()
	{
		IncreaseStatistics("STAT_N_DIE_GLOBAL", 1);
		IncreaseStatistics("STAT_N_DIE_GAME", 1);
		IncreaseStatistics("STAT_N_DIE_TEMP", 1);
	}
	
	public void ChickenDied_ByTRex()
	{
		IncreaseStatistics("STAT_N_DIE_TREX_GLOBAL", 1);
		IncreaseStatistics("STAT_N_DIE_TREX_GAME", 1);
		IncreaseStatistics("STAT_N_DIE_TREX_TEMP", 1);
	}
	
	public void ChickenDied_ByDiplodocus()
	{
		IncreaseStatistics("STAT_N_DIE_DIPLO_GLOBAL", 1);
		IncreaseStatistics("STAT_N_DIE_DIPLO_GAME", 1);
		IncreaseStatistics("STAT_N_DIE_DIPLO_TEMP", 1);
	}
	
	public void ChickenDied_ByPterodactile()
	{
		IncreaseStatistics("STAT_N_DIE_PTERO_GLOBAL", 1);
		IncreaseStatistics("STAT_N_DIE_PTERO_GAME", 1);
		IncreaseStatistics("STAT_N_DIE_PTERO_TEMP", 1);
	}

	public void ChickenEatenInMud()
	{
		IncreaseStatistics("STAT_N_DIE_EATEN_IN_MUD_GLOBAL", 1);
		IncreaseStatistics("STAT_N_DIE_EATEN_IN_MUD_GAME", 1);
		IncreaseStatistics("STAT_N_DIE_EATEN_IN_MUD_TEMP", 1);
	}

    public void ChickenMadeLove()
    {
        IncreaseStatistics("STAT_N_LOVE_GLOBAL", 1);
        IncreaseStatistics("STAT_N_LOVE_GAME", 1);
        IncreaseStatistics("STAT_N_LOVE_TEMP", 1);
        // Per-species codes are built from the upper-cased base species name; for example, a
        // species named "Foo" gives STAT_N_LOVE_FOO_GLOBAL. An undefined code is later only logged
        // as a warning.
        if (CharacterCustomization.manager != null)
        {
            SpeciesTreeSetup.Species baseSpecies = CharacterCustomization.manager.currentConfig.GetBaseSpecies();
            if (baseSpecies != null)
            {
                string strSpec = baseSpecies.name;
                IncreaseStatistics("STAT_N_LOVE_" + strSpec.ToUpper() + "_GLOBAL", 1f);
                IncreaseStatistics("STAT_N_LOVE_" + strSpec.ToUpper() + "_GAME", 1f);
                IncreaseStatistics("STAT_N_LOVE_" + strSpec.ToUpper() + "_TEMP", 1f);
            }
        }
    }
	public void ChickenMadeLove_Sliding()
	{
		IncreaseStatistics("STAT_N_SLIDE_LOVE_GLOBAL", 1f);
		IncreaseStatistics("STAT_N_SLIDE_LOVE_GAME", 1f);
		IncreaseStatistics("STAT_N_SLIDE_LOVE_TEMP", 1f);
	}
	public void ChickenMadeLove_Jumping()
	{
		IncreaseStatistics("STAT_N_JUMP_LOVE_GLOBAL", 1f);
		IncreaseStatistics("STAT_N_JUMP_LOVE_GAME", 1f);
		IncreaseStatistics("STAT_N_JUMP_LOVE_TEMP", 1f);
	}
	public void ChickenMadeLove_Accelerating()
	{
		IncreaseStatistics("STAT_N_ACCELERATE_LOVE_GLOBAL", 1f);
		IncreaseStatistics("STAT_N_ACCELERATE_LOVE_GAME", 1f);
		IncreaseStatistics("STAT_N_ACCELERATE_LOVE_TEMP", 1f);
	}

	/// <summary>
	/// The duration rows keep only the latest jump. The distance counters grow only when the
	/// distance is strictly over JUMPS_XDIST, so a jump of exactly 20 is not counted.
	/// </summary>
	public void JumpDone(float jumpDuration, float jumpDistance)
	{
		SetStatistics("STAT_TIME_JUMP_DURATION_GLOBAL", jumpDuration);
		SetStatistics("STAT_TIME_JUMP_DURATION_GAME", jumpDuration);
		SetStatistics("STAT_TIME_JUMP_DURATION_TEMP", jumpDuration);

		if (jumpDistance > JUMPS_XDIST)
		{
			IncreaseStatistics("STAT_N_JUMPS_XDIST_GLOBAL", 1f);
			IncreaseStatistics("STAT_N_JUMPS_XDIST_GAME", 1f);
			IncreaseStatistics("STAT_N_JUMPS_XDIST_TEMP", 1f);
		}
	}
	
	public void DistanceWithContinuousAcceleration(float distance)
	{
		// Only the TEMP row is written, and it is overwritten with the latest distance.
		SetStatistics("STAT_DIST_ACCELERATE_COUNTINUOUSLY_TEMP", distance);
	}
	
	public void JumOverPterusHead()
	{
		IncreaseStatistics("STAT_N_JUMP_OVER_PTERO_GLOBAL", 1f);
		IncreaseStatistics("STAT_N_JUMP_OVER_PTERO_GAME", 1f);
		IncreaseStatistics("STAT_N_JUMP_OVER_PTERO_TEMP", 1f);
	}
	
	public void OnCarcasseDestroyed()
	{
		IncreaseStatistics("STAT_N_SURVIVE_NEAR_DESTROYED_CARCASS_GLOBAL", 1f);
		IncreaseStatistics("STAT_N_SURVIVE_NEAR_DESTROYED_CARCASS_GAME", 1f);
		IncreaseStatistics("STAT_N_SURVIVE_NEAR_DESTROYED_CARCASS_TEMP", 1f);
	}

	public void StayUnderRoaringTRex()
	{
		IncreaseStatistics("STAT_N_UNDER_ROARING_TREX_GLOBAL", 1f);
		IncreaseStatistics("STAT_N_UNDER_ROARING_TREX_GAME", 1f);
		IncreaseStatistics("STAT_N_UNDER_ROARING_TREX_TEMP", 1f);
	}

	public void ChickenRepulseWithStink()
	{
		IncreaseStatistics("STAT_N_REPULSE_GLOBAL", 1f);
		IncreaseStatistics("STAT_N_REPULSE_GAME", 1f);
		IncreaseStatistics("STAT_N_REPULSE_TEMP", 1f);
	}
	
	public void StayUnderDistanceFromTRex(float duration)
	{
		IncreaseStatistics("STAT_TIME_NEAR_TREX_GLOBAL", duration);
		IncreaseStatistics("STAT_TIME_NEAR_TREX_GAME", duration);
		IncreaseStatistics("STAT_TIME_NEAR_TREX_TEMP", duration);
	}
	
	public void SurviveDiplodocus()
	{
		IncreaseStatistics("STAT_N_ESCAPE_DIPLO_GLOBAL", 1f);
		IncreaseStatistics("STAT_N_ESCAPE_DIPLO_GAME", 1f);
		IncreaseStatistics("STAT_N_ESCAPE_DIPLO_TEMP", 1f);

		// Captures the chick count at the moment of the call; that value is what the queued SET
		// later stores.
		SetStatistics("STAT_SURVIVE_DIPLO_N_CHICKS_GLOBAL", PoussinsManager.manager.numberOfPoussins);
		SetStatistics("STAT_SURVIVE_DIPLO_N_CHICKS_GAME", PoussinsManager.manager.numberOfPoussins);
		SetStatistics("STAT_SURVIVE_DIPLO_N_CHICKS_TEMP", PoussinsManager.manager.numberOfPoussins);
	}
	
	public void SurviveTRex()
	{
		IncreaseStatistics("STAT_N_ESCAPE_TREX_GLOBAL", 1f);
		IncreaseStatistics("STAT_N_ESCAPE_TREX_GAME", 1f);
		IncreaseStatistics("STAT_N_ESCAPE_TREX_TEMP", 1f);
	}
	
	public void SurvivePterodactile()
	{
		IncreaseStatistics("STAT_N_ESCAPE_PTERO_GLOBAL", 1f);
		IncreaseStatistics("STAT_N_ESCAPE_PTERO_GAME", 1f);
		IncreaseStatistics("STAT_N_ESCAPE_PTERO_TEMP", 1f);
	}

    #endregion
	
	/// <summary>
	/// Pairs a statistic code with its unit string, as read from txtUserStatsCodes.
	/// </summary>
	public class UserStat
	{
		public string statCode;
		public string unit;
		
		public UserStat(string statCode, string unit)
		{
			this.statCode = statCode;
			this.unit = unit;
		}
	}
}
