/*
 * Resets a SQLite table that holds one numeric row, then once a second adds a bound amount to that
 * value and logs every row's value. Start opens the database under the persistent data path, drops
 * and recreates the table, inserts zero, and schedules UpdateMyValue. QUERY builds a query, binds
 * its parameters through BindQuery, and can step and release it in one call. The two update
 * routines differ in query lifetime: one keeps a cached query in qrUpdate and rebinds it, the
 * other builds and releases a fresh one on each call. OnDestroy closes the database.
 */
using System;
using UnityEngine;

public class TestQueryCaching : MonoBehaviour
{
	private const string queryDeleteTable="DROP TABLE IF EXISTS mytable;";		
	private const string queryCreateTable="CREATE TABLE IF NOT EXISTS mytable (myvalue FLOA);";
	
	private SQLiteDB db;
	private SQLiteQuery qrUpdate;
	
	private string queryInsertTable="INSERT INTO mytable (myvalue) VALUES(?);";
	private string querySelectTable="SELECT myvalue FROM mytable;";
	private string queryUpdateTable="UPDATE mytable SET myvalue=myvalue+?;";
	
	/// <summary>
	/// Binds each argument in order, picking the overload by runtime type; floats widen to double
	/// and chars bind as their integer code. Arguments of any other type, including null, are
	/// skipped silently.
	/// </summary>
	private void BindQuery(ref SQLiteQuery qr,params object[] parms)
	{
        for (int i = 0; i < parms.Length; i++)
        {
            if (parms[i] is string) { qr.Bind(Convert.ToString(parms[i])); }
            else if (parms[i] is float) { qr.Bind(Convert.ToDouble(parms[i])); }
            else if (parms[i] is double) { qr.Bind(Convert.ToDouble(parms[i])); }
            else if (parms[i] is Int32) { qr.Bind(Convert.ToInt32(parms[i])); }
            else if (parms[i] is char) { qr.Bind((int)Convert.ToChar(parms[i])); }
            else if (parms[i] is byte[]) { qr.Bind((byte[])parms[i]); }
        }
	}
	
	/// <summary>
	/// With stepAndRelease true the query runs once and the returned object is already released;
	/// with false the caller must step and release it.
	/// </summary>
	private SQLiteQuery QUERY(string strQuery,bool stepAndRelease,params object[] parms)
	{
		var qr = new SQLiteQuery (db, strQuery);
		if (parms != null && parms.Length > 0)
		BindQuery (ref qr, parms);
	
		if (stepAndRelease) 
		{
			try
			{
				qr.Step ();
			}
			catch (Exception e)
			{
				Debug.LogError ("SQL request STEP error : " + e.ToString () + "         request = " + qr.ToString ()); 
			}

			qr.Release ();
		}


		return qr;
	}

	// Use this for initialization
	void Start ()
	{
        db = new SQLiteDB();
		
		try
		{
			db.Open(Application.persistentDataPath+"/TestQueryCaching.db");
		}
		catch(Exception e)
		{
			Debug.LogError("IMPOSSIBLE TO OPEN DATABASE "+e.ToString());
		}
		
		QUERY(queryDeleteTable,true);
		QUERY(queryCreateTable,true);
		QUERY(queryInsertTable,true,0f);


		// Calls UpdateMyValue by name after one second, then every second.
		InvokeRepeating("UpdateMyValue",1,1);
	}

	void OnDestroy()
	{
		if (db != null)
			db.Close();
	}
	
	

	private void UpdateMethod1()
	{
		if(qrUpdate==null)
			qrUpdate=new SQLiteQuery(db,queryUpdateTable);


		try
		{
			qrUpdate.BindAt(1d,1);
			qrUpdate.Step();
		}
		catch(Exception e)
		{
			Debug.LogError("SQL update request STEP error : "+e.ToString()); 
		}
	}
	
	private void UpdateMethod2()
	{
		qrUpdate=new SQLiteQuery(db,queryUpdateTable);
		try
		{
			qrUpdate.BindAt(1d,1);
			qrUpdate.Step();
			qrUpdate.Release();
		}
		catch(Exception e)
		{
			Debug.LogError("SQL update request STEP error : "+e.ToString()); 
		}
	}
	
	private void UpdateMyValue()
	{
		UpdateMethod2();

		// Not stepped here, so the loop below reads the rows and then releases it.
		var qrSelect=QUERY(querySelectTable,false);
		try
		{
			while(qrSelect.Step())
			{
				Debug.Log("myvalue = "+qrSelect.GetDouble("myvalue"));
			}
			qrSelect.Release();
		}

		catch(Exception e)
		{
			Debug.LogError("SQL select request STEP error : "+e.ToString()); 
		}
	}
}
