/*
 * Wraps the Flurry Android plugin behind one persistent instance. A session opens in Start with
 * the device identifier as user ID, closes when the app pauses or quits, and reopens on resume.
 * The generic logging methods forward names and parameter dictionaries to the plugin. The
 * predefined event methods build those dictionaries, round most numbers to coarse buckets and read
 * global counters from StatisticsManager.manager, which must already exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlurryCustomManager : MonoBehaviour {
    
    public static FlurryCustomManager manager;
    
    public string flurryAppCodeIOS;
    public string flurryAppCodeANDROID;
    
    void Awake() {
        if (!manager) {
            DontDestroyOnLoad(gameObject);
            manager = this;
        } else {
            Destroy(gameObject);
        }
    }
    
    void Start() {
        // Opens the first session with the Android key. OnApplicationPause closes it and reopens
        // it with the same arguments.
        FlurryAndroid.onStartSession(flurryAppCodeANDROID, false, false);
		FlurryAndroid.setUserID(AppSettings.manager.UDID);
        FlurryAndroid.setLogEnabled(true);
    }
    
    void OnApplicationPause(bool pause) {
		// Pausing ends the session and resuming starts a fresh one, so each start call is paired
		// with an end call across backgrounding.
		if (pause) {
			FlurryAndroid.onEndSession();
		} else {
            FlurryAndroid.onStartSession(flurryAppCodeANDROID, false, false);
		}
    }
    
    void OnApplicationQuit() {
		FlurryAndroid.onEndSession();
    }
    
    #region Methods
    
    /// <summary>
    /// Plain event with no parameters; the false argument marks it as not timed.
    /// </summary>
    public void LogEvent(string eventName) {
        FlurryAndroid.logEvent(eventName, false);
    }
    
    /// <summary>
    /// Every predefined event below passes through here with its parameter dictionary.
    /// </summary>
    public void LogEventWithParameters(string eventName, Dictionary<string, string> parameters) {
        FlurryAndroid.logEvent(eventName, parameters, false);
    }
    
    public void StartTimeEvent(string eventName) {
        // Passing true marks the event as timed. The timing ends when EndTimeEvent is called with
        // the same name.
        FlurryAndroid.logEvent(eventName, true);
    }
    
    public void EndTimeEvent(string eventName) {
        FlurryAndroid.endTimedEvent(eventName);
    }
    
    public void EndTimeEventWithParameters(string eventName, Dictionary<string, string> parameters) {
        FlurryAndroid.endTimedEvent(eventName);
    }
    #endregion
    
    
    #region Predefined events
    public void LogEndGame (
        float distanceReached,
        int collectedCollectibles,
        float gameDuration,
        float gameDurationWhenAccelerating,
        int numberOfReproductions,
        int numberOfDeaths,
        float speedMultiplier,
        string patternOfLastDeathName,
        int deathLevel
    ) {
        // Rounding to buckets limits how many distinct values each parameter can take. The
        // capacity is only an initial size. Each key is added once, because Add throws on a
        // duplicate key.
        Dictionary<string, string> eventParameters = new Dictionary<string, string>(9);
        // Nearest multiple of 250: 1130 / 250 = 4.52 rounds to 5, giving "1250".
        eventParameters.Add("DISTANCE_REACHED",             (Mathf.RoundToInt(distanceReached/250)*250).ToString("0."));
        // Nearest multiple of 50: 73 / 50 = 1.46 rounds to 1, giving "50". Dividing by 50f keeps
        // the division in floating point.
        eventParameters.Add("COINS_COLLECTED",              (Mathf.RoundToInt(collectedCollectibles/50f)*50).ToString());
        // Skipped at zero distance so the ratio is never infinite or NaN. Otherwise it is kept to
        // two decimals: 73 over 1130 is 0.0646, times 100 rounds to 6, giving "0.06".
        if (distanceReached != 0)
            eventParameters.Add("COINS_COLLECTED_PAR_METER",    (Mathf.RoundToInt(collectedCollectibles / distanceReached * 100) / 100f).ToString("0.00"));
        // Nearest multiple of 30: 95 / 30 = 3.17 rounds to 3, giving "90".
        eventParameters.Add("GAME_DURATION",                (Mathf.RoundToInt(gameDuration/30)*30).ToString("0."));
        // Reproductions, deaths and level are sent as exact values, with no buckets.
        eventParameters.Add("REPRODUCTIONS",                numberOfReproductions.ToString());
        // Distance per reproduction in steps of 250: 1130 with 2 reproductions is 1130 / 500 =
        // 2.26, which rounds to 2, giving "500". With no reproductions, -250 is sent as a marker
        // instead of dividing by zero.
        if (numberOfReproductions != 0)
            eventParameters.Add("METERS_PER_REPRODUCTIONS",     (Mathf.RoundToInt(distanceReached/(numberOfReproductions*250))*250).ToString());
        else
            eventParameters.Add("METERS_PER_REPRODUCTIONS",     (-250).ToString());
        eventParameters.Add("DEATHS",                       numberOfDeaths.ToString());
        // One decimal place, so 1.37 becomes "1.4".
        eventParameters.Add("SPEED_MULTIPLIER",             speedMultiplier.ToString("0.0"));
        eventParameters.Add("LAST_DEATH_PATTERN",           patternOfLastDeathName);
        eventParameters.Add("LEVEL",                        deathLevel.ToString());
        
        
        LogEventWithParameters("END_GAME", eventParameters);
    }
    
    public void LogChickenDeath(
        string deathType,
        float distanceReached,
        float speedMultiplier,
        string deathPatternName,
        int deathLevel
    ) {
        // Same 250 bucketing of distance as the end-game event, but without the "0." format.
        Dictionary<string, string> eventParameters = new Dictionary<string, string>(4);
        eventParameters.Add("DEATH_TYPE",       deathType);
        eventParameters.Add("DISTANCE_REACHED", (Mathf.RoundToInt(distanceReached/250)*250).ToString());
        eventParameters.Add("SPEED_MULTIPLIER", speedMultiplier.ToString("0.0"));
        eventParameters.Add("DEATH_PATTERN",    deathPatternName);
        eventParameters.Add("LEVEL",            deathLevel.ToString());
        
        LogEventWithParameters("DEATH", eventParameters);
    }
    
    public void LogStartGame(string speciesName, int nAccessories) {
        Dictionary<string, string> eventParameters = new Dictionary<string, string>();
        // Nearest multiple of 60: a counter of 125 gives 125 / 60 = 2.08, which rounds to 2, so
        // "120". The games counter is truncated to an integer.
        eventParameters.Add("TIME_APP_GLOBAL",      (Mathf.RoundToInt(StatisticsManager.manager.GetStatistics("STAT_TIME_APP_GLOBAL")/60f)*60).ToString());
        eventParameters.Add("N_GAMES_STARTED_GLOBAL",      ((int)StatisticsManager.manager.GetStatistics("STAT_N_GAMES_STARTED_GLOBAL")).ToString());
        eventParameters.Add("SPECIES",              speciesName);
        eventParameters.Add("N_ACCESSORIES",        nAccessories.ToString());
        
        LogEventWithParameters("START_GAME", eventParameters);
    }
    
    public void LogEndSession() {
        Dictionary<string, string> eventParameters = new Dictionary<string, string>();
        
        // Reads the statistics whose names end in _TEMP and reports them as they stand; none is
        // changed here.
        float rawSpeciesTreeTime = StatisticsManager.manager.GetStatistics("STAT_TIME_MENU_SPECIESTREE_TEMP");
        float rawCustomTime      = StatisticsManager.manager.GetStatistics("STAT_TIME_MENU_CUSTOM_TEMP");
        float rawMarketTime      = StatisticsManager.manager.GetStatistics("STAT_TIME_MENU_MARKET_TEMP");
        // Clamped to at least 0.01 so the percentages below never divide by zero.
        float rawMenuTime        =    Mathf.Clamp(StatisticsManager.manager.GetStatistics("STAT_TIME_MENU_TEMP"), 0.01f, Mathf.Infinity);
        
        eventParameters.Add("TIME_APP_GLOBAL", (Mathf.RoundToInt(StatisticsManager.manager.GetStatistics("STAT_TIME_APP_GLOBAL") / 60f) * 60).ToString());
        eventParameters.Add("N_GAMES_STARTED_GLOBAL", ((int)StatisticsManager.manager.GetStatistics("STAT_N_GAMES_STARTED_GLOBAL")).ToString());
        // Nearest multiple of 5: 32 / 5 = 6.4 rounds to 6, giving "30".
        eventParameters.Add("TIME_MENU_SPECIESTREE", (Mathf.RoundToInt(rawSpeciesTreeTime / 5f) * 5).ToString());
        eventParameters.Add("TIME_MENU_CUSTOM",      (Mathf.RoundToInt(rawCustomTime / 5f) * 5).ToString());
        eventParameters.Add("TIME_MENU_MARKET",      (Mathf.RoundToInt(rawMarketTime / 5f) * 5).ToString());
        eventParameters.Add("TIME_MENU",             (Mathf.RoundToInt(rawMenuTime / 5f) * 5).ToString());
        
        // Share of total menu time as a whole percentage: 30 out of 120 gives 25.
        eventParameters.Add("RELTIME_MENU_SPECIESTREE", Mathf.RoundToInt(100 * rawSpeciesTreeTime / rawMenuTime).ToString());
        eventParameters.Add("RELTIME_MENU_CUSTOM",      Mathf.RoundToInt(100 * rawCustomTime / rawMenuTime).ToString());
        eventParameters.Add("RELTIME_MENU_MARKET",      Mathf.RoundToInt(100 * rawMarketTime / rawMenuTime).ToString());
        
        LogEventWithParameters("SESSION_ENDED", eventParameters);
    }
    
    public void LogAllSpeciesUnlocked() {
        Dictionary<string, string> eventParameters = new Dictionary<string, string>();
        eventParameters.Add("TIME_APP_GLOBAL",      (Mathf.RoundToInt(StatisticsManager.manager.GetStatistics("STAT_TIME_APP_GLOBAL")/60f)*60).ToString());
        eventParameters.Add("N_GAMES_STARTED_GLOBAL",      ((int)StatisticsManager.manager.GetStatistics("STAT_N_GAMES_STARTED_GLOBAL")).ToString());
        LogEventWithParameters("ALL_SPECIES_UNLOCKED", eventParameters);
    }
    
    public void LogAllAccessoriesUnlocked() {
        Dictionary<string, string> eventParameters = new Dictionary<string, string>();
        eventParameters.Add("TIME_APP_GLOBAL",      (Mathf.RoundToInt(StatisticsManager.manager.GetStatistics("STAT_TIME_APP_GLOBAL")/60f)*60).ToString());
        eventParameters.Add("N_GAMES_STARTED_GLOBAL",      ((int)StatisticsManager.manager.GetStatistics("STAT_N_GAMES_STARTED_GLOBAL")).ToString());
        LogEventWithParameters("ALL_ACCESSORIES_UNLOCKED", eventParameters);
    }
    
    public void LogSpeciesUnlocked(string speciesName) {
        Dictionary<string, string> eventParameters = new Dictionary<string, string>();
        eventParameters.Add("TIME_APP_GLOBAL",      (Mathf.RoundToInt(StatisticsManager.manager.GetStatistics("STAT_TIME_APP_GLOBAL")/60f)*60).ToString());
        eventParameters.Add("N_GAMES_STARTED_GLOBAL",      ((int)StatisticsManager.manager.GetStatistics("STAT_N_GAMES_STARTED_GLOBAL")).ToString());
        // The event name carries the upper-cased species name, so each species logs as a distinct
        // event. speciesName must not be null, or ToUpper throws.
        LogEventWithParameters("SPECIES_UNLOCKED_" + speciesName.ToUpper(), eventParameters);
    }
    
    public void LogMarketItemUnlocked(string itemName) {
        Dictionary<string, string> eventParameters = new Dictionary<string, string>();
        eventParameters.Add("TIME_APP_GLOBAL",      (Mathf.RoundToInt(StatisticsManager.manager.GetStatistics("STAT_TIME_APP_GLOBAL")/60f)*60).ToString());
        eventParameters.Add("N_GAMES_STARTED_GLOBAL",      ((int)StatisticsManager.manager.GetStatistics("STAT_N_GAMES_STARTED_GLOBAL")).ToString());
        // Upper-cased into the event name as in the species event; itemName must not be null.
        LogEventWithParameters("MARKET_ITEM_UNLOCKED_" + itemName.ToUpper(), eventParameters);
    }
    
    public void LogMarketItemNonInAppBought(string itemName) {
        Dictionary<string, string> eventParameters = new Dictionary<string, string>();
        eventParameters.Add("TIME_APP_GLOBAL",      (Mathf.RoundToInt(StatisticsManager.manager.GetStatistics("STAT_TIME_APP_GLOBAL")/60f)*60).ToString());
        eventParameters.Add("N_GAMES_STARTED_GLOBAL",      ((int)StatisticsManager.manager.GetStatistics("STAT_N_GAMES_STARTED_GLOBAL")).ToString());
        LogEventWithParameters("MARKET_ITEM_NONINAPP_BOUGHT_" + itemName.ToUpper(), eventParameters);
    }
    
    /// <summary>
    /// Sends the raw gain and the current credits, with no bucketing, unlike the end-game counters.
    /// </summary>
    public void LogInAppAchieved(string productIdentifier, int gain, int credits) {
        Dictionary<string, string> eventParameters = new Dictionary<string, string>();
        eventParameters.Add("PRODUCT", productIdentifier);
        eventParameters.Add("GAIN", gain.ToString());
        eventParameters.Add("CURR_CREDITS", credits.ToString());
        LogEventWithParameters("INAPP_PURCHASE_ACHIEVED", eventParameters);
    }
    
    public void LogAdClicked(string placeID, string url) {
        Dictionary<string, string> eventParameters = new Dictionary<string, string>();
        eventParameters.Add("PLACE_ID", placeID);
        eventParameters.Add("URL", url);
        LogEventWithParameters("AD_CLICKED", eventParameters);
    }
    
    /// <summary>
    /// Mission events send only the mission name, with no statistics attached.
    /// </summary>
    public void LogMissionAchieved(string missionName) {
        Dictionary<string, string> eventParameters = new Dictionary<string, string>();
        eventParameters.Add("MISSION", missionName);
        LogEventWithParameters("MISSION_ACHIEVED", eventParameters);
    }
    
    public void LogMissionSkipped(string missionName) {
        Dictionary<string, string> eventParameters = new Dictionary<string, string>();
        eventParameters.Add("MISSION", missionName);
        LogEventWithParameters("MISSION_SKIPPED", eventParameters);
    }
    
    public void LogMedalGained(int medalIndex) {
        Dictionary<string, string> eventParameters = new Dictionary<string, string>();
        eventParameters.Add("MEDAL", medalIndex.ToString());
        LogEventWithParameters("MEDAL_GAINED", eventParameters);
    }
    #endregion
}
