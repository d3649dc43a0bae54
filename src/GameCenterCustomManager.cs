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
	}
	
	void GameCenterPlayerHasBeenAuthenticated() {
        GameCenterSetBestScore((int)CreditsManager.manager.highscoreCredit);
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
