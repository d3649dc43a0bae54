/*
 * The game's SQLite database (statistics, missions). The saved file lives in
 * Application.persistentDataPath; the game works on a copy of it beside it, which
 * SaveDatabaseToFile writes back over the saved file (at the end of each game, and when the
 * application is paused or quits).
 * QUERY prepares a statement and binds its arguments in order by type; with stepAndRelease it also
 * runs it and releases it at once, otherwise the caller steps, reads and releases it.
 * The tables are created by their users (StatisticsManager, MissionsManager).
 */
using UnityEngine;
using System;
using System.IO;

public class SQLiteDBManager : MonoBehaviour
{
	public static SQLiteDBManager manager;

	public string databaseFileName = "database.db";

	public bool isReady
	{
		get;
		private set;
	}

	private SQLiteDB db;

	private string savedDatabasePath
	{
		get { return Path.Combine(Application.persistentDataPath, databaseFileName); }
	}

	private string workingDatabasePath
	{
		get { return Path.Combine(Application.persistentDataPath, Path.GetFileNameWithoutExtension(databaseFileName) + "_work" + Path.GetExtension(databaseFileName)); }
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
			return;
		}

		OpenDatabase();
	}

	void OpenDatabase()
	{
		// the working copy starts from the last saved database (none on first launch)
		if (File.Exists(savedDatabasePath))
			File.Copy(savedDatabasePath, workingDatabasePath, true);
		else if (File.Exists(workingDatabasePath))
			File.Delete(workingDatabasePath);

		db = new SQLiteDB();
		db.Open(workingDatabasePath);
		isReady = true;
	}

	// a mobile app's data must survive its suspension or its end
	void OnApplicationPause(bool pause)
	{
		if (pause)
			SaveDatabaseToFile();
	}

	void OnApplicationQuit()
	{
		SaveDatabaseToFile();
	}

	void OnDestroy()
	{
		if (db != null)
			db.Close();
	}

	public SQLiteQuery QUERY(string strQuery, bool stepAndRelease, params object[] parms)
	{
		SQLiteQuery qr = new SQLiteQuery(db, strQuery);
		// the arguments are bound in order, by type (the callers pass strings, floats and ints)
		for (int i = 0; i < parms.Length; i++)
		{
			if (parms[i] is string) { qr.Bind(Convert.ToString(parms[i])); }
			else if (parms[i] is float) { qr.Bind(Convert.ToDouble(parms[i])); }
			else { qr.Bind(Convert.ToInt32(parms[i])); }
		}

		if (stepAndRelease)
		{
			try
			{
				qr.Step();
			}
			catch (Exception e)
			{
				Debug.LogError("SQL request STEP error : " + e.ToString() + "         request = " + strQuery);
			}

			qr.Release();
		}

		return qr;
	}

	/// <summary>
	/// Writes the working database back over the saved file.
	/// </summary>
	public void SaveDatabaseToFile()
	{
		File.Copy(workingDatabasePath, savedDatabasePath, true);
	}
}
