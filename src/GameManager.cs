/*
 * Runs one chicken run from start to game over, and is reachable from anywhere through the static
 * manager field. Start calls Init to set up the chicken, camera, level generation and pooled
 * managers, then StartGame resets the counters and moves the state machine to PLAYING. While
 * playing, Update advances distance, elapsed time and the speed multiplier and accumulates
 * per-frame statistics. Roughly once per target-frame-rate frames, it sends to StatisticsManager
 * only what grew since the last send. CheckGameOver and the public kill methods route a death
 * either to a respawn from a poussin, through a camera callback and a delayed Invoke, or to the
 * death-bonus wait and EndGame, which banks distance, coins and DNA. Pause and tutorial save and
 * restore the time scale and state, and every transition goes through the gameState setter, which
 * raises onGameStateChange.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour
{
	/// <summary>
	/// IsChickenDead treats WAITING_FOR_NEUTRAL_PATTERN, WAITING_FOR_RESPAWN,
	/// WAITING_FOR_DEATH_BONUSES and END_GAME as dead; PAUSE, TUTORIAL and WAITING_FOR_HEADSTART
	/// count as alive.
	/// </summary>
	public enum GameState
	{
		// First plan is generating pattern (number and nature of patterns are decided here)
		WAITING_FOR_START_GAME,
		// Chicken is playing
		PLAYING,
		// Chicken is dead, waiting for a neutral first plan pattern to spawn because we need the chicken camera to move to neutral position (horizontal)
		// Only notable effect of this state is that new first plan pattern are not generated (this state can only happen when chicken is in a special pattern)
		WAITING_FOR_NEUTRAL_PATTERN, // Used when chicken is dead but still have poussin
		WAITING_FOR_RESPAWN, // Used when chicken is dead and still has poussin but the neutral pattern is generated and we want a short delay before respawning chicken (with poussin)
		WAITING_FOR_HEADSTART, // Used when the headstart is activated and chicken is waiting for the end of the teleportation
		// Tutoriel is opened
		PAUSE,
		TUTORIAL,
		// Chicken is dead and did not use chick of last chance (death bonus)
		WAITING_FOR_DEATH_BONUSES,
		END_GAME
	}

	public AnimationClipRuntimeScale diplodocusStepLoopScale;
	public Transform spawnForChicken;
	public GameObject pouletGameObject;
	public Transform pouletTransform;

	public ChickenController chickenController; // chickenController is the one which must be used for interactions with the chicken (despite the implicit struture of unity inspector which was described in reverse)
	public ChickenMotor chickenMotor {
		get {
			return chickenController.motor; // chickenMotor is a member of chickenController, so it is inappropriate to interact directly with it
		}
	}
	
	public GameObject pouletCameraGameObject;
	public ChickenCamera chickenCamera;
	public Camera cameraWithoutChicken;
	private int _cameraWithoutChicken_numberOfClaimer;
	/// <summary>
	/// Reference count of users of cameraWithoutChicken: the camera object is active only while the
	/// count is above zero, so each claimer must add one and later remove one. A negative count is
	/// logged and leaves the camera inactive.
	/// </summary>
	public int cameraWithoutChicken_numberOfClaimer {
		get {
			return _cameraWithoutChicken_numberOfClaimer;
		}
		set {
			_cameraWithoutChicken_numberOfClaimer = value;
			
			if ( _cameraWithoutChicken_numberOfClaimer < 0 )
			{
				Debug.LogError( "_cameraWithoutChicken_numberOfClaimer should never be negative" );
			}

			if ( _cameraWithoutChicken_numberOfClaimer <= 0 )
			{
				cameraWithoutChicken.gameObject.SetActive( false );
			}
			else
			{
				cameraWithoutChicken.gameObject.SetActive( true );
			}
		}
	}
	public Collider chickenTriggerCollider
	{
		get {
			return chickenMotor.colliderForTrigger;
		}
	}
	/// <summary>
	/// Added to the respawn position built in RespawnChickenFromPoussin, after its x is moved to
	/// the camera's neutral placeholder.
	/// </summary>
	public Vector3 offsetForRespawn;

	/// <summary>
	/// Read from CreditsManager at the start of each run, before EndGame or a restart writes this
	/// run's distance into highscoreDistance.
	/// </summary>
	public float highscoreAtStartGame;

	public MiddlegroundManager SecondPlan;

	/// <summary>
	/// Upper bound of the speed multiplier clamp in Update; the lower bound is 1.
	/// </summary>
	public float maxSpeedMultiplier = 3;
	/// <summary>
	/// Delay in seconds, passed to Invoke, between the camera reaching its neutral position and the
	/// chicken reappearing.
	/// </summary>
	public float timeBeforeRespawnOnNeutralPattern = 1;

	/// <summary>
	/// Besides per-frame growth while PLAYING, it is also bumped by headstart_TimePlanned in
	/// HeadstartStarted and can start above zero through the debug start level.
	/// </summary>
	private float elapsedTime = 0; // elapsedTime = Time.deltaTime sum since beginning of the level
	private float maxVerticalSpeed;

	public delegate void ManualUpdate();
	public delegate void OnGameStateChange( GameState newGameState );
	public event OnGameStateChange onGameStateChange;
	/// <summary>
	/// Raised at the top of every Update, before the time scale check, so subscribers keep running
	/// while the game is paused.
	/// </summary>
	public event ManualUpdate onUpdate;
	
	/// <summary>
	/// Captured in Init after chickenCamera.Init, and written back to the camera at every StartGame
	/// so each run begins from the same framing.
	/// </summary>
	private Vector3 cameraOriginalPosition;
	private GameState _gameState;
	public static GameManager manager = null;

    public int collectibleCollected;
	public int dnaStrandCollected;
	public float distanceReached;

	/// <summary>
	/// Counts Update calls made while time runs; UpdateGameStatisticsForDatabase resets it to zero.
	/// </summary>
	private int frameCounterForStatisticUpdate = 0;

	// Game Stats : Current game statistics (for FlurryEventRecorder) (same variable than statisticManager but Cached values can be erased when chicken is dead and so we can't use StatisticManager for Database)
	private float gameStats_distanceAccelerating = 0;
	/// <summary>
	/// Each _Cached field holds the value last sent to StatisticsManager, so the difference with
	/// its live field is the amount not yet sent.
	/// </summary>
	private float gameStats_distanceAccelerating_Cached = 0;
	private float gameStats_distanceCrouching = 0;
	private float gameStats_distanceCrouching_Cached = 0;
	private float gameStats_distanceFlying = 0;
	private float gameStats_distanceFlying_Cached = 0;
	private float gameStats_distanceFlyingWithSkyrider = 0;
	private float gameStats_distanceFlyingWithSkyrider_Cached = 0;
	private float gameStats_distanceInMud = 0;
	private float gameStats_distanceInMud_Cached = 0;
	private float gameStats_gameDuration = 0;
	private float gameStats_gameDuration_Cached = 0;
	private float gameStats_gameDurationOnlyWhenAccelerating = 0;
	private float gameStats_gameDurationFlying = 0;
	/// <summary>
	/// Remembers last frame's grounded state so a landing can be detected and the finished jump
	/// reported once.
	/// </summary>
	private bool gameStats_wasGrounded = false;
	private float gameStats_JumpDuration = 0;
	private float gameStats_JumpDistance = 0;
	private bool gameStats_wasAccelerating = false;
	/// <summary>
	/// Distance of the current unbroken acceleration streak, sent when acceleration stops and then
	/// zeroed.
	/// </summary>
	private float gameStats_distanceContinuousAccelerating = 0;
	private int gameStats_numberOfDeaths;
	/// <summary>
	/// Counts DNA strands as picked up, before bonus or upgrade doubling.
	/// </summary>
	private int gameStats_numberOfReproductions;
	private float distanceReached_Cached; // To detect when distanceReached was updated

    // Flags
	private bool startGameCalled = false;

	// Variable to store the state before a tutoriel game pause
	private GameState tutorial_GameStateBeforeTutorial;
	/// <summary>
	/// Tutorial and pause have separate saved slots, so restoring one does not overwrite the
	/// other's saved state or time scale.
	/// </summary>
	private float tutorial_TimeScaleBeforeTutorial;

	// Variable to store the state before the pause (more generic than tutorial so that tutorial can be open fromm a paused menu)
	private GameState pause_GameStateBeforePause;
	private float pause_TimeScaleBeforePause;

	/// <summary>
	/// Set from outside before HeadstartStarted; HeadstartFinished moves the chicken to
	/// headstart_PositionPlanned and then zeroes all three.
	/// </summary>
	public float headstart_DistancePlanned = 0;
	public float headstart_TimePlanned = 0;
	public Vector3 headstart_PositionPlanned = Vector3.zero;
	private float headstart_distanceWhenHeadstartStarted = 0; // Store the distanceReached when headstart started / Needed to calculate the actual distance reached (because chicken is frozen and distanceReached don't evolve)

	// Death Variables (to send to Flurry when the game has ended)
	private string deathPatternName;
	/// <summary>
	/// Both are captured only in ChickenDied, that is, at a death with no poussin left, and sent in
	/// EndGame.
	/// </summary>
	private float deathSpeedMultiplier;

	/////////////////////////////////////////////////////////////////////////////
	/// Properties
	/////////////////////////////////////////////////////////////////////////////
	public GameState gameState
	{
		get {
			return _gameState;
		}
		// The setter is private, so only this class changes state. The event fires only on a real
		// change, so setting the current state again notifies nobody.
		private set {
			if ( value != _gameState )
			{
				_gameState = value;
				if ( onGameStateChange != null )
				{
					onGameStateChange( _gameState );
				}
			}
		}
	}
	
	/// <summary>
	/// Scale factor relative to a reference density. When the platform reports a dpi of 0, screen
	/// height is used instead: for example, a landscape screen 1280 pixels high gives 1280 / 640 =
	/// 2.0. An unknown orientation gives 1.
	/// </summary>
	public float dpiCoef {
		get {
			if ( Screen.dpi == 0 )
			{
				switch ( Screen.orientation )
				{
				case ScreenOrientation.LandscapeLeft:
				case ScreenOrientation.LandscapeRight:
					return Screen.height / 640.0f;
				case ScreenOrientation.Portrait:
				case ScreenOrientation.PortraitUpsideDown:
					return Screen.height / 960.0f;
				default:
					return 1.0f;
				}
			}
			else
			{
				return Screen.dpi / 326.0f;// 326 is the iphone4 dpi, the good ratio is around 2 / debug for other platform high resolution
			}
		}
	}

    /////////////////////////////////////////////////////////////////////////
	/// BONUSES
	/////////////////////////////////////////////////////////////////////////
	public bool bonus_ADNx2
	{
		// The three run bonuses have public setters and are all reset to false at each StartGame;
		// each doubling applies on top of the matching upgrade.
		get;
		set;
	}
	
	public bool bonus_COINSx2
	{
		get;
		set;
	}
	
	public bool bonus_CHICKSx2
	{
		get;
		set;
	}
	
	/////////////////////////////////////////////////////////////////////////
	/// UPGRADES
	/////////////////////////////////////////////////////////////////////////
	public bool upgrade_ADNx2
	{
		// Upgrades can be set only inside this class: Init sets them from CreditsManager purchases
		// and StartGame does not reset them. Without a CreditsManager they stay false.
		get;
		private set;
	}
	
	public bool upgrade_COINSx2
	{
		get;
		private set;
	}

	private void Awake()
	{
		// The last GameManager to awake becomes the shared instance used by other code through
		// GameManager.manager.
		manager = this;
	}

	private void Start()
	{
		// Init must run first: it caches the camera position and leaves the state at
		// WAITING_FOR_START_GAME, which StartGame_Coroutine checks before deciding whether to
		// reset level generation.
		Init();
		StartGame();
	}
	
	/// <summary>
	/// The cached values and distanceReached_Cached are zeroed with the live ones; otherwise the
	/// new run's deltas would stay negative and nothing would be sent until the old totals were
	/// passed.
	/// </summary>
	private void ResetGameStats()
	{
		gameStats_distanceAccelerating = 0;
		gameStats_distanceAccelerating_Cached = 0;
		gameStats_distanceCrouching = 0;
		gameStats_distanceCrouching_Cached = 0;
		gameStats_distanceFlying = 0;
		gameStats_distanceFlying_Cached = 0;
		gameStats_distanceFlyingWithSkyrider = 0;
		gameStats_distanceFlyingWithSkyrider_Cached = 0;
		gameStats_distanceInMud = 0;
		gameStats_distanceInMud_Cached = 0;
		gameStats_gameDuration = 0;
		gameStats_gameDuration_Cached = 0;
		gameStats_gameDurationOnlyWhenAccelerating = 0;
		gameStats_gameDurationFlying = 0;
		gameStats_wasGrounded = false;
		gameStats_JumpDuration = 0;
        gameStats_JumpDistance = 0;
		gameStats_wasAccelerating = false;
		gameStats_distanceContinuousAccelerating = 0;
		gameStats_numberOfDeaths = 0;
		gameStats_numberOfReproductions = 0;
		distanceReached_Cached = 0;
	}

	/// <summary>
	/// Runs each frame while PLAYING or during a headstart. Every distance is velocity.x times
	/// deltaTime, so only horizontal travel counts. Jumps and acceleration streaks are reported at
	/// their end, on the frame the state flips.
	/// </summary>
	private void UpdateGameStatistics()
	{
		gameStats_gameDuration += Time.deltaTime;

		if ( chickenController.shouldAccelerate )
		{
			gameStats_gameDurationOnlyWhenAccelerating += Time.deltaTime;
			gameStats_distanceAccelerating += chickenMotor.movement.velocity.x * Time.deltaTime;
			gameStats_wasAccelerating = true;
			gameStats_distanceContinuousAccelerating += chickenMotor.movement.velocity.x * Time.deltaTime;
		}
		else
		{
			// Reports the finished acceleration streak only on the first frame without
			// acceleration, using the wasAccelerating flag.
			if ( gameStats_wasAccelerating && StatisticsManager.manager != null )
			{
				StatisticsManager.manager.DistanceWithContinuousAcceleration( gameStats_distanceContinuousAccelerating );
			}
			gameStats_distanceContinuousAccelerating = 0;
			gameStats_wasAccelerating = false;
		}
		
		if ( chickenController.slowerDownDetector.isDetecting )
		{
			gameStats_distanceInMud += chickenMotor.movement.velocity.x * Time.deltaTime;
		}

		if ( chickenMotor.IsGrounded() )
		{
			// A landing reports the jump's duration and distance accumulated while airborne;
			// crouch distance is counted only when on the ground.
			if ( !gameStats_wasGrounded && StatisticsManager.manager != null )
			{
				StatisticsManager.manager.JumpDone(gameStats_JumpDuration, gameStats_JumpDistance);
			}
			gameStats_JumpDuration = 0;
            gameStats_JumpDistance = 0;
			gameStats_wasGrounded = true;
			if ( chickenMotor.IsCrouching() )
			{
				gameStats_distanceCrouching += chickenMotor.movement.velocity.x * Time.deltaTime;
			}
		}
		else
		{
			gameStats_wasGrounded = false;
            gameStats_JumpDistance += chickenMotor.movement.velocity.x * Time.deltaTime;
			gameStats_JumpDuration += Time.deltaTime;
			gameStats_distanceFlying += chickenMotor.movement.velocity.x * Time.deltaTime;
			gameStats_gameDurationFlying += Time.deltaTime;
			// Skyrider distance is a subset of flying distance: it is counted only while airborne
			// with moon gravity active.
			if ( chickenController.moonGravity_IsActive )
			{
				gameStats_distanceFlyingWithSkyrider += chickenMotor.movement.velocity.x * Time.deltaTime;
			}
		}
	}
	
	/// <summary>
	/// Sends only the growth of each total since the last send, then moves that total's cached
	/// value forward. For example, distanceReached 120 with cached 100 sends 20 and sets cached to
	/// 120. A total that did not grow sends nothing.
	/// </summary>
	private void UpdateGameStatisticsForDatabase()
	{
		frameCounterForStatisticUpdate = 0;

		// On mort, on envois toutes les valeurs actuelles (pour ne pas se trimballer des decalages a cause du Reset de valeurs a la mort)
		if ( IsChickenDead() )
		{
			// Zeroing the pending jump on death keeps a jump from spanning the death and from
			// being reported when the chicken next lands.
			gameStats_JumpDuration = 0;
			gameStats_JumpDistance = 0;
			gameStats_wasGrounded = true;
		}

		if ( StatisticsManager.manager != null )
		{
			if ( distanceReached - distanceReached_Cached > 0 )
			{
				StatisticsManager.manager.DistanceHasBeenRun( distanceReached - distanceReached_Cached );
				distanceReached_Cached = distanceReached;
			}
			if ( gameStats_gameDuration - gameStats_gameDuration_Cached > 0 )
			{
				StatisticsManager.manager.TimeHasBeenSpentRunning( gameStats_gameDuration - gameStats_gameDuration_Cached );
				gameStats_gameDuration_Cached = gameStats_gameDuration;
			}
			if ( gameStats_distanceAccelerating - gameStats_distanceAccelerating_Cached > 0 )
			{
				StatisticsManager.manager.DistanceWithAcceleration( gameStats_distanceAccelerating - gameStats_distanceAccelerating_Cached );
				gameStats_distanceAccelerating_Cached = gameStats_distanceAccelerating;
			}
			if ( gameStats_distanceCrouching - gameStats_distanceCrouching_Cached > 0 )
			{
				StatisticsManager.manager.DistanceHasBeenSlided( gameStats_distanceCrouching - gameStats_distanceCrouching_Cached );
				gameStats_distanceCrouching_Cached = gameStats_distanceCrouching;
			}
			if ( gameStats_distanceFlying - gameStats_distanceFlying_Cached > 0 )
			{
				StatisticsManager.manager.DistanceHasBeenFlight( gameStats_distanceFlying - gameStats_distanceFlying_Cached );
				gameStats_distanceFlying_Cached = gameStats_distanceFlying;
			}
			if ( gameStats_distanceFlyingWithSkyrider - gameStats_distanceFlyingWithSkyrider_Cached > 0 )
			{
				StatisticsManager.manager.DistanceHasBeenFlightWithGlider( gameStats_distanceFlyingWithSkyrider - gameStats_distanceFlyingWithSkyrider_Cached );
				gameStats_distanceFlyingWithSkyrider_Cached = gameStats_distanceFlyingWithSkyrider;
			}
			if ( gameStats_distanceInMud - gameStats_distanceInMud_Cached > 0 )
			{
				StatisticsManager.manager.DistanceInMud( gameStats_distanceInMud - gameStats_distanceInMud_Cached );
				gameStats_distanceInMud_Cached = gameStats_distanceInMud;
			}
		}
	}

	private void Update()
	{
		// Update updatable
		if ( onUpdate != null )
		{
			onUpdate();
		}

		// If game is paused, return
		if ( Time.timeScale == 0 )
		{
			return;
		}

		// Update time elapsed, pattern and poussin generation
		if ( gameState == GameState.PLAYING )
		{
			maxVerticalSpeed = Mathf.Max( maxVerticalSpeed, chickenMotor.movement.velocity.y );
			distanceReached += chickenMotor.movement.velocity.x * Time.deltaTime;
			
			UpdateGameStatistics();

			elapsedTime += Time.deltaTime;
			// Speed grows linearly with elapsed time. For example, a start of 1, an increment of
			// 0.1 and a step of 10 give 1.5 after 50 seconds. The result is clamped to [1,
			// maxSpeedMultiplier].
			ChickenParameters.manager.speedMultiplier = Mathf.Clamp( ChickenParameters.manager.startSpeedMultiplier + ChickenParameters.manager.speedMultiplierSpeedPercentIncrement * elapsedTime / ChickenParameters.manager.speedMultiplierDistanceStep, 1, maxSpeedMultiplier );
			
		}
		else if ( gameState == GameState.WAITING_FOR_HEADSTART )
		{
			// Compute distance reached by computing the distance from the beginning of the movement
			distanceReached = Mathf.Max( distanceReached, headstart_distanceWhenHeadstartStarted + chickenCamera.easeCompletionBasedOnDistanceForHeadStart * headstart_DistancePlanned );
			
			// The Max above lets distance grow with the camera's easing progress but never drop.
			// For example, a start of 500, a plan of 1000 and 40% completion give 900. Statistics
			// keep running even though the chicken is deactivated.
			UpdateGameStatistics();
		}

		frameCounterForStatisticUpdate++;
		// Sends about once per second at the target frame rate, or every 30 frames when there is
		// no AppSettings.
		if ( AppSettings.manager != null ? frameCounterForStatisticUpdate >= AppSettings.manager.targetFrameRate
			: frameCounterForStatisticUpdate >= 30 )
		{
			UpdateGameStatisticsForDatabase();
		}
	}

	/// <summary>
	/// Order matters: the camera is initialised before its position is cached, and
	/// LevelPatternManager is initialised before pattern generation starts at the end. The chicken
	/// is left deactivated and the camera static until StartGame_Coroutine activates them.
	/// </summary>
	private void Init()
	{
		gameState = GameState.WAITING_FOR_START_GAME;
		
		// Goes through the property so the extra camera is switched off at start.
		cameraWithoutChicken_numberOfClaimer = 0;
		
		upgrade_ADNx2 = ( CreditsManager.manager != null && CreditsManager.manager.HasBeenBought( "ADN_X2" ) );
		upgrade_COINSx2 = ( CreditsManager.manager != null && CreditsManager.manager.HasBeenBought( "COINS_X2" ) );
		
		// Init managers (Other managers are autoinit by their own)
		ChickenParametersVariables.manager.Init();

		// Init chicken
		chickenController.Init();

		// Init camera
		chickenCamera.Init();

		cameraOriginalPosition = chickenCamera._transform.position;

		// Init level generation managers
		LevelPatternManager.manager.Init();
		
		// Init chicken state
		chickenController.Desactivate();

		// Init camera state
		chickenCamera.ChangeMode( ChickenCamera.Mode.STATIC );

		LevelPatternManager.manager.onLevelForGenerationChange += OnLevelForGenerationChange;

		// Object Pool
		GameObjectPoolManager.manager.Init();
		
		// Manage poussin
		PoussinsManager.manager.Init();
		
		// Music
		MainMusicManager.manager.Init();
		
		// Friends scores on distance line
		if ( FriendsScoresOnDistanceLineManager.manager != null )
		{
			FriendsScoresOnDistanceLineManager.manager.Init();
		}
		
		LevelPatternManager.manager.StartPatternGeneration();
	}
	
	/// <summary>
	/// Ignores calls while a start is already pending, so repeated presses start only one
	/// coroutine.
	/// </summary>
	public void StartGame()
	{
		if ( !startGameCalled )
		{
			startGameCalled = true;
			StartCoroutine( StartGame_Coroutine() );
		}
	}
	
	/// <summary>
	/// Two frames pass before any setup below, so the first frames after Start or a restart run
	/// before these resets.
	/// </summary>
	public IEnumerator StartGame_Coroutine()
	{
		yield return null;
		yield return null;
		
		if ( CreditsManager.manager != null )
		{
			highscoreAtStartGame = CreditsManager.manager.highscoreDistance;
		}
		
		if ( MissionsManager.manager != null )
		{
			MissionsManager.manager.GameHasBeenStarted();
		}
		
		if ( StatisticsManager.manager != null )
		{
			StatisticsManager.manager.GameHasBeenStarted();
		}

		if ( CharacterCustomization.manager != null )
		{
			CharacterCustomization.manager.GameHasBeenStarted();
		}

		if ( AccessoriesManager.manager != null )
		{
			AccessoriesManager.manager.GameHasBeenStarted();
		}
		
		// Start bonus buttons are hidden first and shown again at the end only if the conditions
		// there hold.
		PowerUpConsommableScreenManager.manager.HideStartBonusesButtons();
		
		distanceReached = 0;
		collectibleCollected = 0;
		dnaStrandCollected = 0;
		bonus_ADNx2 = false;
		bonus_CHICKSx2 = false;
		bonus_COINSx2 = false;

		ResetGameStats();

		elapsedTime = 0;
		
		if ( LevelPatternManager.manager.debugUseDebugStartLevel )
		{
			Debug.Log( "Change elapsed time to start at level " + LevelPatternManager.manager.debugStartLevel );
			elapsedTime = LevelPatternManager.manager.GetStartDurationForLevel( LevelPatternManager.manager.debugStartLevel ) + 0.1f; // 0.1 is to be safe when speed is increasing
		}
		
		LevelPatternManager.manager.ForceUpdateOfCurrentLevelIndex();
		
		// Only Init leaves the state at WAITING_FOR_START_GAME, so level generation is reset only
		// on a restart, not on the first start.
		if ( gameState != GameState.WAITING_FOR_START_GAME )
		{
			LevelPatternManager.manager.Reset();
		}

		// Adapt level
		SecondPlan.AdaptToCurrentLevel();
		BackgroundManager.manager.AdaptBackgroundToCurrentLevel();
		MainMusicManager.manager.AdaptMusicToCurrentLevel();

		// Chicken
		pouletTransform.position = spawnForChicken.position;
		// The chicken goes back to its spawn point and the camera to the position cached in Init
		// before either is switched on.
		chickenCamera._transform.position = cameraOriginalPosition;
		chickenCamera.StopShaking();
		chickenController.ResetLocalParticlesEffects();
		chickenController.ResetStinkingMudActivatedDuringThisGameFlag();
		chickenController.ResetInfinitePowerUps();
		chickenController.Activate();
		SecondPlan.Reset();

		// Each run begins at the chicken's maximum speed, unlike respawns and headstarts, which
		// use horizontalNormalSpeed.
		chickenMotor.SetVelocity( new Vector3( ChickenParameters.manager.maxSpeedForChicken, 0, 0 ) );

		gameState = GameState.PLAYING;
		
		// Restores normal time, which is also needed after a restart from pause, where the time
		// scale was 0.
		Time.timeScale = 1;
		
		// Camera
		chickenCamera.ChangeMode( ChickenCamera.Mode.FOLLOWING_CHICKEN );
		
		LevelPatternManager.manager.StartPatternGeneration();

		// Starts the periodic out-of-screen check. Every path that stops the chicken cancels it,
		// and every path that resumes play starts it again.
		InvokeRepeating( "CheckGameOver", ChickenParameters.manager.checkGameOverPeriod, ChickenParameters.manager.checkGameOverPeriod );

		startGameCalled = false;

		// Start bonuses are offered only with the managers present, at least one start bonus in
		// stock and the tutorial completed.
		if ( PowerUpConsommableScreenManager.manager != null
			&& BonusManager.manager != null
		    && BonusManager.manager.AtLeastOnBonusInStock( Bonus.TIME_PLACEMENT.start )
		    && TutorialManager.manager.tutorialCompleted )
		{
			PowerUpConsommableScreenManager.manager.ShowStartBonusesButtons();
		}
		
		if ( FriendsScoresOnDistanceLineManager.manager != null )
		{
			FriendsScoresOnDistanceLineManager.manager.ResetMarkers();
		}
	}

	/// <summary>
	/// Allowed only while the run is in progress. It freezes tweens and time and remembers the
	/// state and time scale so DisposeTutorial can restore them exactly.
	/// </summary>
	public void OpenTutorial()
	{
		if ( gameState == GameState.PLAYING
			 || gameState == GameState.WAITING_FOR_NEUTRAL_PATTERN
			 || gameState == GameState.WAITING_FOR_RESPAWN 
			 || gameState == GameState.WAITING_FOR_HEADSTART )
		{
			iTween.Pause();

			tutorial_TimeScaleBeforeTutorial = Time.timeScale;
			tutorial_GameStateBeforeTutorial = gameState;
			Time.timeScale = 0.0f;
			gameState = GameState.TUTORIAL;
		}
		else
		{
			Debug.LogError( "OpenTutorial called in wrong gameState (" + gameState.ToString() + ")" );
		}
	}
	
	/// <summary>
	/// Restores the saved time scale and state; the state change raises onGameStateChange.
	/// </summary>
	public void DisposeTutorial()
	{
		if ( gameState == GameState.TUTORIAL )
		{
			Time.timeScale = tutorial_TimeScaleBeforeTutorial;
			gameState = tutorial_GameStateBeforeTutorial;
			iTween.Resume();
		}
		else
		{
			Debug.LogError( "DisposeTutorial called in wrong gameState (" + gameState.ToString() + ")" );
		}
	}

	/// <summary>
	/// Has the same entry states as OpenTutorial, but first sends pending statistics so nothing is
	/// held while the game sits frozen.
	/// </summary>
	public void PauseGame()
	{
		if ( gameState == GameState.PLAYING
			 || gameState == GameState.WAITING_FOR_NEUTRAL_PATTERN
			 || gameState == GameState.WAITING_FOR_RESPAWN 
			 || gameState == GameState.WAITING_FOR_HEADSTART )
		{
			// Clear data before sending when game is completed
			UpdateGameStatisticsForDatabase();
			
			iTween.Pause();

			pause_TimeScaleBeforePause = Time.timeScale;
			pause_GameStateBeforePause = gameState;
			Time.timeScale = 0.0f;
			gameState = GameState.PAUSE;
		}
		else
		{
			Debug.LogError( "PauseGame called in wrong gameState (" + gameState.ToString() + ")" );
		}
	}

	/// <summary>
	/// Only valid from PAUSE; restores what PauseGame saved, including a time scale other than 1 if
	/// one was active.
	/// </summary>
	public void ResumeGame()
	{
		if ( gameState == GameState.PAUSE )
		{
			Time.timeScale = pause_TimeScaleBeforePause;
			gameState = pause_GameStateBeforePause;
			iTween.Resume();
		}
		else
		{
			Debug.LogError( "ResumeGame called in wrong gameState (" + gameState.ToString() + ")" );
		}
	}

	/// <summary>
	/// Banks the partial run like EndGame, then stops generation, poussins, chicken and camera
	/// before StartGame. The state stays PAUSE, so the coroutine resets level generation and sets
	/// the time scale back to 1.
	/// </summary>
	public void RestartGameFromPause()
	{
		if ( gameState == GameState.PAUSE )
		{
			iTween.Resume();

			CancelInvoke( "CheckGameOver" );
			if ( CreditsManager.manager != null )
			{
				CreditsManager.manager.highscoreDistance = distanceReached;
				CreditsManager.manager.credits += collectibleCollected;
				CreditsManager.manager.dnaStrand += dnaStrandCollected;
			}
			
			LevelPatternManager.manager.StopPatternGeneration();
			PoussinsManager.manager.RemoveAllPoussin();
			chickenController.Desactivate();
			chickenCamera.ChangeMode( ChickenCamera.Mode.STATIC );

			StartGame();
		}
		else
		{
			Debug.LogError( "RestartGameFromPause called in wrong gameState (" + gameState.ToString() + ")" );
		}
	}
	
	public void OnLevelForGenerationChange( int oldLevelIndex, int newLevelIndex )
	{
	}
	
	/// <summary>
	/// Repeats the three level adaptation calls made in StartGame_Coroutine.
	/// </summary>
	public void ApplyLevelChangeToBackground()
	{
		SecondPlan.AdaptToCurrentLevel();
		BackgroundManager.manager.AdaptBackgroundToCurrentLevel();
		MainMusicManager.manager.AdaptMusicToCurrentLevel();
	}
	
	public bool IsChickenDead()
	{
		return gameState == GameState.WAITING_FOR_NEUTRAL_PATTERN
			|| gameState == GameState.WAITING_FOR_RESPAWN
			|| gameState == GameState.WAITING_FOR_DEATH_BONUSES
			|| gameState == GameState.END_GAME;
	}

	/// <summary>
	/// Includes headstart time and any debug start offset, not only time spent playing.
	/// </summary>
	public float GetElapsedTime()
	{
		return elapsedTime;
	}
	
	/// <summary>
	/// The skipped time is added to elapsedTime at once, so the speed multiplier jumps as if that
	/// time had been played. The game-over check is cancelled and the chicken frozen until the
	/// camera's headstart movement raises HeadstartFinished.
	/// </summary>
	public void HeadstartStarted()
	{
		Debug.Log( "HeadstartStarted" );

		headstart_distanceWhenHeadstartStarted = distanceReached;
		
		elapsedTime += headstart_TimePlanned;
		
		CancelInvoke( "CheckGameOver" );
		
		chickenController.Desactivate();
		
		chickenCamera.onCameraHeadstartMovementHasEnded += HeadstartFinished;
		
		gameState = GameState.WAITING_FOR_HEADSTART;
		
		chickenCamera.ChangeMode( ChickenCamera.Mode.USING_HEADSTART );
	}
	
	/// <summary>
	/// Unsubscribes first so the handler runs once per headstart. It then places the chicken at the
	/// planned position, resumes PLAYING with the periodic check, and clears the planned values.
	/// </summary>
	public void HeadstartFinished()
	{
		Debug.Log( "HeadstartFinished" );
		
		chickenCamera.onCameraHeadstartMovementHasEnded -= HeadstartFinished;

		chickenController.ResetLocalParticlesEffects();
		chickenController.Activate();
		
		pouletTransform.position = headstart_PositionPlanned;
		chickenMotor.SetVelocity( new Vector3( ChickenParameters.manager.horizontalNormalSpeed, 0, 0 ) );

		chickenCamera.ChangeMode( ChickenCamera.Mode.FOLLOWING_CHICKEN );
		
		gameState = GameState.PLAYING;
		
		InvokeRepeating( "CheckGameOver", ChickenParameters.manager.checkGameOverPeriod, ChickenParameters.manager.checkGameOverPeriod );

		headstart_DistancePlanned = 0;
		headstart_TimePlanned = 0;
		headstart_PositionPlanned = Vector3.zero;
		headstart_distanceWhenHeadstartStarted = 0;
	}
	
	/// <summary>
	/// Every death is counted here, whether or not a poussin is left. With poussins, the chicken
	/// waits for the camera: the camera's movement-end event calls ShouldRespawnChickenFromPoussin.
	/// Without any, it goes to KillChicken.
	/// </summary>
	public void KillChickenButNotPoussins()
	{
		gameStats_numberOfDeaths++;
		
		if ( PoussinsManager.manager.numberOfPoussins > 0 )
        {
			if ( StatisticsManager.manager != null )
			{
				StatisticsManager.manager.ChickenDied();
			}
            
            CancelInvoke( "CheckGameOver" );

			chickenController.SpawnChickenDeathEffects();
            chickenController.Desactivate();

            chickenCamera.onCameraMovementHasEnded += ShouldRespawnChickenFromPoussin;
            gameState = GameState.WAITING_FOR_NEUTRAL_PATTERN;
            chickenCamera.ChangeMode( ChickenCamera.Mode.WAITING_FOR_RESPAWN );
        }
		else
		{
			KillChicken();
		}
	}

	/// <summary>
	/// While chickenator is active, the hit goes to ChickenatorTakesDamage instead of killing.
	/// </summary>
	public void KillChickenPossiblyArmoredButNotPoussins()
	{
		if ( chickenController.chickenator_IsActive )
        {
            chickenController.ChickenatorTakesDamage();
        }
        else
        {
			KillChickenButNotPoussins();
        }
	}

    /// <summary>
    /// Subscribed at death and removed here, so it runs once per death. The respawn is delayed with
    /// Invoke, which follows the scaled time.
    /// </summary>
    public void ShouldRespawnChickenFromPoussin()
    {
        chickenCamera.onCameraMovementHasEnded -= ShouldRespawnChickenFromPoussin;
        gameState = GameState.WAITING_FOR_RESPAWN;
        Invoke( "RespawnChickenFromPoussin", timeBeforeRespawnOnNeutralPattern );
    }

    /// <summary>
    /// The poussin is consumed only now, at respawn. The chicken appears at the camera's neutral
    /// placeholder x, with spawn height and offsetForRespawn, and play and the periodic check
    /// resume.
    /// </summary>
    private void RespawnChickenFromPoussin()
    {
        PoussinsManager.manager.RemovePoussin();
		chickenController.ResetLocalParticlesEffects();
		chickenController.Activate();

		chickenController.SpawnChickenResurectionEffects();

		// Spawn the chicken to the camera left
		Vector3 spawnPosition = spawnForChicken.position;
		spawnPosition.x = chickenCamera.neutralPositionPlaceholder.position.x;
		spawnPosition += offsetForRespawn;
        pouletTransform.position = spawnPosition;
		chickenMotor.SetVelocity( new Vector3( ChickenParameters.manager.horizontalNormalSpeed, 0, 0 ) );

		chickenCamera.ChangeMode( ChickenCamera.Mode.FOLLOWING_CHICKEN );
        
        gameState = GameState.PLAYING;

        InvokeRepeating( "CheckGameOver", ChickenParameters.manager.checkGameOverPeriod, ChickenParameters.manager.checkGameOverPeriod );
    }
	
	/// <summary>
	/// Reached only from KillChickenButNotPoussins when no poussin is left.
	/// </summary>
	private void KillChicken()
	{
		if ( StatisticsManager.manager != null )
		{
			StatisticsManager.manager.ChickenDied();
		}
		
		ChickenDied();
	}

	/// <summary>
	/// Logs the crush and, if the current pattern has a diplodocus, records that cause before the
	/// normal death path.
	/// </summary>
	public void VerticalyCrushed()
	{
		if ( FlurryCustomManager.manager != null )
		{
			FlurryCustomManager.manager.LogChickenDeath( "VERTICALY_CRUSHED",
			                                             GameManager.manager.distanceReached,
			                                             ChickenParameters.manager.speedMultiplier,
			                                             LevelPatternManager.manager.currentLevelPatternName,
			                                             LevelPatternManager.manager.currentLevelIndex );
		}
		
		// Verify if the pattern is a diplodocus pattern
		Transform patternTransform = LevelPatternManager.manager.patternInstances[ LevelPatternManager.manager.currentLevelPatternIndex ]._transform;
		// Only direct children of the current pattern instance are checked; the loop stops at the
		// first one carrying a Diplodocus.
		int childCount = patternTransform.GetChildCount();
		bool isDiplodocusPattern = false;
		for ( int i = 0; i < childCount && !isDiplodocusPattern; i++ )
		{
			Transform currentChild = patternTransform.GetChild( i );
			Diplodocus diplodocus = currentChild.GetComponent<Diplodocus>();
			if ( diplodocus != null )
			{
				isDiplodocusPattern = true;
			}
		}
		if ( isDiplodocusPattern && StatisticsManager.manager != null )
		{
			StatisticsManager.manager.ChickenDied_ByDiplodocus();
		}
		
		KillChickenButNotPoussins();
	}

	/// <summary>
	/// Acts only from PLAYING, recording the death pattern and speed for EndGame. With a death
	/// bonus in stock it waits in WAITING_FOR_DEATH_BONUSES with the buttons shown; otherwise the
	/// game ends at once.
	/// </summary>
	private void ChickenDied()
	{
        if ( gameState == GameState.PLAYING )
        {
			deathPatternName = LevelPatternManager.manager.currentLevelPatternName;
			deathSpeedMultiplier = ChickenParameters.manager.speedMultiplier;

			PowerUpConsommableScreenManager.manager.HideStartBonusesButtons();

			Debug.Log( "Chicken died with no chick" );
			
			CancelInvoke( "CheckGameOver" );

			chickenController.SpawnChickenDeathEffects();
			chickenController.Desactivate();
			chickenCamera.ChangeMode( ChickenCamera.Mode.STATIC );
			
			if ( BonusManager.manager != null 
                && BonusManager.manager.AtLeastOnBonusInStock( Bonus.TIME_PLACEMENT.death ) )
			{
				gameState = GameState.WAITING_FOR_DEATH_BONUSES;
				PowerUpConsommableScreenManager.manager.ShowDeathBonusesButtons();
			}
			else
			{
				EndGame();
			}
        }
        else
        {
            Debug.LogWarning( "ChickenDied : Should not happen ( gameState = " + gameState.ToString() + " )" );
        }
	}
	
	/// <summary>
	/// Adds one poussin, then follows the same camera wait as a death with poussins, so
	/// RespawnChickenFromPoussin consumes the poussin just added.
	/// </summary>
	public void UseChickOfLastChance()
	{
		PoussinsManager.manager.AddPoussin();

		CancelInvoke( "CheckGameOver" );
		chickenController.SpawnChickenDeathEffects();
		chickenController.Desactivate();
		chickenCamera.onCameraMovementHasEnded += ShouldRespawnChickenFromPoussin;
		gameState = GameState.WAITING_FOR_NEUTRAL_PATTERN;
		chickenCamera.ChangeMode( ChickenCamera.Mode.WAITING_FOR_RESPAWN );
	}

	/// <summary>
	/// Accepted from PLAYING or WAITING_FOR_DEATH_BONUSES; it sends the final score, banks
	/// distance, coins and DNA in CreditsManager, sets END_GAME and stops pattern generation.
	/// </summary>
	public void EndGame()
	{
		if (    gameState == GameState.PLAYING
			 || gameState == GameState.WAITING_FOR_DEATH_BONUSES )
		{
			if ( GarlezoManager.manager != null )
			{
				// Distance and duration are floored to whole numbers, for example 153.9 metres
				// becomes 153.
				GarlezoManager.manager.UpdateScore( Mathf.FloorToInt( distanceReached ), Mathf.FloorToInt( gameStats_gameDuration ) );
			}

			Debug.Log( "GameOver" );

			PowerUpConsommableScreenManager.manager.HideDeathBonusesButtons();

			if ( StatisticsManager.manager != null )
			{
				StatisticsManager.manager.GameHasBeenEnded();
			}

			if ( CreditsManager.manager != null )
			{
				CreditsManager.manager.highscoreDistance = distanceReached;
				CreditsManager.manager.credits += collectibleCollected;
				CreditsManager.manager.dnaStrand += dnaStrandCollected;
			}
			
			gameState = GameState.END_GAME;

			LevelPatternManager.manager.StopPatternGeneration();

			if ( FlurryCustomManager.manager != null )
			{
				FlurryCustomManager.manager.LogEndGame( distanceReached,
				                                        collectibleCollected,
				                                        gameStats_gameDuration,
				                                        gameStats_gameDurationOnlyWhenAccelerating,
				                                        gameStats_numberOfReproductions,
				                                        gameStats_numberOfDeaths,
				                                        deathSpeedMultiplier,
				                                        deathPatternName,
				                                        LevelPatternManager.manager.currentLevelIndex );
			}
        }
        else
        {
            Debug.LogWarning( "EndGame : Should not happen ( gameState = " + gameState.ToString() + " )" );
        }
	}

	/// <summary>
	/// The left limit is checked before the bottom limit, so a chicken past both is logged as
	/// LEFT_OUT_OF_SCREEN. For example, camera x 20 and chicken x 8 give a gap of 12, which kills
	/// if the left limit is 10. Both use local positions.
	/// </summary>
	protected void CheckGameOver()
	{
		if ( (chickenCamera._transform.localPosition.x - pouletTransform.localPosition.x)
			> ChickenParameters.manager.leftLimitFromCameraForGameOver )
		{
			if ( FlurryCustomManager.manager != null )
			{
				FlurryCustomManager.manager.LogChickenDeath( "LEFT_OUT_OF_SCREEN",
			                                             GameManager.manager.distanceReached,
				                                             ChickenParameters.manager.speedMultiplier,
				                                             LevelPatternManager.manager.currentLevelPatternName,
				                                             LevelPatternManager.manager.currentLevelIndex );
			}
			KillChickenButNotPoussins();
		}
		else if ( (chickenCamera._transform.localPosition.y - pouletTransform.localPosition.y
					> ChickenParameters.manager.bottomLimitFromCameraForGameOver) )
		{
			if ( FlurryCustomManager.manager != null )
			{
				FlurryCustomManager.manager.LogChickenDeath( "FALL_OUT_OF_SCREEN",
				                                             GameManager.manager.distanceReached,
				                                             ChickenParameters.manager.speedMultiplier,
				                                             LevelPatternManager.manager.currentLevelPatternName,
				                                             LevelPatternManager.manager.currentLevelIndex );
			}
			KillChickenButNotPoussins();
		}
	}
	
	public void Collect()
	{
		Collect( 1 );
	}
	
	/// <summary>
	/// StatisticsManager receives the raw amount; each active doubling then multiplies it by 2. For
	/// example, Collect(3) with both the bonus and the upgrade adds 12.
	/// </summary>
	public void Collect( int amountCollected )
	{
		if ( StatisticsManager.manager != null )
		{
			StatisticsManager.manager.CoinsHaveBeenCollected( amountCollected );
		}
		
		if ( bonus_COINSx2 )
		{
			amountCollected *= 2;
		}
		
		if ( upgrade_COINSx2 )
		{
			amountCollected *= 2;
		}
		
		collectibleCollected += amountCollected;
	}
	
	public void DnaStrandCollected()
	{
		DnaStrandCollected( 1 );
	}
	
	/// <summary>
	/// The reproductions count takes the raw amount, while the banked strands are doubled by each
	/// active bonus or upgrade: 1 strand with both gives 4.
	/// </summary>
	public void DnaStrandCollected( int dnaStrandAmountCollected )
	{
		gameStats_numberOfReproductions += dnaStrandAmountCollected;

		if ( bonus_ADNx2 )
		{
			dnaStrandAmountCollected *= 2;
		}
		
		if ( upgrade_ADNx2 )
		{
			dnaStrandAmountCollected *= 2;
		}
		
		dnaStrandCollected += dnaStrandAmountCollected;
	}
	
	public float minTimeScale = 0.2f;
	public float lerpRestoreTimeScale = 7.0f;
	public float timeScaleThreshold = 0.01f;
	/// <summary>
	/// Starts the coroutine by its name, so StopCoroutine with the same name can stop it.
	/// </summary>
	public void StartRestoreTimeScale()
	{
		StartCoroutine( "RestoreTimeScale" );
	}
	
	/// <summary>
	/// Brings the time scale back to 1 using real time, since deltaTime itself shrinks with the
	/// time scale. For example, from 0.2 with 0.05 real seconds and a lerp of 7, the factor 0.35
	/// gives 0.48. Once within timeScaleThreshold of 1 it is set exactly to 1.
	/// </summary>
	protected IEnumerator RestoreTimeScale()
	{
		float lastRealTime = Time.realtimeSinceStartup;
		while ( Mathf.Abs( Time.timeScale - 1 ) > timeScaleThreshold )
		{
			// While paused, it waits and keeps moving lastRealTime, so time spent in pause does
			// not count toward the restore.
			while ( manager.gameState == GameState.PAUSE )
			{
				lastRealTime = Time.realtimeSinceStartup;
				yield return null;
			}
			Time.timeScale = Mathf.Lerp( Time.timeScale, 1, lerpRestoreTimeScale * (Time.realtimeSinceStartup-lastRealTime) );
			lastRealTime = Time.realtimeSinceStartup;
			yield return null;
		}
		
		Time.timeScale = 1;
	}
	
}
