/*
 * Drives the in-game UI for a run, and every screen change follows the GameManager game state.
 * Start applies the current state, then subscribes to onGameStateChange; AdaptToNewGameState hides
 * everything and shows the HUD, the pause screen or the end-game sequence for the new state.
 * Update polls GameManager each frame and refreshes the HUD labels only when the cached values
 * change. The tutorial, countdown, power-up and end-game animations are coroutines built on
 * ActionInTime. ActionInTime runs on real time and freezes progress while the state is PAUSE.
 * Buttons check the current state before acting, and any scene exit goes through
 * ChangeSceneToMenu.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Xml.XPath;
using System.Collections.Generic;



public class HUDManager : MonoBehaviour {
	

	//==================================================
	//	Constants
	//==================================================
	
	private const string OPEN_MENU_MARKET = "OPEN_MENU_MARKET";
	/// <summary>
	/// Flag names passed to FlagsManager before loading the menu scene; the market and species-tree
	/// buttons set one of them true and the other false, so the menu can tell which screen to open.
	/// </summary>
	private const string OPEN_MENU_SPECIESTREE = "OPEN_MENU_SPECIESTREE";
	
	
	//==================================================
	//	Internal classes
	//==================================================
	[System.Serializable]
	public class ChickenBoneConfig {
		/// <summary>
		/// Name used by ApplyBonesConfig_QuickFix to find the bone anywhere under the chicken
		/// hierarchy; if no child has this name, the entry is skipped.
		/// </summary>
		public string boneTransformName;
		public Vector3 localPosition;
		public Vector3 localEulerAngles;
		public Vector3 localScale;
		
		/// <summary>
		/// Snapshots a transform's name and local position, rotation and scale, so the same pose
		/// can be written back onto a bone with that name later.
		/// </summary>
		public ChickenBoneConfig( Transform tr ) {
			boneTransformName = tr.gameObject.name;
			localPosition = tr.localPosition;
			localEulerAngles = tr.localEulerAngles;
			localScale = tr.localScale;
		}
	}
	
	[System.Serializable]
	public class TutorialScreen {
		/// <summary>
		/// ShowTutorialScreen looks the screen up by this id; if several entries share an id, only
		/// the first one in the list is used.
		/// </summary>
		public TutorialManager.TutorialID tutorialId;
		public GameObject tutorialScreen;
	}
	
	
	//==================================================
	//	Easing Methods
	//==================================================
	public delegate float EasingMethod( float entry );
	
	
	//==================================================
	//	Singleton
	//==================================================
	private static HUDManager _manager;
	/// <summary>
	/// Static access point used by the static Show/Start helpers and by other managers; Awake
	/// assigns it.
	/// </summary>
	public static HUDManager manager {
		get {
			return _manager;
		}
		private set {
			_manager = value;
		} 
	}
	
	
	//==================================================
	//	Attributes
	//==================================================
	private static bool							shouldAddEventToAnimationClip	= true;
	
	// config
	[Range(0, 10)]
	public float 								endGameScreen_ApparitionDelay		= 1f;
	// END GAME SCREEN
	public GameObject 							endGameScreen;
	public SpriteText 							endGameScreen_currentGameScoreValue;
	public SpriteText 							endGameScreen_highscoreValue;
	public SpriteText 							endGameScreen_MissionsProgress;
	public LeftIconWithText 					endGameScreen_currentGameDnaStrand;
	public LeftIconWithText 					endGameScreen_currentGameCollectibles;
	public LeftIconWithText 					endGameScreen_totalCollectibles;
	public LeftIconWithText 					endGameScreen_totalDnaStrand;
	public GameObject							endGameScreen_highlightSpeciesTree;
	public SpriteText							endGameScreen_highlightSpeciesTree_NumberOfMutantsLabel;
	public GameObject							endGameScreen_NewHighscoreHighlight;
	public Transform 							endGameScreen_poulet_Placeholder;
	public string 								endGameScreen_poulet_AnimationClipName;
	/// <summary>
	/// Chicken model handed in through InitEndGameChicken, together with its Animation, which the
	/// end-game screen replays whenever it is shown.
	/// </summary>
	private GameObject 							endGameScreen_poulet_Instance;
	private Animation 							endGameScreen_poulet_AnimationComponent;
	public List<EventOnAnimationClipHelper.EventOnAnimClip> eventsOnIdleChickenAnimation;
	/// <summary>
	/// Bone poses written back over the chicken after it is parented under the end-game
	/// placeholder.
	/// </summary>
	public List<ChickenBoneConfig> 				chickenBonesConfig;
	
	// HUD
	public GameObject							hudParent_GameObject;
	public SpriteText							hud_distanceValue;
	public LeftIconWithText						hud_collectibles;
	public GameObject							hud_collectiblesMultiplier_x2;
	public GameObject							hud_collectiblesMultiplier_x4;
	public GameObject							hud_dnaStrand_GameObject;
	public LeftIconWithText						hud_dnaStrand;
	/// <summary>
	/// Scale captured once in Start; PunchDnaStrand always animates from and back to this value, so
	/// repeated punches cannot leave the icon at a mid-punch scale.
	/// </summary>
	private Vector3								hud_dnaStrand_OriginalLocalScale;
	public GameObject							hud_dnaStrandMultiplier_x2;
	public GameObject							hud_dnaStrandMultiplier_x4;
	public GameObject							hud_NewHighscoreHighlight;
	
	// pause
	public GameObject							pauseGameButton_GameObject;
	public GameObject							pauseScreen;
	public UIButton								muteSoundButton_Active;
	public UIButton								muteSoundButton_Inactive;
	public UIButton								muteMusicButton_Active;
	public UIButton								muteMusicButton_Inactive;
	public string								prefabCodeForMissionsPaperBlock;
	public Transform 							missionsPaperBlock_Placeholder;
	private GameObject 							missionsPaperBlock_Instance;
	
	// countdown
	public SpriteText							countdownLabel;
	public GameObject							countdownScreen;
	/// <summary>
	/// Set true when the pause screen opens and false as soon as resume, restart or quit is
	/// accepted, so a second tap during the countdown or scene change is ignored.
	/// </summary>
	private bool								pauseScreen_CanInteract;

	// tutos
	public List<TutorialScreen>					tutorialScreens;
	/// <summary>
	/// Shared target for the show and hide tutorial coroutines, which read it when they start; it
	/// must be assigned before either is started.
	/// </summary>
	private Transform							tutorialScreen_current_transform;
	/// <summary>
	/// Gates OkTutorialButtonPressed; it becomes true when the slide-in finishes, or at once for
	/// the bonuses-at-start screen.
	/// </summary>
	private bool								tutorial_CanValidateTutorialScreen;
	public Transform							bonusesAtStart_TutorialScreen;

	// powerups animations
	public AudioSourceHelper					powerUpBigText_Annonce;
	public Transform							powerUpBigText_Woman_BottomRightPlaceholder;
	public Transform							powerUpBigText_StinkingMud;
	public SpriteTextStretchManager				powerUpBigText_StinkingMud_SpriteTextStretchManager;
	public Transform							powerUpBigText_StinkingMud_Woman;
	public Transform							powerUpBigText_Chickenator;
	public SpriteTextStretchManager				powerUpBigText_Chickenator_SpriteTextStretchManager;
	public Transform							powerUpBigText_Chickenator_Woman;
	public Transform							powerUpBigText_MoonGravity;
	public SpriteTextStretchManager				powerUpBigText_MoonGravity_SpriteTextStretchManager;
	public Transform							powerUpBigText_MoonGravity_Woman;
	public Transform							powerUpBigText_MagneticChicken;
	public SpriteTextStretchManager				powerUpBigText_MagneticChicken_SpriteTextStretchManager;
	public Transform							powerUpBigText_MagneticChicken_Woman;
	
	
	//==================================================
	//	Unity functions
	//==================================================
	
	private float 	cached_DistanceReached 		= -1f;
	private int 	cached_CollectibleCollected	= -1;
	private int 	cached_DnaStrandCollected	= -1;
	
	void Awake() {
		
		// A second instance destroys only its own component and returns before overwriting the
		// static reference, so the first manager stays in charge.
		if( manager != null && manager != this ) {
			Debug.LogError( "More than one HUDManager in current scene" );
			Destroy( this );
			return;
		}
		
		manager = this;
	}
	
	void Start() {
		
		// Apply the current state first, then subscribe, so the UI matches the game even if the
		// state was set before this Start.
		AdaptToNewGameState( GameManager.manager.gameState );
		GameManager.manager.onGameStateChange += AdaptToNewGameState;
		
		countdownScreen.SetActive( false );
		
		HidePowerUpBigTexts();
		
		// Read after the HUD setup but before any punch can run, so the stored scale is the
		// untouched one.
		hud_dnaStrand_OriginalLocalScale = hud_dnaStrand._transform.localScale;
		
		// Localised titles are set only when LANG exists; Init runs after the text is assigned so
		// each stretch manager works on the final string.
		if( LANG.manager != null ) {
			powerUpBigText_MagneticChicken_SpriteTextStretchManager.text 	= LANG.manager.TEXT( "POWERUP_BIG_TITLE_MAGNETIC" );
			powerUpBigText_MoonGravity_SpriteTextStretchManager.text		= LANG.manager.TEXT( "POWERUP_BIG_TITLE_SKYRIDER" );
			powerUpBigText_Chickenator_SpriteTextStretchManager.text		= LANG.manager.TEXT( "POWERUP_BIG_TITLE_CHICKENATOR" );
			powerUpBigText_StinkingMud_SpriteTextStretchManager.text		= LANG.manager.TEXT( "POWERUP_BIG_TITLE_STINKINGMUD" );
			
			powerUpBigText_MagneticChicken_SpriteTextStretchManager.Init();
			powerUpBigText_MoonGravity_SpriteTextStretchManager.Init();
			powerUpBigText_Chickenator_SpriteTextStretchManager.Init();
			powerUpBigText_StinkingMud_SpriteTextStretchManager.Init();
		}
	}
	
	void Update() {		
		
		// hud refresh
		if( cached_DistanceReached != GameManager.manager.distanceReached ) {
			hud_distanceValue.Text = GameManager.manager.distanceReached.ToString( "### ### ##0. m" );
			cached_DistanceReached = GameManager.manager.distanceReached;
		}
		
		if( cached_CollectibleCollected != GameManager.manager.collectibleCollected ) {
			hud_collectibles.Text = GameManager.manager.collectibleCollected.ToString();
			cached_CollectibleCollected = GameManager.manager.collectibleCollected;
		}
		
		if( cached_DnaStrandCollected != GameManager.manager.dnaStrandCollected ) {
			hud_dnaStrand.Text = GameManager.manager.dnaStrandCollected.ToString();
			cached_DnaStrandCollected = GameManager.manager.dnaStrandCollected;
			
			// A positive count shows the DNA counter and plays a short scale punch; a count of
			// zero (as on the first frame of a run) hides it.
			if( cached_DnaStrandCollected > 0 ) {
				hud_dnaStrand_GameObject.SetActive( true );
				StartCoroutine("PunchDnaStrand");
			}
			else {
				hud_dnaStrand_GameObject.SetActive( false );
			}
		}
		
		// Only shown when a previous highscore exists: with highscoreAtStartGame at 0 nothing
		// highlights. Example: highscore 500, distance 501 turns it on; distance 500 keeps it off.
		if( GameManager.manager.highscoreAtStartGame > 0f && GameManager.manager.highscoreAtStartGame < GameManager.manager.distanceReached ) {
			if( !hud_NewHighscoreHighlight.activeSelf ) {
				hud_NewHighscoreHighlight.SetActive( true );
			}
		}
		else {
			if( hud_NewHighscoreHighlight.activeSelf ) {
				hud_NewHighscoreHighlight.SetActive( false );
			}
		}
		
		// pause
		if( Input.GetKey(KeyCode.Menu) ) {
			PauseGame();
		}
	}
	
	
	//==================================================
	//	Screens manipulation : "change state" functions
	//==================================================
	
	public void Refresh() {
		AdaptToNewGameState( GameManager.manager.gameState );
	}
		
	private void AdaptToNewGameState( GameManager.GameState newGameState ) {
		
		// Stopping the end-game coroutine by name works because it is also started by name; any
		// state change aborts the sequence midway through its waits.
		StopCoroutine("ShowEndGameScreen_Coroutine");
		
		Hide();
		
		// The missions block belongs only to the pause screen, so it is destroyed on every state
		// change and rebuilt by ShowPauseScreen.
		if( missionsPaperBlock_Instance != null ) {
			Destroy( missionsPaperBlock_Instance );
			missionsPaperBlock_Instance = null;
		}
		
		switch( newGameState ) {
		case GameManager.GameState.WAITING_FOR_START_GAME:
			break;
		case GameManager.GameState.PLAYING:
		case GameManager.GameState.WAITING_FOR_NEUTRAL_PATTERN:
		case GameManager.GameState.WAITING_FOR_RESPAWN:
		// All active-play states show the full HUD with the pause button and bring the music back
		// up.
		case GameManager.GameState.WAITING_FOR_HEADSTART:
			MainMusicManager.manager.RestoreVolume();
			ShowHUD( true );
			break;
		case GameManager.GameState.WAITING_FOR_DEATH_BONUSES:
			// The death-bonus phase shows the HUD without the pause button, so the run cannot be
			// paused there.
			ShowHUD( false );
			break;
		case GameManager.GameState.END_GAME:
			MainMusicManager.manager.DecreaseTemporarilyVolume();
			StartCoroutine( "ShowEndGameScreen_Coroutine" );
			break;
		case GameManager.GameState.PAUSE:
			MainMusicManager.manager.DecreaseTemporarilyVolume();
			ShowPauseScreen();
			break;
		case GameManager.GameState.TUTORIAL:
			MainMusicManager.manager.DecreaseTemporarilyVolume();
			break;
		default:
			Debug.LogWarning( "Should not be in default state : " + newGameState.ToString() );
			break;
		}
	}
	
	public void PlayButtonPressed() {
		if( GameManager.manager.gameState == GameManager.GameState.WAITING_FOR_START_GAME ) {
			Hide();
			GameManager.manager.StartGame();
		}
	}
	
	
	//==================================================
	//	End Game screen
	//==================================================

	private void ApplyBonesConfig_QuickFix( Transform parent ) {
		for( int i=0; i<chickenBonesConfig.Count; i++ ) {
			ChickenBoneConfig cbc = chickenBonesConfig[i];
			
			Transform tr = Tools.FindChildRecursive( parent, cbc.boneTransformName );
			if( tr != null ) {
				tr.localPosition	= cbc.localPosition;
				tr.localEulerAngles	= cbc.localEulerAngles;
				tr.localScale		= cbc.localScale;
			}
		}
	}
	
	/// <summary>
	/// Static entry point that does nothing when no HUDManager exists in the scene.
	/// </summary>
	public static void InitGuiChicken( GameObject chickenGameObject ) {
		if( manager != null ) {
			manager.InitEndGameChicken( chickenGameObject );
		}
	}
	
	/// <summary>
	/// Takes ownership of the chicken for the end-game screen: wires the shout event, adds
	/// configured events to the idle clips, starts the idle clip, then reparents and lays out the
	/// model.
	/// </summary>
	public void InitEndGameChicken( GameObject chickenGameObject ) {
		endGameScreen_poulet_Instance = chickenGameObject;
		endGameScreen_poulet_AnimationComponent = endGameScreen_poulet_Instance.GetComponentInChildren<Animation>();
		
		if( endGameScreen_poulet_AnimationComponent == null ) {
			Debug.LogWarning( "Can't find any Animation Component in endGameScreen_poulet_Instance" );
		}
		else {
			// The relay component is added if missing, so onShout can be subscribed either way;
			// OnDestroy removes the same handler.
			ChickenAnimationManager_AnimationEventRelay chickenEventRelay = endGameScreen_poulet_AnimationComponent.gameObject.GetComponent<ChickenAnimationManager_AnimationEventRelay>();
			if( chickenEventRelay == null ) {
				chickenEventRelay = endGameScreen_poulet_AnimationComponent.gameObject.AddComponent<ChickenAnimationManager_AnimationEventRelay>();
			}
			
			chickenEventRelay.onShout += PlaySound_Shout;
			
			for( int i=0; i<eventsOnIdleChickenAnimation.Count; i++ ) {
			
				EventOnAnimationClipHelper.EventOnAnimClip clip = eventsOnIdleChickenAnimation[i];
				// Each configured event is looked up by its clip name on this Animation, and the
				// static flag decides what is passed for the add.
				EventOnAnimationClipHelper.AddEventOnAnimation( endGameScreen_poulet_AnimationComponent[clip.clipName].clip , clip , shouldAddEventToAnimationClip );
			}
			
			shouldAddEventToAnimationClip = false;
			
			endGameScreen_poulet_AnimationComponent.Play( endGameScreen_poulet_AnimationClipName );
		}
		
		// Zeroed local position and rotation with unit scale make the chicken sit exactly on the
		// placeholder, whatever its previous parent.
		Transform chickenTransform			= endGameScreen_poulet_Instance.transform;
		chickenTransform.parent 			= endGameScreen_poulet_Placeholder;
		chickenTransform.localPosition 		= Vector3.zero;
		chickenTransform.localEulerAngles 	= Vector3.zero;
		chickenTransform.localScale 		= Vector3.one;
		
		ApplyBonesConfig_QuickFix( chickenTransform );
		
		// GUI layering
		Tools.SetLayerRecursive( endGameScreen_poulet_Placeholder , LayerMask.NameToLayer("gui") );
	}
	
	void OnDestroy() {
		// No Animation means no relay was subscribed in InitEndGameChicken, so there is nothing to
		// detach.
		if( endGameScreen_poulet_AnimationComponent == null ) {
			return;
		}
		
		ChickenAnimationManager_AnimationEventRelay chickenEventRelay = endGameScreen_poulet_AnimationComponent.gameObject.GetComponent<ChickenAnimationManager_AnimationEventRelay>();
		if( chickenEventRelay != null ) {
			chickenEventRelay.onShout -= PlaySound_Shout;
		}
	}
	
	private void PlaySound_Shout() {
		GameManager.manager.chickenCamera.endGameScreen_Ash_ChickenShout.PlayAudioClip( SoundLibraryForMainGame.manager.chicken_shout.GetRandomClip() );
	}
	
	private IEnumerator ShowEndGameScreen_Coroutine() {
		// prepare database devices stuff
		if( MissionsManager.manager != null ) {
			MissionsManager.manager.UpdateDBCurrMissions();
		}
		
		if( SQLiteDBManager.manager != null ) {
			SQLiteDBManager.manager.SaveDatabaseToFile();
		}
		PlayerPrefs.Save();
		
		// continue to prepare end game screen
		yield return new WaitForSeconds( endGameScreen_ApparitionDelay );
		
		// When all current missions are done, the missions popup is shown first, before the
		// missions are advanced; the code after the Instantiate then waits until
		// MissionsPopup.manager is null, which marks the popup as closed.
		if( MissionsManager.manager != null && MissionsManager.manager.allCurrMissionsAchieved ) {
			// The popup is placed at the parent transform's position pushed 10 units along world
			// z, with the parent's rotation.
			Transform cameraTransform = this.transform.parent;
	
			Vector3 targetPosition 	= cameraTransform.position;
			targetPosition.z 		+= 10;
			
			Quaternion targetRotation = cameraTransform.rotation;
			
			Instantiate( PrefabsManager.manager.GetPrefab( "MISSIONS_POPUP" ) , targetPosition , targetRotation );
			
			yield return null;
			while( MissionsPopup.manager != null ) {
				yield return null;
			}
		}
		
		// Remembers that missions were completed, so the popup can be shown again after rewards
		// and medals, this time listing the newly set missions.
		bool shouldDisplayMissionsAfterReward = false;
		
		if( MissionsManager.manager != null && MissionsManager.manager.allCurrMissionsAchieved ) {
			shouldDisplayMissionsAfterReward = true;
			
			MissionsManager.manager.UpdateDBAchievedMissions();
			
			MissionsManager.manager.SetNextCurrentMissions();
		}
		
		// Rewards, then medals, each block the sequence until its screen reports that it is done.
		if( RewardManager.manager != null ) {
			RewardManager.manager.DisplayRewards();
			
			yield return null;
			while( RewardManager.manager.hasRewardsToDisplay ) {
				yield return null;
			}
		}
		
		if( MedalsManager.manager != null && MedalsManager.manager.shouldDisplayMedalsScreen ) {
			MedalsManager.manager.DisplayMedalsScreen();
			
			yield return null;
			while( MedalsScreen.manager != null ) {
				yield return null;
			}
		}
		
		if( MissionsManager.manager != null && shouldDisplayMissionsAfterReward ) {
			Transform cameraTransform = this.transform.parent;
			
			Vector3 targetPosition 	= cameraTransform.position;
			targetPosition.z 		+= 10;
			
			Quaternion targetRotation = cameraTransform.rotation;
			
			Instantiate( PrefabsManager.manager.GetPrefab( "MISSIONS_POPUP" ) , targetPosition , targetRotation );
			
			yield return null;
			while( MissionsPopup.manager != null ) {
				yield return null;
			}
		}
		
		if( CreditsManager.manager != null ) {
			endGameScreen_currentGameScoreValue.Text 	= GameManager.manager.distanceReached.ToString( "### ### ##0. m" );
			endGameScreen_highscoreValue.Text 			= CreditsManager.manager.highscoreDistance.ToString( "### ### ##0. m" );
		}
		
		if( MissionsManager.manager != null ) {
			// Progress is always shown out of 3, whatever number of missions the manager holds.
			endGameScreen_MissionsProgress.Text = MissionsManager.manager.nCurrMissionsAchieved.ToString() + "/3";
		}
		else {
			endGameScreen_MissionsProgress.Text = string.Empty;
		}
		
		int endGameScreen_currentGameDnaStrand_DisplayValue 	= GameManager.manager.dnaStrandCollected;
		int endGameScreen_currentGameCollectibles_DisplayValue 	= GameManager.manager.collectibleCollected;
		// Stored totals already include this run, so the labels start at the total minus this
		// run's haul and count up to it. Example: 1200 credits with 200 collected this run start
		// at 1000 and end at 1200.
		int endGameScreen_totalDnaStrand_DisplayValue 			= ( CreditsManager.manager != null ? CreditsManager.manager.dnaStrand : 0 ) - GameManager.manager.dnaStrandCollected;
		int endGameScreen_totalCollectibles_DisplayValue 		= Mathf.FloorToInt( CreditsManager.manager != null ? CreditsManager.manager.credits : 0 ) - GameManager.manager.collectibleCollected;
		
		endGameScreen_currentGameDnaStrand.Text 	= endGameScreen_currentGameDnaStrand_DisplayValue.ToString();
		endGameScreen_currentGameCollectibles.Text 	= endGameScreen_currentGameCollectibles_DisplayValue.ToString();
		endGameScreen_totalDnaStrand.Text 			= endGameScreen_totalDnaStrand_DisplayValue.ToString();
		endGameScreen_totalCollectibles.Text 		= endGameScreen_totalCollectibles_DisplayValue.ToString();
		
		// The highlight shows how many species the current DNA total can unlock; it is hidden when
		// that is zero or either manager is missing.
		if( CreditsManager.manager != null && SpeciesTree.manager != null ) {
			int numberOfUnlockableMutants = SpeciesTree.manager.CanAffordToUnlockSpecies(CreditsManager.manager.dnaStrand);
			if( numberOfUnlockableMutants > 0 ) {
				endGameScreen_highlightSpeciesTree.SetActive( true );
				endGameScreen_highlightSpeciesTree_NumberOfMutantsLabel.Text = numberOfUnlockableMutants.ToString();
			}
			else {
				endGameScreen_highlightSpeciesTree.SetActive( false );	
			}
		}
		else {
			endGameScreen_highlightSpeciesTree.SetActive( false );
		}
		
		if( GameManager.manager.highscoreAtStartGame > 0f && GameManager.manager.highscoreAtStartGame < GameManager.manager.distanceReached ) {
			endGameScreen_NewHighscoreHighlight.SetActive( true );
		}
		else {
			endGameScreen_NewHighscoreHighlight.SetActive( false );
		}
		
		endGameScreen.SetActive( true );
		
		// The screen is already active here; the idle clip is restarted so the chicken animates
		// whenever the screen appears.
		endGameScreen_poulet_AnimationComponent.Play( endGameScreen_poulet_AnimationClipName );
		
		// update counters
		IEnumerator coroutine;
		
		// After one real-time second, both total counters animate together over 1.5 seconds from
		// their reduced start values to the full totals.
		coroutine = WaitForRealTime( 1f );
		while( coroutine.MoveNext() )
			yield return coroutine.Current;
		
		coroutine = CountersChangeInTime(
			1.5f ,
			new CounterAnimationConfiguration[] {
				new CounterAnimationConfiguration( endGameScreen_totalCollectibles , endGameScreen_totalCollectibles_DisplayValue, endGameScreen_totalCollectibles_DisplayValue + endGameScreen_currentGameCollectibles_DisplayValue , Easing.Linear.easeInOut ),
				new CounterAnimationConfiguration( endGameScreen_totalDnaStrand , endGameScreen_totalDnaStrand_DisplayValue, endGameScreen_totalDnaStrand_DisplayValue + endGameScreen_currentGameDnaStrand_DisplayValue , Easing.Linear.easeInOut )
			}
		);
		while( coroutine.MoveNext() )
			yield return coroutine.Current;
	}
	
	public void ShowMissionsAfterGameOverButtonPressed() {
		StartCoroutine( "ShowMissionsAfterGameOverButtonPressed_Coroutine" );
	}
	/// <summary>
	/// Swaps the end-game screen for the missions popup, then brings the screen and the chicken's
	/// idle clip back once the popup has closed.
	/// </summary>
	public IEnumerator ShowMissionsAfterGameOverButtonPressed_Coroutine() {
		endGameScreen.SetActive( false );
		
		Transform cameraTransform = this.transform.parent;
	
		Vector3 targetPosition 	= cameraTransform.position;
		targetPosition.z 		+= 10;
		
		Quaternion targetRotation = cameraTransform.rotation;
		
		Instantiate( PrefabsManager.manager.GetPrefab( "MISSIONS_POPUP" ) , targetPosition , targetRotation );
		
		yield return null;
		while( MissionsPopup.manager != null ) {
			yield return null;
		}
		
		endGameScreen.SetActive( true );
		endGameScreen_poulet_AnimationComponent.Play( endGameScreen_poulet_AnimationClipName );
	}
	
	
	public void HomeButtonPressed() {
		if( GameManager.manager.gameState == GameManager.GameState.END_GAME ) {
			ChangeSceneToMenu();
		}
	}
	
	/// <summary>
	/// Only acts on the end-game screen; without a FlagsManager the menu still loads, just without
	/// the flag.
	/// </summary>
	public void MarketButtonPressed() {
		if( GameManager.manager.gameState == GameManager.GameState.END_GAME ) {
			
			if( FlagsManager.manager != null ) {
				FlagsManager.manager.SetFlag( OPEN_MENU_MARKET , 		true );
				FlagsManager.manager.SetFlag( OPEN_MENU_SPECIESTREE , 	false );
			}
			
			ChangeSceneToMenu();
		}
	}
	
	public void SpeciesTreeButtonPressed() {
		if( GameManager.manager.gameState == GameManager.GameState.END_GAME ) {
			if( FlagsManager.manager != null ) {
				FlagsManager.manager.SetFlag( OPEN_MENU_SPECIESTREE , 	true );
				FlagsManager.manager.SetFlag( OPEN_MENU_MARKET , 		false );
			}
			ChangeSceneToMenu();
		}
	}
	
	public void ReplayButtonPressed() {
		if( GameManager.manager.gameState == GameManager.GameState.END_GAME ) {
			Hide();
			GameManager.manager.StartGame();
		}
	}
	
	
	//==================================================
	//	HUD Manipulation
	//==================================================
	
	private void ShowHUD( bool withPauseButton ) {
		hudParent_GameObject.SetActive( true );
		
		if( GameManager.manager.bonus_ADNx2 && GameManager.manager.upgrade_ADNx2 ) {
			hud_dnaStrandMultiplier_x2.SetActive( false );
			hud_dnaStrandMultiplier_x4.SetActive( true );
		}
		else if( GameManager.manager.bonus_ADNx2 || GameManager.manager.upgrade_ADNx2 ) {
			hud_dnaStrandMultiplier_x2.SetActive( true );
			hud_dnaStrandMultiplier_x4.SetActive( false );
		}
		else {
			hud_dnaStrandMultiplier_x2.SetActive( false );
			hud_dnaStrandMultiplier_x4.SetActive( false );
		}
		
		if( GameManager.manager.bonus_COINSx2 && GameManager.manager.upgrade_COINSx2 ) {
			hud_collectiblesMultiplier_x2.SetActive( false );
			hud_collectiblesMultiplier_x4.SetActive( true );
		}
		else if( GameManager.manager.bonus_COINSx2 || GameManager.manager.upgrade_COINSx2 ) {
			hud_collectiblesMultiplier_x2.SetActive( true );
			hud_collectiblesMultiplier_x4.SetActive( false );
		}
		else {
			hud_collectiblesMultiplier_x2.SetActive( false );
			hud_collectiblesMultiplier_x4.SetActive( false );
		}
		
		pauseGameButton_GameObject.SetActive( withPauseButton );
	}
	
	/// <summary>
	/// Grows the DNA icon to 1.5 times over 0.05 seconds, then eases it back over 0.2 seconds, both
	/// on real time.
	/// </summary>
	private IEnumerator PunchDnaStrand() {
		float scale = 1.5f;
		
		IEnumerator _coroutine = ScaleLocalGameObjectInTime( hud_dnaStrand._transform , hud_dnaStrand_OriginalLocalScale , hud_dnaStrand_OriginalLocalScale * scale , 0.05f , Easing.Linear.easeInOut );
		while( _coroutine.MoveNext() )
			yield return _coroutine.Current;
		
		_coroutine = ScaleLocalGameObjectInTime( hud_dnaStrand._transform , hud_dnaStrand_OriginalLocalScale * scale , hud_dnaStrand_OriginalLocalScale , 0.2f , Easing.Exponential.easeOut );
		while( _coroutine.MoveNext() )
			yield return _coroutine.Current;
	}
	
	

			
	//==================================================
	//	Pause screen
	//==================================================
	
	public void PauseGameButtonPressed() {
		// Pausing is accepted only from the active-play states; Hide clears the HUD before
		// GameManager switches to PAUSE.
		if( 	GameManager.manager.gameState == GameManager.GameState.PLAYING 
		||		GameManager.manager.gameState == GameManager.GameState.WAITING_FOR_NEUTRAL_PATTERN 
		||		GameManager.manager.gameState == GameManager.GameState.WAITING_FOR_RESPAWN
		||		GameManager.manager.gameState == GameManager.GameState.WAITING_FOR_HEADSTART ) {
			
			Hide();
			GameManager.manager.PauseGame();
		}
		// Checked after the pause call, so the pause screen opens when GameManager is now, or
		// already was, in PAUSE.
		if( GameManager.manager.gameState == GameManager.GameState.PAUSE ) {
			ShowPauseScreen();
		}
	}
	
	public void OnApplicationPause( bool willBePaused ) {
		
		// iOS specific
		// on iOS, you can't detect the back button
		// instead, mobile apps are suspended when user leave the app
		// then, try to pause the game when the app is suspended
		if( willBePaused ) {
			if( 	GameManager.manager.gameState == GameManager.GameState.PLAYING 
			||		GameManager.manager.gameState == GameManager.GameState.WAITING_FOR_NEUTRAL_PATTERN 
			||		GameManager.manager.gameState == GameManager.GameState.WAITING_FOR_RESPAWN
			||		GameManager.manager.gameState == GameManager.GameState.WAITING_FOR_HEADSTART ) {
				
				Hide();
				GameManager.manager.PauseGame();
			}
		}
	}
	
	public void PauseGame() {
		if( 	GameManager.manager.gameState == GameManager.GameState.PLAYING 
		||		GameManager.manager.gameState == GameManager.GameState.WAITING_FOR_NEUTRAL_PATTERN 
		||		GameManager.manager.gameState == GameManager.GameState.WAITING_FOR_RESPAWN
		||		GameManager.manager.gameState == GameManager.GameState.WAITING_FOR_HEADSTART ) {
			
			Hide();
			GameManager.manager.PauseGame();
		}
	}
	
	private void ShowPauseScreen() {
		
		// Mission data is written half a second later, from a separate coroutine; any countdown
		// still running from a previous resume is cancelled and its screen hidden.
		StartCoroutine( DelayedUpdateDBCurrMissions() );
		StopCoroutine( "PauseScreen_Countdown_Coroutine" );
		countdownScreen.SetActive( false );
		pauseScreen_CanInteract = true;
		
		DisplayCorrectMuteSoundButton();
		DisplayCorrectMuteMusicButton();
		
		if( missionsPaperBlock_Instance != null ) {
			Destroy( missionsPaperBlock_Instance );
			missionsPaperBlock_Instance = null;
		}
		
		// A fresh missions block is made for each pause and laid out on its placeholder at zero
		// offset on the gui layer; AdaptToNewGameState destroys it on the next state change.
		if( MissionsManager.manager != null ) {
			missionsPaperBlock_Instance = Instantiate( PrefabsManager.manager.GetPrefab( prefabCodeForMissionsPaperBlock ) ) as GameObject;
		
			Transform tr = missionsPaperBlock_Instance.transform;
			tr.parent 			= missionsPaperBlock_Placeholder;
			tr.localPosition 	= Vector3.zero;
			tr.localEulerAngles = Vector3.zero;
			tr.localScale 		= Vector3.one;
			
			Tools.SetLayerRecursive( tr , LayerMask.NameToLayer("gui") );
		}
		
		pauseScreen.SetActive( true );
		// The HUD stays visible under the pause screen, without the pause button.
		ShowHUD( false );
	}
	
	private IEnumerator DelayedUpdateDBCurrMissions() {
		yield return new WaitForSeconds( 0.5f );
		
		if( MissionsManager.manager != null ) {
			MissionsManager.manager.UpdateDBCurrMissions();
		}
	}
	
	public void ResumeGameButtonPressed() {
		// The game is not resumed here; the countdown coroutine calls ResumeGame once it reaches
		// "Go !".
		if( pauseScreen_CanInteract && GameManager.manager.gameState == GameManager.GameState.PAUSE ) {
			pauseScreen_CanInteract = false;
			Hide();
			ShowHUD( true );
			
			
			// update counters
			StopCoroutine( "PauseScreen_Countdown_Coroutine" );
			StartCoroutine( "PauseScreen_Countdown_Coroutine" );
		}
	}
	
	/// <summary>
	/// Counts 3, 2, 1 with each digit shrinking from scale 2 to 0.6 over 0.6 seconds of real time,
	/// then shows "Go !", resumes the game and pops the label out over 0.8 seconds.
	/// </summary>
	private IEnumerator PauseScreen_Countdown_Coroutine() {
		
		Transform transformOfCountdownLabel = countdownLabel.transform;
		
		countdownScreen.SetActive( true );
		
		float 	countdownEndDuration 	= 0.8f;
		Vector3 littleScale 			= Vector3.one * 0.6f;
		Vector3 bigScale 				= Vector3.one * 2f;
		Vector3 countdownEnd_StartScale = Vector3.one * 0.001f;
		Vector3 countdownEnd_EndScale 	= Vector3.one * 1.8f;
		EasingMethod countdownEase 		= Easing.Circular.easeOut;
		EasingMethod countdownEndEase 	= Easing.Back.easeOut;
		
		IEnumerator coroutine;
		
		float animationCountdownDuration = 0.6f;
		
		for( int i=3 ; i>0 ; i-- ) {
			
			countdownLabel.Text				= i.ToString();

			float timeToAnimateUntil		= Time.realtimeSinceStartup + animationCountdownDuration;
			while( Time.realtimeSinceStartup < timeToAnimateUntil ) {
				// Progress is elapsed time over duration: 0.3 seconds into a 0.6-second digit
				// gives 0.5 before easing. Real time is used, so Time.timeScale does not affect
				// it.
				float completion = Mathf.Clamp01( 1f - ( timeToAnimateUntil - Time.realtimeSinceStartup ) / animationCountdownDuration );
				
				transformOfCountdownLabel.localScale = Vector3.Lerp( bigScale , littleScale , countdownEase( completion ) );
				
				yield return null;
			}
			
			// Snaps to the exact end scale in case the last frame stopped short of completion 1.
			transformOfCountdownLabel.localScale = littleScale;
		}
		
		countdownLabel.Text = "Go !";
		// ResumeGame comes before the final scale animation, because ActionInTime does not advance
		// while the state is PAUSE.
		GameManager.manager.ResumeGame();
		
		coroutine = ScaleLocalGameObjectInTime( transformOfCountdownLabel , countdownEnd_StartScale , countdownEnd_EndScale , countdownEndDuration , countdownEndEase );
		while( coroutine.MoveNext() )
			yield return coroutine.Current;
		
		
		countdownScreen.SetActive( false );
	}
	
	public void MuteSoundButtonPressed() {
		if( OptionsManager.manager != null ) {
			OptionsManager.manager.SwitchSounds();
		}
		
		DisplayCorrectMuteSoundButton();
	}
	/// <summary>
	/// Missing options count as sound off, so the inactive button is shown.
	/// </summary>
	private void DisplayCorrectMuteSoundButton() {
		bool soundsAreOn = OptionsManager.manager != null && OptionsManager.manager.isSoundsOn;
		
		muteSoundButton_Active.gameObject.SetActive( soundsAreOn );
		muteSoundButton_Inactive.gameObject.SetActive( !soundsAreOn );
	}
	
	public void MuteMusicButtonPressed() {
		if( OptionsManager.manager != null ) {
			OptionsManager.manager.SwitchMusic();
		}
		
		DisplayCorrectMuteMusicButton();
	}
	private void DisplayCorrectMuteMusicButton() {
		bool musicIsOn = OptionsManager.manager != null && OptionsManager.manager.isMusicOn;
		
		muteMusicButton_Active.gameObject.SetActive( musicIsOn );
		muteMusicButton_Inactive.gameObject.SetActive( !musicIsOn );
	}
	
	public void RestartGameButtonPressed() {
		if( pauseScreen_CanInteract && GameManager.manager.gameState == GameManager.GameState.PAUSE ) {
			pauseScreen_CanInteract = false;
			Hide();
			GameManager.manager.RestartGameFromPause();
		}
	}
	
	public void QuitGameButtonPressed() {
		if( pauseScreen_CanInteract && GameManager.manager.gameState == GameManager.GameState.PAUSE ) {
			pauseScreen_CanInteract = false;
			
			// This run's collectibles and DNA are added to the stored totals before the menu
			// loads.
			if( CreditsManager.manager != null ) {
				CreditsManager.manager.highscoreDistance = GameManager.manager.distanceReached;
				CreditsManager.manager.credits += GameManager.manager.collectibleCollected;
				CreditsManager.manager.dnaStrand += GameManager.manager.dnaStrandCollected;
			}
			
			ChangeSceneToMenu();
		}
	}
	
	/// <summary>
	/// Shared exit path: stops all iTween animations, detaches the chicken graphics to the scene
	/// root, resets Time.timeScale to 1, then loads the menu through the loading scene if a loader
	/// exists.
	/// </summary>
	private void ChangeSceneToMenu() {
		iTween.Stop();
		
		// chicken gfx disonnection
		if( GameManager.manager.chickenController.pouletCustomGFX != null ) {
			GameManager.manager.chickenController.pouletCustomGFX.transform.parent = null;
		}
		
		// unpause the game
		Time.timeScale = 1f;
		
		if( AsyncSceneLoader.manager != null ) {
			AsyncSceneLoader.manager.UseLoadingSceneThenLoadNewScene( "Menu" );
		}
	}
	
	
	//==================================================
	//	Screens manipulation : "utilities functions"
	//==================================================
	
	[ContextMenu("Hide")]
	public virtual void Hide() {
		endGameScreen.SetActive( false );
		pauseScreen.SetActive( false );
		hudParent_GameObject.SetActive( false );
		pauseGameButton_GameObject.SetActive( false );
	}

	[ContextMenu("Hide PowerUp Big Texts")]
	protected void HidePowerUpBigTexts() {
		powerUpBigText_StinkingMud.gameObject.SetActive( false );
		powerUpBigText_Chickenator.gameObject.SetActive( false );
		powerUpBigText_MoonGravity.gameObject.SetActive( false );
		powerUpBigText_MagneticChicken.gameObject.SetActive( false );
		
		powerUpBigText_StinkingMud_Woman.gameObject.SetActive( false );
		powerUpBigText_Chickenator_Woman.gameObject.SetActive( false );
		powerUpBigText_MoonGravity_Woman.gameObject.SetActive( false );
		powerUpBigText_MagneticChicken_Woman.gameObject.SetActive( false );
	}
	
	
	//==================================================
	//	Tutorials
	//==================================================

	public static void ShowTutorialScreen( TutorialManager.TutorialID tutoId ) {
		
		if( manager != null ) {
			// Linq FirstOrDefault returns null when no entry has this id, which leads to the
			// warning branch.
			TutorialScreen ts = manager.tutorialScreens.Where( (tuto) => tuto.tutorialId == tutoId ).FirstOrDefault();
			if( ts != null ) {
				GameManager.manager.OpenTutorial();
				manager.tutorialScreen_current_transform = ts.tutorialScreen.transform;
				manager.StartCoroutine( "ShowTutorialScreen_Coroutine" );
			}
			else {
				Debug.LogWarning( "No TutorialScreen found for id : " + tutoId.ToString() + " in HUDManager" );
			}
		}
	}
	
	public static void ShowTutorialScreen_BonusesAtStart() {
		if( manager != null ) {
			GameManager.manager.OpenTutorial();
			manager.tutorialScreen_current_transform = manager.bonusesAtStart_TutorialScreen;
			// The bonuses screen is accepted straight away, without waiting for its slide-in to
			// finish.
			manager.tutorial_CanValidateTutorialScreen = true;
			manager.StartCoroutine( "ShowTutorialScreen_Coroutine" );
		}
	}

	/// <summary>
	/// Slides the current tutorial screen from local x -40 to the origin over 0.5 seconds, then
	/// allows validation.
	/// </summary>
	private IEnumerator ShowTutorialScreen_Coroutine() {
		Transform transformToAnimate = tutorialScreen_current_transform;
		
		Vector3 positionStart 	= new Vector3( -40 , 0 , 0 );
		Vector3 positionStay 	= new Vector3( 0 , 0 , 0 );
		
		float arrivalTime		= 0.5f;
		EasingMethod arrivalEase = Easing.Exponential.easeOut;
		
		
		// animations
		transformToAnimate.localPosition = positionStart;
		transformToAnimate.gameObject.SetActive( true );
		
		IEnumerator coroutine;
		
		coroutine = MoveLocalGameObjectInTime( transformToAnimate , positionStart , positionStay , arrivalTime , arrivalEase );
		while( coroutine.MoveNext() )
			yield return coroutine.Current;
		
		tutorial_CanValidateTutorialScreen = true;
	}
	
	/// <summary>
	/// Slides the screen down to local y -30 over 0.6 seconds, hides every tutorial screen and then
	/// tells GameManager the tutorial is over.
	/// </summary>
	private IEnumerator HideTutorialScreen_Coroutine() {
		Transform transformToAnimate = tutorialScreen_current_transform;
		
		Vector3 positionStay 	= new Vector3( 0 , 0 , 0 );
		Vector3 positionEnd 	= new Vector3( 0 , -30 , 0 );
		
		float leavingTime		= 0.6f;
		EasingMethod leavingEase = Easing.Exponential.easeIn;
		
		
		// animations
		transformToAnimate.localPosition = positionStay;
		transformToAnimate.gameObject.SetActive( true );
		
		IEnumerator coroutine;
		
		coroutine = MoveLocalGameObjectInTime( transformToAnimate , positionStay , positionEnd , leavingTime , leavingEase );
		while( coroutine.MoveNext() )
			yield return coroutine.Current;
		
		HideTutorials();
		
		GameManager.manager.DisposeTutorial();
	}
	
	public void OkTutorialButtonPressed() {
		if( tutorial_CanValidateTutorialScreen && GameManager.manager.gameState == GameManager.GameState.TUTORIAL ) {
			tutorial_CanValidateTutorialScreen = false;
			// A slide-in still in progress is stopped, so it cannot re-enable validation or fight
			// the exit animation.
			manager.StopCoroutine( "ShowTutorialScreen_Coroutine" );
			manager.StartCoroutine( "HideTutorialScreen_Coroutine" );
		}
	}
	
	[ContextMenu("Hide Tutorials")]
	public void HideTutorials() {
		
		manager.StopCoroutine( "ShowTutorialScreen_Coroutine" );
		manager.StopCoroutine( "HideTutorialScreen_Coroutine" );
		
		bonusesAtStart_TutorialScreen.gameObject.SetActive( false );
		
		for( int i=0 ; i<tutorialScreens.Count ; i++ ) {
			tutorialScreens[i].tutorialScreen.SetActive( false );
		}
	}
	

	//==================================================
	//	PowerUp animations
	//==================================================
	
	public static void StartPowerUpAnimation_StinkingMud() {
		if( manager != null ) {
			manager.StartCoroutine( manager.StartPowerUpAnimationCoroutine( manager.powerUpBigText_StinkingMud , manager.powerUpBigText_StinkingMud_Woman ) );
		}
	}
	
	public static void StartPowerUpAnimation_Chickenator() {
		if( manager != null ) {
			manager.StartCoroutine( manager.StartPowerUpAnimationCoroutine( manager.powerUpBigText_Chickenator , manager.powerUpBigText_Chickenator_Woman ) );
		}
	}
	
	public static void StartPowerUpAnimation_MagneticChicken() {
		if( manager != null ) {
			manager.StartCoroutine( manager.StartPowerUpAnimationCoroutine( manager.powerUpBigText_MagneticChicken , manager.powerUpBigText_MagneticChicken_Woman ) );
		}
	}
	
	public static void StartPowerUpAnimation_MoonGravity() {
		if( manager != null ) {
			manager.StartCoroutine( manager.StartPowerUpAnimationCoroutine( manager.powerUpBigText_MoonGravity , manager.powerUpBigText_MoonGravity_Woman ) );
		}
	}
	
	/// <summary>
	/// Lowers the music, plays the announcement, slides the figure in and grows the title, holds
	/// for 1.1 seconds, then reverses both and restores the volume: 2.9 seconds of real time, plus
	/// any time spent paused.
	/// </summary>
	protected IEnumerator StartPowerUpAnimationCoroutine( Transform 	transformOfBigText , 
														Transform 		transformOfWoman ) {
		
		MainMusicManager.manager.DecreaseTemporarilyVolume();
		
		powerUpBigText_Annonce.PlayAudioClip( SoundLibraryForMainGame.manager.powerUp_BigTextAnnonce.GetRandomClip() );
		
		Vector3 womanPositionStay 	= powerUpBigText_Woman_BottomRightPlaceholder.localPosition;
		// The figure starts 20 right and 3 down from the bottom-right placeholder, rests on it,
		// and leaves 20 right and 15 down.
		Vector3 womanPositionStart 	= womanPositionStay + new Vector3( 20 , -3 , 0 );
		Vector3 womanPositionEnd 	= womanPositionStay + new Vector3( 20 , -15 , 0 );
		
		// Only y is scaled, so the title unfolds vertically from flat to full height.
		Vector3 minScale			= new Vector3( 1 , 0 , 1 );
		Vector3 maxScale			= new Vector3( 1 , 1 , 1 );
		
		float arrivalTime			= 0.9f;
		float stayingTime			= 1.1f;
		float leavingTime			= 0.9f;
		
		EasingMethod arrivalEase 	= Easing.Exponential.easeOut;
		EasingMethod leavingEase 	= Easing.Exponential.easeOut;
		
		transformOfBigText.localScale = minScale;
		transformOfBigText.gameObject.SetActive( true );
		
		transformOfWoman.localPosition = womanPositionStart;
		transformOfWoman.gameObject.SetActive( true );
		
		// animations
		IEnumerator coroutine;
		
		// - arrival of the elements
		coroutine = ActionInTime( 
			arrivalTime , 
			new Action<float>[] { 
				new MoveAnimationConfiguration( transformOfWoman , womanPositionStart , womanPositionStay , arrivalEase ).SetCompletion , 
				new ScaleAnimationConfiguration( transformOfBigText , minScale , maxScale , arrivalEase ).SetCompletion
			}
		);
		while( coroutine.MoveNext() )
			yield return coroutine.Current;
		
		// - staying time
		coroutine = WaitForRealTime( stayingTime );
		while( coroutine.MoveNext() )
			yield return coroutine.Current;
		
		// - leaving of the elements
		coroutine = ActionInTime( 
			leavingTime , 
			new Action<float>[] { 
				new MoveAnimationConfiguration( transformOfWoman , womanPositionStay , womanPositionEnd , leavingEase ).SetCompletion , 
				new ScaleAnimationConfiguration( transformOfBigText , maxScale , minScale , leavingEase ).SetCompletion
			}
		);
		while( coroutine.MoveNext() )
			yield return coroutine.Current;
		
		transformOfBigText.gameObject.SetActive( false );
		transformOfWoman.gameObject.SetActive( false );
		
		MainMusicManager.manager.RestoreVolume();
	}



	//==================================================
	//	Animations
	//==================================================

	public static IEnumerator ActionInTime( float animationDuration ) {
		// With an empty action list this becomes a real-time wait that still holds still while the
		// game is paused.
		IEnumerator coroutine = ActionInTime( animationDuration , new Action<float>[] {} );
		while( coroutine.MoveNext() )
			yield return coroutine.Current;
	}

	public static IEnumerator ActionInTime( float animationDuration , Action<float> animationMethod ) {
		IEnumerator coroutine = ActionInTime( animationDuration , new Action<float>[] { animationMethod } );
		while( coroutine.MoveNext() )
			yield return coroutine.Current;
	}

	/// <summary>
	/// Core timer: calls every action with 0, waits until the game is not paused, then reports the
	/// progress each frame from real time and ends with an exact 1. Pauses shift the deadline so
	/// that progress resumes where it stopped.
	/// </summary>
	public static IEnumerator ActionInTime( float animationDuration , Action<float>[] animationMethods ) {
		
		if( animationMethods != null && animationMethods.Length > 0 ) { 
			for( int i=0 ; i<animationMethods.Length ; i++ ) {
				animationMethods[i].Invoke( 0 );
			}
		}
		
		bool wasGamePaused = false;
		float durationToRestoreAfterPause = 0;
		
		while( GameManager.manager.gameState == GameManager.GameState.PAUSE ) {
			yield return null;
		}
		
		// A zero duration makes this loop run no times, so the actions get only 0 and then 1, and
		// there is no division by zero.
		float timeToAnimateUntil = Time.realtimeSinceStartup + animationDuration;
		
		while( Time.realtimeSinceStartup < timeToAnimateUntil ) {
			
			while( GameManager.manager.gameState == GameManager.GameState.PAUSE ) {
				if( !wasGamePaused ) {
					wasGamePaused = true;
					// Remaining time is stored when the pause starts. Example: pausing 0.4 seconds
					// into a 1-second run stores 0.6, and on resume the deadline becomes now plus
					// 0.6, so progress continues from 0.4.
					durationToRestoreAfterPause = timeToAnimateUntil - Time.realtimeSinceStartup;
				}
				yield return null;
			}
			
			if( wasGamePaused ) {
				wasGamePaused = false;
				timeToAnimateUntil = Time.realtimeSinceStartup + durationToRestoreAfterPause;
			}
			
			if( animationMethods != null && animationMethods.Length > 0 ) {
				// Progress comes from the remaining time and the original duration, clamped to
				// 0..1.
				float completion = Mathf.Clamp01( 1f - ( timeToAnimateUntil - Time.realtimeSinceStartup ) / animationDuration );
				
				for( int i=0 ; i<animationMethods.Length ; i++ ) {
					animationMethods[i].Invoke( completion );
				}
			}
			
			yield return null;
		}
		
		if( animationMethods != null && animationMethods.Length > 0 ) { 
			for( int i=0 ; i<animationMethods.Length ; i++ ) {
				animationMethods[i].Invoke( 1f );
			}
		}
	}



	/// <summary>
	/// Moves a transform's local position between two points with the given easing, by wrapping a
	/// move configuration in ActionInTime.
	/// </summary>
	public static IEnumerator MoveLocalGameObjectInTime( 	Transform 		transformToMove , 
															Vector3 		fromLocalPosition , 
															Vector3 		toLocalPosition , 
															float 			animationDuration , 
															EasingMethod 	easingMethod ) {
		
		MoveAnimationConfiguration mac 	= new MoveAnimationConfiguration( transformToMove , fromLocalPosition , toLocalPosition , easingMethod );
		IEnumerator _coroutine 			= ActionInTime( animationDuration , mac.SetCompletion );
		while( _coroutine.MoveNext() )
			yield return _coroutine.Current;
	}



	/// <summary>
	/// Same as the move helper, but for local scale.
	/// </summary>
	public static IEnumerator ScaleLocalGameObjectInTime( 	Transform 		transformToScale , 
															Vector3 		fromLocalScale , 
															Vector3 		toLocalScale , 
															float 			animationDuration , 
															EasingMethod 	easingMethod ) {
		
		ScaleAnimationConfiguration sac 	= new ScaleAnimationConfiguration( transformToScale , fromLocalScale , toLocalScale , easingMethod );
		IEnumerator coroutine 				= ActionInTime( animationDuration , sac.SetCompletion );
		while( coroutine.MoveNext() )
			yield return coroutine.Current;
	}



	public static IEnumerator CounterChangeInTime( LeftIconWithText leftIconWithText , 
													int 			initialValue , 
													int 			finalValue , 
													float 			animationDuration , 
													EasingMethod 	easingMethod ) {
		
		CounterAnimationConfiguration cac 	= new CounterAnimationConfiguration( leftIconWithText, initialValue , finalValue , easingMethod );
		IEnumerator coroutine 				= ActionInTime( animationDuration , cac.SetCompletion );
		while( coroutine.MoveNext() )
			yield return coroutine.Current;
	}
	
	/// <summary>
	/// Turns each counter's SetCompletion into an Action so all of them update together from one
	/// ActionInTime.
	/// </summary>
	protected static IEnumerator CountersChangeInTime( 	float animationDuration , 
														CounterAnimationConfiguration[] counterAnimationConfigurations ) {
		
		IEnumerator coroutine = ActionInTime( 
			animationDuration , 
			counterAnimationConfigurations
				.Select( (counterAnimationConfiguration) => new Action<float>( counterAnimationConfiguration.SetCompletion ) )
				.ToArray()
		);
		while( coroutine.MoveNext() )
			yield return coroutine.Current;
	}
	
	public static IEnumerator WaitForRealTime( float waitingDuration ) {
		IEnumerator coroutine = ActionInTime( waitingDuration );
		while( coroutine.MoveNext() )
			yield return coroutine.Current;
	}
	
	protected class MoveAnimationConfiguration {
		private Transform 		_transformToMove;
		private Vector3 		_fromLocalPosition;
		private Vector3 		_toLocalPosition;
		private EasingMethod	_easingMethod;
		
		public MoveAnimationConfiguration( 	Transform 		transformToMove , 
											Vector3 		fromLocalPosition , 
											Vector3 		toLocalPosition , 
											EasingMethod 	easingMethod ) {
			_transformToMove = transformToMove;
			_fromLocalPosition = fromLocalPosition;
			_toLocalPosition = toLocalPosition;
			_easingMethod = easingMethod;
		}
		
		/// <summary>
		/// Progress is clamped before easing; at completion 1 the exact target is written, in case
		/// the easing result does not land exactly on it.
		/// </summary>
		public void SetCompletion( float completion ) {
			_transformToMove.localPosition = Vector3.Lerp( _fromLocalPosition , _toLocalPosition , _easingMethod( Mathf.Clamp01( completion ) ) );
			if( completion >= 1f ) {
				_transformToMove.localPosition = _toLocalPosition;
			}
		}
	}

	protected class ScaleAnimationConfiguration {
		private Transform 		_transformToScale;
		private Vector3 		_fromLocalScale;
		private Vector3 		_toLocalScale;
		private EasingMethod	_easingMethod;
		
		public ScaleAnimationConfiguration( Transform 		transformToScale , 
											Vector3 		fromLocalScale , 
											Vector3 		toLocalScale , 
											EasingMethod 	easingMethod ) {
			_transformToScale = transformToScale;
			_fromLocalScale = fromLocalScale;
			_toLocalScale = toLocalScale;
			_easingMethod = easingMethod;
		}
		
		public void SetCompletion( float completion ) {
			_transformToScale.localScale = Vector3.Lerp( _fromLocalScale , _toLocalScale , _easingMethod( Mathf.Clamp01( completion ) ) );
			if( completion >= 1f ) {
				_transformToScale.localScale = _toLocalScale;
			}
		}
	}
	
	protected class CounterAnimationConfiguration {
		private LeftIconWithText 	_LeftIconWithText;
		private int 				_InitialValue;
		private int 				_FinalValue;
		private EasingMethod 		_easingMethod;
		
		public CounterAnimationConfiguration( 	LeftIconWithText 	leftIconWithText , 
												int 				initialValue , 
												int 				finalValue , 
												EasingMethod 		easingMethod ) {
			_LeftIconWithText 	= leftIconWithText;
			_InitialValue 		= initialValue;
			_FinalValue 		= finalValue;
			_easingMethod 		= easingMethod;
		}
		
		/// <summary>
		/// Eases the progress, interpolates between the two integers and rounds. Example: 1000 to
		/// 1200 at eased progress 0.5 shows 1100.
		/// </summary>
		public void SetCompletion( float completion ) {
			_LeftIconWithText.Text = Mathf.RoundToInt( Mathf.Lerp( _InitialValue , _FinalValue , _easingMethod( Mathf.Clamp01( completion ) ) ) ).ToString();
		}
	}
}
