/*
 * Keeps one persistent instance that reports integer scores to the leaderboard named by
 * leaderboardID. Once the player is authenticated it reports the stored best distance, truncated
 * toward zero. A button hit logs an analytics event.
 */
using UnityEngine;

public class GameCenterCustomManager : MonoBehaviour {
	
    public static GameCenterCustomManager manager;
	public string leaderboardID;
    
    public GameObject gameCenterButtonPrefab;
    private GameObject gameCenterButton;
    
    void Awake() {
        if (!manager) {
            manager = this;
            DontDestroyOnLoad(gameObject);
        } else {
            Destroy(gameObject);
        }
    }
	
	void Start() {
	}
	
	#region GameCenterCallbacks
	
	public void GameCenterSetBestScore(int score) {
		GameCenter.ReportScore(leaderboardID, score);
	}
	
	void GameCenterPlayerHasBeenAuthenticated() {
        // Requires CreditsManager.manager to exist. A best distance of 150.9 is reported as 150.
        GameCenterSetBestScore((int)CreditsManager.manager.highscoreDistance);
	}
	#endregion
    
    
    #region EventHanlder
    void GameCenterButtonHasBeenHit() {
        FlurryCustomManager.manager.LogEvent("GAMECENTER_CLICKED");
	}
	#endregion
    
	
	void Update() {
        if (gameCenterButton)
            return;
	}
}
