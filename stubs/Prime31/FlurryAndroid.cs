// Stand-in for the Prime31 Flurry plugin for Android (FlurryAndroid): analytics events are printed to the
// console as "[Flurry] ..."; timed events print their duration (unscaled time) when they end.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class FlurryAndroid
{
	static bool logEnabled = true;
	static bool inSession;
	static readonly Dictionary<string, float> timedEvents = new Dictionary<string, float>();

	static void Print(string text)
	{
		if (logEnabled) Debug.Log("[Flurry] " + text);
	}

	/// <summary>
	/// apiKey is only printed, and enableLogging and enableTestAds are ignored; the real plugin
	/// starts a Flurry session with the key and sends events to Flurry.
	/// </summary>
	public static void onStartSession(string apiKey, bool enableLogging, bool enableTestAds)
	{
		inSession = true;
		Print("session started (" + apiKey + ")");
	}

	public static void onEndSession()
	{
		if (!inSession) return;
		inSession = false;
		timedEvents.Clear();
		Print("session ended");
	}

	public static void setUserID(string userId)
	{
		Print("user id " + userId);
	}

	public static void setLogEnabled(bool enable)
	{
		logEnabled = enable;
	}

	public static void logEvent(string eventName, bool isTimed)
	{
		logEvent(eventName, null, isTimed);
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		if (isTimed) timedEvents[eventName] = Time.realtimeSinceStartup;
		string args = parameters == null || parameters.Count == 0 ? "" : " {" + string.Join(", ", parameters.Select(kv => kv.Key + "=" + kv.Value).ToArray()) + "}";
		Print("event " + eventName + args + (isTimed ? " (timed)" : ""));
	}

	public static void endTimedEvent(string eventName)
	{
		float start;
		if (timedEvents.TryGetValue(eventName, out start))
		{
			timedEvents.Remove(eventName);
			Print("event " + eventName + " ended after " + (Time.realtimeSinceStartup - start).ToString("0.0") + " s");
		}
		else Print("event " + eventName + " ended (was not started)");
	}
}
