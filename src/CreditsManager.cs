/*
 * Keeps the player's credits, DNA strands and best distance in PlayerPrefs behind properties,
 * while the inherited market item list supplies Credit items. One instance survives scene loads
 * and other code reaches it through the static manager field. The credit and DNA setters clamp at
 * zero and raise change events with a flag saying whether the amount rose. The best-distance
 * setter also reports new records to the leaderboard and social managers when they exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreditsManager : MarketItemsManager {
    public delegate void CreditNotification( float newCreditValue, bool isGreater );
    public event CreditNotification onCreditChanged;
    public delegate void DnaStrandNotification( int newDnaStrandValue, bool isGreater );
    public event DnaStrandNotification onDnaStrandChanged;
    
    private const string CREDITS = "CREDITS";
    private const string DNA_STRAND = "DNA_STRAND";
    private const string HIGHSCORE_DISTANCE = "HIGHSCORE_DISTANCE";
    
    public static CreditsManager manager;
    
    /// <summary>
    /// Filled on first read by casting each inherited item to Credit, then reused. Items that are
    /// not a Credit become null entries.
    /// </summary>
    private List<Credit> _marketCredits = null;
    public List<Credit> marketCredits {
        get {
            if (_marketCredits == null)
                _marketCredits = items.ConvertAll(i => i as Credit);
            return _marketCredits;
        }
    }
    public Credit GetMarketCredit(string creditName) {
        return GetMarketItem(creditName) as Credit;
    }
    public bool HasBeenBought(string creditName) {
        Credit credit = GetMarketItem(creditName) as Credit;
        if (credit)
            return credit.bought;
        else
            return false;
    }
    
    public int initCredits = 0;
    public bool reset = false;
    public float highscoreCredit = 0f;
    public int initDnaStrand = 0;
	
    #region Monobehaviour functions
    void Awake() {
        // The first instance becomes the shared manager and persists across scenes; any later copy
        // destroys itself.
        if (!manager) {
            manager = this;
            DontDestroyOnLoad(gameObject);
        } else {
            Destroy(gameObject);
        }
    }
    
    void Start() {
        if (reset || AppSettings.manager.resetData) {
            // Going through the properties fires both change events. The highscore is written
            // directly so it can drop to zero, which its setter would refuse.
            credits = initCredits;
            dnaStrand = initDnaStrand;
            PlayerPrefs.SetFloat(HIGHSCORE_DISTANCE, 0f);
        }
    }
    #endregion
	
    public float credits {
        get {
            if (!PlayerPrefs.HasKey(CREDITS))
                PlayerPrefs.SetFloat(CREDITS, initCredits);
            return PlayerPrefs.GetFloat(CREDITS);
        }
        set {
            // Read before the write, so the flag compares against the old balance; a first read
            // seeds the key with initCredits. With 10 stored, assigning -5 stores 0 and notifies
            // (0, false).
            bool isGreater = credits < value;
            PlayerPrefs.SetFloat(CREDITS, Mathf.Max(value, 0));
            if (onCreditChanged != null)
                onCreditChanged(credits, isGreater);
        }
    }
	
    public int dnaStrand {
        get {
            if (!PlayerPrefs.HasKey(DNA_STRAND))
                PlayerPrefs.SetInt(DNA_STRAND, initDnaStrand);
            return PlayerPrefs.GetInt(DNA_STRAND);
        }
        set {
            bool isGreater = dnaStrand < value;
            PlayerPrefs.SetInt(DNA_STRAND, Mathf.Max(value, 0));
            if (onDnaStrandChanged != null)
                onDnaStrandChanged(dnaStrand, isGreater);
        }
    }
	
    public float highscoreDistance {
        get {
            if (!PlayerPrefs.HasKey(HIGHSCORE_DISTANCE))
                PlayerPrefs.SetFloat(HIGHSCORE_DISTANCE, 0f);
            return PlayerPrefs.GetFloat(HIGHSCORE_DISTANCE);
        }
        set {
            if (value > highscoreDistance) {
                if (GameCenterCustomManager.manager != null)
                    GameCenterCustomManager.manager.GameCenterSetBestScore(Mathf.FloorToInt(value));
                if (FacebookCustomManager.manager != null && FacebookCustomManager.manager.isLoggedIn)
                    FacebookCustomManager.manager.PostScoreIfGreater(Mathf.FloorToInt(value));
            }
            // Keeps the larger value, so the record never drops. With 120.7 stored, setting 90
            // leaves 120.7, while setting 150.4 stores 150.4 and reports 150.
            PlayerPrefs.SetFloat(HIGHSCORE_DISTANCE, Mathf.Max(highscoreDistance, value, 0));
        }
    }
}
