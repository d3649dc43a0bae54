using UnityEngine;

/// <summary>
/// This script will clean the garbage every N frames when in need
/// </summary>
class GarbageCollectManager : MonoBehaviour
{
	static int frameCount = 0;
	static bool _shouldCollect = false;
	static public bool shouldCollect
	{
		get
		{
			return _shouldCollect;
		}
		private set
		{
			//If this is a new asked value and this asked value is "collect", collect garbage immediately
			if(value != _shouldCollect &&  value == true)
			{
				System.GC.Collect();
				frameCount = 0;
			}
			_shouldCollect = value;
		}
	}
	public int frameFreq = 30;

	// Use this for initialization
	void Start () 
	{
		//Init "shouldCollect" value
		AdaptToNewGameState(GameManager.manager.gameState);
		GameManager.manager.onGameStateChange += AdaptToNewGameState;
	}

	// Update is called once per frame
	void Update () 
	{
		if(shouldCollect)
		{
			frameCount++;
			if(frameCount >= frameFreq)
			{
				System.GC.Collect();
				frameCount = 0;
			}
		}
	}
	/// <summary>
	/// Depending on the new game state, start or stop garbage collecting
	/// </summary>
	/// <param name="newGameState">New game state.</param>
	void AdaptToNewGameState (GameManager.GameState newGameState)
	{
		switch (newGameState) {
			case GameManager.GameState.PLAYING:
			case GameManager.GameState.WAITING_FOR_NEUTRAL_PATTERN:
			case GameManager.GameState.WAITING_FOR_RESPAWN:
			case GameManager.GameState.WAITING_FOR_HEADSTART:
			case GameManager.GameState.WAITING_FOR_DEATH_BONUSES:
				shouldCollect = false;
				break;
				
			case GameManager.GameState.WAITING_FOR_START_GAME:
			case GameManager.GameState.PAUSE:
			case GameManager.GameState.TUTORIAL:
			case GameManager.GameState.END_GAME:
				shouldCollect = true;
				break;
				
			default:
				Debug.LogWarning("Should not be in default state : "+newGameState.ToString());
				break;
		}
	}
}
