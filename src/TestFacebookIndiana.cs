/*
 * Captures every Unity log message into a rolling buffer of the most recent LOG_LIST_SIZE entries,
 * each with a level prefix, and mirrors the whole buffer into one string. It also logs each
 * Facebook graph request result. Awake registers both callbacks and OnDestroy removes them.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class TestFacebookIndiana : MonoBehaviour {

	public int LOG_LIST_SIZE = 100;
	private List<string> indianaLogs;
	private string indianaLog = string.Empty;

	#region Logs and Initialization
	
	private Vector2 scrollPosition;
	
	void Awake()
	{
		indianaLogs = new List<string>(LOG_LIST_SIZE);
		Application.RegisterLogCallback(DebugCustomLog);
		
		logGraphRequestResult = (result) =>
		{
			Prime31.Utils.logObject(result);
		};
		// The handler is kept in a field so OnDestroy can unsubscribe the same delegate instance.
		FacebookManager.graphRequestCompletedEvent += logGraphRequestResult;
	}
	
	void OnDestroy()
	{
		Application.RegisterLogCallback(null);
		FacebookManager.graphRequestCompletedEvent -= logGraphRequestResult;
	}
	
	public void DebugCustomLog(string log, string stack, LogType logType)
	{
		string newLog = string.Empty;
		
		switch(logType)
		{
			case LogType.Log:
				newLog += "LOG : ";
				newLog += log;
				break;
			case LogType.Warning:
				newLog += "WARNING : ";
				newLog += log;
				break;
			case LogType.Error:
				newLog += "ERROR : ";
				newLog += log;
				// Only errors and exceptions carry the stack trace.
				newLog += stack;
				break;
			case LogType.Exception:
				newLog += "EXCEPTION : ";
				newLog += log;
				newLog += stack;
				break;
			case LogType.Assert:
				newLog += "ASSERT : ";
				newLog += log;
				break;
			default:
				newLog += "DEFAULT : ";
				newLog += log;
				break;
		}
		
		newLog += "\n";
		
		indianaLogs.Add(newLog);
		
		// Drops one oldest entry per call, so with a size of 100 the 101st message evicts the
		// first.
		if(indianaLogs.Count>LOG_LIST_SIZE)
			indianaLogs.RemoveAt(0);
		
		// Rebuilds the joined text from scratch on every message.
		indianaLog = string.Empty;
		for (int i=0; i<indianaLogs.Count; i++ ) 
			indianaLog +=  indianaLogs[i];
	}
	
	#endregion
	
	private static System.Action<object> logGraphRequestResult;
}
