/*
 * Maintains a row of level pattern instances laid end to end along x around the camera, spawning
 * ahead and returning old ones to the pool behind. StartPatternGeneration places the first
 * instance and queues the tutorial configs, then CheckPatternInstances reschedules itself with
 * Invoke to trim behind, extend ahead and track the instance holding the camera. SpawnNextPattern
 * chains each new instance at the previous one's endPosition, alternating the respawn pattern with
 * a pattern chosen by generationMethod. In level-based mode that choice comes from a queue filled
 * by weighted random picks, with transition patterns when elapsed time enters a new level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.Linq;

public class LevelPatternManager : MonoBehaviour
{
		/// <summary>
		/// Backing field for the static manager property, assigned only in Awake.
		/// </summary>
		private static LevelPatternManager _manager;

		/// <summary>
		/// Raised by CheckPatternInstances when a check moves the current index onto an instance
		/// whose name matches the respawn config's name.
		/// </summary>
		public delegate void OnCurrentIsRespawnPattern();
		public event OnCurrentIsRespawnPattern onCurrentIsRespawnPattern;
		/// <summary>
		/// Raised by SpawnNextPattern in level-based mode when elapsed time yields a different
		/// level; with debug looping both arguments end up equal.
		/// </summary>
		public delegate void OnLevelForGenerationChange( int oldLevelIndex , int newLevelIndex );
		public event OnLevelForGenerationChange onLevelForGenerationChange;

		public Transform patternInstancesParent;
		/// <summary>
		/// Ordered left to right, with index 0 the oldest; each instance after the first is spawned
		/// at the endPosition of the last one.
		/// </summary>
		[HideInInspector]
		public List<LevelPattern> patternInstances;

		/// <summary>
		/// Target length of the planned queue; also used as its initial capacity in Awake.
		/// </summary>
		[Range(1 , 20)]
		public int numberOfPatternsToPlan = 5;

		public static readonly int LEVELCONFIGPATTERN_MIN_WEIGHT = 1;
		public static readonly int LEVELCONFIGPATTERN_MAX_WEIGHT = 50;

		public enum GenerationMethod
		{
				LOOP_ON_DEBUG_LIST ,
				RANDOM_ON_ALL_CONFIGS ,
				RANDOM_ON_DEBUG_CONFIGS ,
				LEVEL_BASED_GENERATION  ,
		};

		/// <summary>
		/// Index into patternInstances of the instance the camera is in; it is decremented whenever
		/// the front instance is removed, so it keeps pointing at the same instance.
		/// </summary>
		public int 				currentLevelPatternIndex { get ; private set; }

		int 					_currentLevelIndex;
		public int 				currentLevelIndex
		{
				get
				{
						return 					_currentLevelIndex;
				}
				private set{
						_currentLevelIndex	=	value;
				}
		}

		/// <summary>
		/// No bounds check here; GetCurrentLevelIndex clamps the index to the last level.
		/// </summary>
		public LevelConfig 		currentLevelConfig
		{
			get { return levelConfigs[ currentLevelIndex ]; }
		}

		public LevelPattern 	currentLevelPattern
		{
				get
				{
						// Yields null when the index is out of range, for example after Reset has
						// cleared the list.
						if( currentLevelPatternIndex >= 0 && currentLevelPatternIndex < patternInstances.Count )
								return 					patternInstances[ currentLevelPatternIndex ];
						else
								return null;
				}
		}

		public string 			currentLevelPatternName
		{
				get
				{

						if( currentLevelPatternIndex >= 0 && currentLevelPatternIndex < patternInstances.Count )
								return 					patternInstances[ currentLevelPatternIndex ].patternName;
						else
								return 					"UNKNOWN_PATTERN";
				}
		}

		/// <summary>
		/// Running count of spawned instances, used only to prefix instance names;
		/// StartPatternGeneration resets it to 0.
		/// </summary>
		int 					patternInstanceGlobalIndex;
		/// <summary>
		/// Queue of upcoming configs; SpawnNextPattern consumes its head in level-based mode.
		/// </summary>
		List<LevelPatternConfig> listOfPatternToSpawn;
		/// <summary>
		/// Added to the first level's duration in GetCurrentLevelIndex; with 3 tutorial patterns at
		/// 10 each, level 0 lasts 30 extra seconds.
		/// </summary>
		float 					tutorialExtraTimeForFirstLevel;
		public float 			tutorialExtraTimeForFirstLevelPerTutorialPattern = 10;

		public List<LevelPatternConfig> levelPatternConfigsLoaded;

		public GenerationMethod generationMethod;
		/// <summary>
		/// Indices into levelPatternConfigsLoaded for the two debug modes; an out-of-range entry
		/// makes SpawnNextPattern abandon that spawn.
		/// </summary>
		public int[] debugPatternConfig;

		public string 			levelConfigsName;
		public LevelConfig[]	levelConfigs;

		public bool 			debugUseDebugStartLevel;
		public int				debugStartLevel;
		public bool 			debugLoopOnDebugLevel;

		public Transform initialPatternSpawn;

		/// <summary>
		/// Only patternConfigIndex of these entries is read, to pick a config from
		/// levelPatternConfigsLoaded.
		/// </summary>
		public LevelConfigPattern 	initialPatternConfigIndex				=	new LevelConfigPattern();
		public LevelConfigPattern 				initialPatternWithBonusesConfigIndex	=	new LevelConfigPattern();
		public LevelConfigPattern 				patternConfigForRespawn					=	new LevelConfigPattern();
		public LevelConfigPattern 				transitionPatternWithoutEnvironmentChange				=	new LevelConfigPattern();
		public LevelConfigPattern 				transitionPatternFromCaveToOther		=	new LevelConfigPattern();
		public LevelConfigPattern 				transitionPatternFromOtherToCave		=	new LevelConfigPattern();


		/// <summary>
		/// Distances from camera x: instances ending before camera.x - leftLimit are released, and
		/// spawning goes on until the last one ends at camera.x + rightLimit or beyond.
		/// </summary>
		public float leftLimit;
		public float rightLimit;

		/// <summary>
		/// Name of the last power-up config picked in level-based mode, so the filter can avoid
		/// choosing it twice in a row.
		/// </summary>
		private string lastPowerUpPatternName = string.Empty;

		private Vector3 					_nextNeutralPatternPosition;
		/// <summary>
		/// Reading this can spawn a respawn pattern and so lengthen patternInstances.
		/// </summary>
		public Vector3	nextNeutralPatternPosition
		{
				get
				{
						SpawnNeutralPatternIfNeeded();
						return 					_nextNeutralPatternPosition;
				}
				private set
				{
						_nextNeutralPatternPosition	=	value;
				}
		}



		private Vector3 _nextLevelChangePatternPosition;
		/// <summary>
		/// Set when the level changes, to the end of the last instance at that moment, which is
		/// where the transition pattern is placed.
		/// </summary>
		public Vector3	nextLevelChangePatternPosition
		{
				get
				{
						return _nextLevelChangePatternPosition;
				}
				private set
				{
						_nextLevelChangePatternPosition	=	value;
				}
		}
		/// <summary>
		/// Seconds between checks, read in Init; Init has to run before StartPatternGeneration or
		/// the period stays 0.
		/// </summary>
		float 					checkPatternInstancesPeriod;

		/// <summary>
		/// Makes repeated Start or Stop calls no-ops.
		/// </summary>
		bool patternGenerationActive;

		/// <summary>
		/// numberOfInstance is raised and lowered by the Notify methods and read by
		/// FillListOfPatternToSpawn; shouldSpawn is set by the Demand methods and cleared by
		/// ResetSpawnDemand.
		/// </summary>
		public SpawnDemandFlag diploSpawnConfig;
		public SpawnDemandFlag pteroSpawnConfig;
		public SpawnDemandFlag tRexSpawnConfig;
		public SpawnDemandFlag powerUpSpawnConfig;
		public SpawnDemandFlag powerUp_Chickenator_SpawnConfig;
		public SpawnDemandFlag powerUp_MoonGravity_SpawnConfig;
		public SpawnDemandFlag powerUp_MagneticChicken_SpawnConfig;

		/// <summary>
		/// Camera position captured once per check so the three sub-checks agree.
		/// </summary>
		Vector3 positionForCheck;
		/// <summary>
		/// Flipped on each spawn so respawn patterns alternate with chosen ones;
		/// SpawnNeutralPatternIfNeeded forces it to true.
		/// </summary>
		bool shouldSpawnNeutralPattern;
		/// <summary>
		/// Cursor into debugPatternConfig.
		/// </summary>
		int debugLevelPatternConfigIndex;

		/// <summary>
		/// Pairs a config with its weight for the weighted pick in FillListOfPatternToSpawn.
		/// </summary>
		private struct WeightedLevelPatternConfiguration
		{
			public LevelPatternConfig 		levelPatternConfig;

			public int 						weight;

			public WeightedLevelPatternConfiguration( WeightedLevelPatternConfiguration original ) : this( original.levelPatternConfig , original.weight ) {}

			public WeightedLevelPatternConfiguration( LevelPatternConfig _levelPatternConfig ,  int _weight )
			{
				levelPatternConfig 	=	_levelPatternConfig;
				weight 				=	_weight;
			}
		}

		/// <summary>
		/// A second manager removes only its own component, not its GameObject, and returns before
		/// touching the lists.
		/// </summary>
		void Awake()
		{
				if( manager != null && manager != this )
				{
						Debug.LogError("More than one LevelPatternManager in current scene");
						Destroy( this );
						return;
				}

				manager					=	this;
				patternInstances		=	new List<LevelPattern>();
				listOfPatternToSpawn	=	new List<LevelPatternConfig>( numberOfPatternsToPlan );
		}

		public void Init()
		{
				checkPatternInstancesPeriod = 	ChickenParameters.manager.patternRefreshPeriod;
				currentLevelIndex           =   GetCurrentLevelIndex();
		}

		/// <summary>
		/// The first instance is placed at initialPatternSpawn and every later instance chains from
		/// it; the bonus variant is used when a start-time bonus is in stock and the tutorial is
		/// completed. The level index is recomputed after tutorial time is summed because that time
		/// lengthens level 0.
		/// </summary>
		public void StartPatternGeneration()
		{
				if( !patternGenerationActive )
				{
						patternGenerationActive			=		true;
						GameObject patternInstance		=		GameObjectPoolManager.manager.CreateNewInstanceOf( "LEVEL_PATTERN_TEMPLATE" , initialPatternSpawn.localPosition );
						LevelPattern levelInstance		=		LevelPattern.GetComponentIn( patternInstance );

						if( BonusManager.manager != null && BonusManager.manager.AtLeastOnBonusInStock( Bonus.TIME_PLACEMENT.start ) && TutorialManager.manager.tutorialCompleted )
								levelInstance.LoadPattern( levelPatternConfigsLoaded[ initialPatternWithBonusesConfigIndex.patternConfigIndex ] );
						else
								levelInstance.LoadPattern( levelPatternConfigsLoaded[ initialPatternConfigIndex.patternConfigIndex ] );

						patternInstances.Add( levelInstance );

						listOfPatternToSpawn.Clear();
						tutorialExtraTimeForFirstLevel	=		0;
						// Tutorial configs are queued before the fill below, so they are spawned
						// first and in order.
						int[] tutorialPatterns			=		TutorialManager.manager.GetPatternsForTutorial();
						for( int i = 0 ; i < tutorialPatterns.Length ; i++ )
						{
								tutorialExtraTimeForFirstLevel	+=		tutorialExtraTimeForFirstLevelPerTutorialPattern;
								listOfPatternToSpawn.Add( levelPatternConfigsLoaded[ tutorialPatterns[ i ] ] );
						}

						currentLevelPatternIndex		=		0;
						currentLevelIndex				=		GetCurrentLevelIndex();
						patternInstanceGlobalIndex		=		0;

						// Tops the queue up with configs for the current level after the tutorial
						// ones.
						FillListOfPatternToSpawn();

						// Runs once now; each run then schedules the next one.
						CheckPatternInstances();
						Invoke( "CheckPatternInstances" , checkPatternInstancesPeriod );
				}
		}

		/// <summary>
		/// Returns -1 when no loaded config has that name.
		/// </summary>
		public int GetPatternIndexWithName( string patternName )
		{
				return levelPatternConfigsLoaded.FindIndex( ( LevelPatternConfig lpc ) => lpc.name == patternName );
		}

		/// <summary>
		/// Only cancels the pending check; instances stay where they are.
		/// </summary>
		public void StopPatternGeneration()
		{
				if( patternGenerationActive )
				{
						CancelInvoke("CheckPatternInstances");
						patternGenerationActive		=		false;
				}
		}

		/// <summary>
		/// Returns every instance to the pool; the queue and naming counter are reset later by
		/// StartPatternGeneration.
		/// </summary>
		public void Reset()
		{
				debugLevelPatternConfigIndex	=	0;
				StopPatternGeneration();
				currentLevelPatternIndex		=	0;
				foreach( LevelPattern pattern in patternInstances )
				{
						GameObjectPoolManager.manager.DestroyGameObject( pattern._gameObject );
				}
				patternInstances.Clear();
		}

		public void DemandDiploSpawn()
		{
				diploSpawnConfig.shouldSpawn = true;
		}

		public void DemandPteroSpawn()
		{
				pteroSpawnConfig.shouldSpawn	=	true;
		}

		public void DemandTRexSpawn()
		{
				tRexSpawnConfig.shouldSpawn		=	true;
		}

		/// <summary>
		/// Clears only the three creature demands; power-up flags are left unchanged.
		/// </summary>
		public void ResetSpawnDemand()
		{
				diploSpawnConfig.shouldSpawn	=	false;
				pteroSpawnConfig.shouldSpawn	=	false;
				tRexSpawnConfig.shouldSpawn		=	false;
		}

		/// <summary>
		/// While a creature counter is above 0, FillListOfPatternToSpawn skips configs containing
		/// that creature.
		/// </summary>
		public void NotifyDiploSpawn()
		{
				diploSpawnConfig.numberOfInstance++;
		}

		public void NotifyDiploDisparition()
		{
				diploSpawnConfig.numberOfInstance--;
		}

		public void NotifyPteroSpawn()
		{
				pteroSpawnConfig.numberOfInstance++;
		}

		public void NotifyPteroDisparition()
		{
				pteroSpawnConfig.numberOfInstance--;
		}

		public void NotifyTRexSpawn()
		{
				tRexSpawnConfig.numberOfInstance++;
		}

		public void NotifyTRexDisparition()
		{
				tRexSpawnConfig.numberOfInstance--;
		}

		public void NotifyPortalPowerUpSpawn()
		{
				powerUpSpawnConfig.numberOfInstance++;
		}

		public void NotifyPortalPowerUpDisparition()
		{
				powerUpSpawnConfig.numberOfInstance--;
		}

		/// <summary>
		/// CancelInvoke first so a direct call and a pending invoke do not both stay scheduled.
		/// Trimming runs before the index walk because removals shift the index, and the event
		/// fires only when the index changed and is valid.
		/// </summary>
		void CheckPatternInstances()
		{
				CancelInvoke( "CheckPatternInstances" );
				positionForCheck					=		GameManager.manager.chickenCamera._transform.position;
				int startCurrentPatternIndex		=		currentLevelPatternIndex;

				CheckPatternInstancesPrevious( );
				CheckPatternInstancesNext( );
				CheckPatternInstancesCurrent( );

				if( startCurrentPatternIndex != currentLevelPatternIndex
					&& currentLevelPatternIndex >= 0
					&& currentLevelPatternIndex < patternInstances.Count )
				{
						if( patternInstances[ currentLevelPatternIndex ].patternName == levelPatternConfigsLoaded[ patternConfigForRespawn.patternConfigIndex ].name
							&& onCurrentIsRespawnPattern != null )
						{
								onCurrentIsRespawnPattern();
						}
				}

				Invoke( "CheckPatternInstances" , checkPatternInstancesPeriod );
		}

		/// <summary>
		/// At least one instance is kept so SpawnNextPattern has an endPosition to chain from; with
		/// camera x 100 and leftLimit 30, instances ending before 70 are removed.
		/// </summary>
		void CheckPatternInstancesPrevious( )
		{
				while( patternInstances.Count >= 2 && patternInstances[ 0 ].endPosition.x < positionForCheck.x - leftLimit )
				{
						LevelPattern oldInstance			=		patternInstances[ 0 ];
						patternInstances.RemoveAt( 0 );
						currentLevelPatternIndex--;
						GameObjectPoolManager.manager.DestroyGameObject( oldInstance._gameObject );
				}
		}

		/// <summary>
		/// Walks the index left while the instance starts at or after the camera and right while
		/// the camera is past its end, spawning whenever the index passes the last instance.
		/// </summary>
		void CheckPatternInstancesCurrent( )
		{
				while( patternInstances.Count <= currentLevelPatternIndex ) SpawnNextPattern();

				while(
								currentLevelPatternIndex >= 0 &&
								( patternInstances[ currentLevelPatternIndex ].startPosition.x >= positionForCheck.x ||
									positionForCheck.x > patternInstances[ currentLevelPatternIndex ].endPosition.x ) )
				{
						if( patternInstances[ currentLevelPatternIndex ].startPosition.x >= positionForCheck.x )
						{
								Debug.LogWarning( "CheckPatternInstances : Should not happen ! ( patternInstances[currentLevelPatternIndex].startPosition.x : " + patternInstances[ currentLevelPatternIndex ].startPosition.x + " ; positionForCheck.x : " + positionForCheck.x + " )" );
								currentLevelPatternIndex--;
						}
						else if( positionForCheck.x >= patternInstances[ currentLevelPatternIndex ].endPosition.x )
								currentLevelPatternIndex++;
						else
								break;


						while( patternInstances.Count <= currentLevelPatternIndex ) SpawnNextPattern();
				}
		}

		/// <summary>
		/// Reads the last instance, so at least one instance has to exist.
		/// </summary>
		void CheckPatternInstancesNext( )
		{
				while( patternInstances[ patternInstances.Count - 1 ].endPosition.x < positionForCheck.x + rightLimit )
				{
						SpawnNextPattern();
				}
		}

		/// <summary>
		/// Looks for the first respawn-named instance that starts to the right of the camera; when
		/// none exists, the next spawn is forced to be the respawn pattern and the new last
		/// instance is used.
		/// </summary>
		void SpawnNeutralPatternIfNeeded()
		{
				bool 			neutralPatternFound		=		false;
				int 			searchIndex				=		( patternInstances.Count > 0 ? patternInstances.Count - 1 : 0 );
				for( int i = 0 ; !neutralPatternFound && i < patternInstances.Count ; i++ )
				{
						if( patternInstances[ i ].patternName == levelPatternConfigsLoaded[ patternConfigForRespawn.patternConfigIndex ].name )
						{
								if( patternInstances[ i ].startPosition.x > GameManager.manager.chickenCamera._transform.position.x )
								{
										neutralPatternFound = true;
										searchIndex			= i;
										break;
								}
						}
				}

				if( !neutralPatternFound )
				{
						shouldSpawnNeutralPattern	=		true;
						SpawnNextPattern();
						searchIndex			=		( patternInstances.Count > 0 ? patternInstances.Count - 1 : 0 );
				}

				nextNeutralPatternPosition	=		patternInstances[ searchIndex ].startPosition;
		}

		/// <summary>
		/// The respawn config is the default, so a level-based pick with an empty queue still loads
		/// it. When a debug entry is invalid, the instance goes back to the pool with nothing
		/// appended, and the flag left true makes the next call spawn a respawn pattern.
		/// </summary>
		void SpawnNextPattern()
		{
				GameObject patternInstance		=		GameObjectPoolManager.manager.CreateNewInstanceOf( "LEVEL_PATTERN_TEMPLATE" , patternInstances[ patternInstances.Count - 1 ].endPosition );
				LevelPattern levelInstance		=		LevelPattern.GetComponentIn( patternInstance );

				LevelPatternConfig levelPatternConfigToLoad		=		levelPatternConfigsLoaded[ patternConfigForRespawn.patternConfigIndex ];
				if( shouldSpawnNeutralPattern )
				{
						shouldSpawnNeutralPattern					=		false;

						levelPatternConfigToLoad				=		levelPatternConfigsLoaded[ patternConfigForRespawn.patternConfigIndex ];
				}
				else
				{
						shouldSpawnNeutralPattern					=		true;

						switch( generationMethod )
						{
						// The cursor wraps; with entries {4, 7} the chosen patterns are 4, 7, 4, 7
						// and so on.
						case GenerationMethod.LOOP_ON_DEBUG_LIST:
								if( debugPatternConfig[ debugLevelPatternConfigIndex ] < 0
																				|| debugPatternConfig[ debugLevelPatternConfigIndex ] >= levelPatternConfigsLoaded.Count )
								{
										GameObjectPoolManager.manager.DestroyGameObject( patternInstance );
										return;
								}

								levelPatternConfigToLoad			=		levelPatternConfigsLoaded[ debugPatternConfig[ debugLevelPatternConfigIndex ] ];
								debugLevelPatternConfigIndex++;
								if( debugLevelPatternConfigIndex >= debugPatternConfig.Length )
								{
										debugLevelPatternConfigIndex			=		0;
								}
								break;

						case GenerationMethod.RANDOM_ON_ALL_CONFIGS:
								levelPatternConfigToLoad						=		levelPatternConfigsLoaded[ Random.Range( 0 , levelPatternConfigsLoaded.Count ) ];
								break;

						// Picks a random entry each time, keeping the shared cursor on that entry.
						case GenerationMethod.RANDOM_ON_DEBUG_CONFIGS:
								debugLevelPatternConfigIndex					=		Random.Range( 0 , debugPatternConfig.Length );
								if( debugPatternConfig[ debugLevelPatternConfigIndex ] < 0 ||
										debugPatternConfig[ debugLevelPatternConfigIndex ] >= levelPatternConfigsLoaded.Count )
								{
										GameObjectPoolManager.manager.DestroyGameObject( patternInstance );
										return;
								}
								levelPatternConfigToLoad						=		levelPatternConfigsLoaded[ debugPatternConfig[ debugLevelPatternConfigIndex ] ];
								break;

						case GenerationMethod.LEVEL_BASED_GENERATION:

								// With an unchanged level, the queue is topped up and its head is
								// taken; on a change, the queue is rebuilt for the new level and a
								// transition pattern is spawned first.
								int lastLevelIndex = currentLevelIndex;

								currentLevelIndex = GetCurrentLevelIndex();

								if( lastLevelIndex == currentLevelIndex )
								{
										FillListOfPatternToSpawn();
										if( listOfPatternToSpawn.Count > 0 )
										{
												levelPatternConfigToLoad							=		listOfPatternToSpawn[ 0 ];
												listOfPatternToSpawn.RemoveAt( 0 );
										}
								}
								else
								{
										// Reverting the index keeps generation on the debug level;
										// lastLevelIndex then equals currentLevelIndex, so the
										// same-environment transition below is chosen.
										if( manager.debugUseDebugStartLevel && debugLoopOnDebugLevel )
										{
												currentLevelIndex	=		lastLevelIndex;
										}

										listOfPatternToSpawn.Clear();
										FillListOfPatternToSpawn();

										nextLevelChangePatternPosition			=	patternInstances[ patternInstances.Count - 1 ].endPosition;

										if( onLevelForGenerationChange != null )
										{
												onLevelForGenerationChange( lastLevelIndex , currentLevelIndex );
										}

										// Same environment uses the plain transition; leaving the
										// transition environment uses CaveToOther; entering it
										// uses OtherToCave; any other change also uses the plain
										// transition.
										if( levelConfigs[ lastLevelIndex ].environmentName == levelConfigs[ currentLevelIndex ].environmentName )
										{
												levelPatternConfigToLoad					=	levelPatternConfigsLoaded[ transitionPatternWithoutEnvironmentChange.patternConfigIndex ];
										}
										else if( levelConfigs[ lastLevelIndex ].environmentName == EnvironmentManager.manager.transitionEnvironmentName )
										{
												levelPatternConfigToLoad					=	levelPatternConfigsLoaded[ transitionPatternFromCaveToOther.patternConfigIndex ];
										}
										else if( levelConfigs[ currentLevelIndex ].environmentName == EnvironmentManager.manager.transitionEnvironmentName )
										{
												levelPatternConfigToLoad					=	levelPatternConfigsLoaded[ transitionPatternFromOtherToCave.patternConfigIndex ];
										}
										else
										{
												levelPatternConfigToLoad					=	levelPatternConfigsLoaded[ transitionPatternWithoutEnvironmentChange.patternConfigIndex ];
										}
								}

								// Records power-up picks only in this mode, including picks taken
								// from the queue.
								if( levelPatternConfigToLoad.containsPowerUp )
								{
										lastPowerUpPatternName							=		levelPatternConfigToLoad.name;
								}
								break;

						default:
								Debug.LogWarning("Should not happen");
								GameObjectPoolManager.manager.DestroyGameObject( patternInstance );
								return;
						}

				}
				levelInstance.LoadPattern( levelPatternConfigToLoad );

				patternInstanceGlobalIndex++;

				// Prefixes the name with the global count and level; count 12 on level 3 gives
				// "0012 - 03 - " plus the existing name.
				levelInstance.gameObject.name 					=		patternInstanceGlobalIndex.ToString( "0000 - " ) + currentLevelIndex.ToString( "00 - " ) + levelInstance.gameObject.name;

				patternInstances.Add( levelInstance );
		}

		/// <summary>
		/// Repeats weighted picks from the current level's pattern list until the queue holds
		/// numberOfPatternsToPlan configs or no candidate is left. A config already queued is
		/// excluded, so each config appears at most once in the queue.
		/// </summary>
		void FillListOfPatternToSpawn()
		{
				LevelConfig prochainLevelConfig = levelConfigs[ currentLevelIndex ];

				while( listOfPatternToSpawn.Count < numberOfPatternsToPlan )
				{
						bool listOfPatternToSpawn_containsDiplo 		=		listOfPatternToSpawn.Where( pattern => pattern.containsDiplo 		==	true ).Any();
						bool listOfPatternToSpawn_containsPtero			=		listOfPatternToSpawn.Where( pattern => pattern.containsPtero 		==	true ).Any();
						bool listOfPatternToSpawn_containsTRex			=		listOfPatternToSpawn.Where( pattern => pattern.containsTRex 		==	true ).Any();
						bool listOfPatternToSpawn_containsPowerUp		=		listOfPatternToSpawn.Where( pattern => pattern.containsPowerUp 		==	true ).Any();

						// Counts how many of the three power-up kinds are not infinite; below 2,
						// the last power-up pattern may be picked again.
						int numberOfNonInfinitePU = 0;
						numberOfNonInfinitePU += ( !GameManager.manager.chickenController.chickenator_IsInfinite	? 1 : 0 );
						numberOfNonInfinitePU += ( !GameManager.manager.chickenController.magneticChicken_IsInfinite	? 1 : 0 );
						numberOfNonInfinitePU += ( !GameManager.manager.chickenController.moonGravity_IsInfinite	? 1 : 0 );

						// A creature config passes only when none of that creature is alive or
						// queued. A power-up config also needs no portal power-up alive, queued or
						// held, no repeat of the last power-up name unless the count above is
						// under 2, and none of its power-up kinds infinite.
						List<WeightedLevelPatternConfiguration> weightedList 		=		prochainLevelConfig.levelConfigPatterns.Select( levelPattern => new WeightedLevelPatternConfiguration( levelPatternConfigsLoaded[ levelPattern.patternConfigIndex ] , levelPattern.weight ) ).Where( weightedPattern =>
																																													( !weightedPattern.levelPatternConfig.containsDiplo		||	( diploSpawnConfig.numberOfInstance				<= 	0	&& !listOfPatternToSpawn_containsDiplo				) ) &&
																																													( !weightedPattern.levelPatternConfig.containsPtero		||	( pteroSpawnConfig.numberOfInstance				<= 	0	&& !listOfPatternToSpawn_containsPtero				) ) &&
																																													( !weightedPattern.levelPatternConfig.containsTRex		||	( tRexSpawnConfig.numberOfInstance				<= 	0	&& !listOfPatternToSpawn_containsTRex				) ) &&
																																													( !weightedPattern.levelPatternConfig.containsPowerUp	||	( powerUpSpawnConfig.numberOfInstance			<=	0 && !listOfPatternToSpawn_containsPowerUp  &&
																																											!GameManager.manager.chickenController.HasPortalPowerUp() && ( lastPowerUpPatternName != weightedPattern.levelPatternConfig.name || numberOfNonInfinitePU < 2 ) &&
																																											( !weightedPattern.levelPatternConfig.containsPowerUp_Chickenator 		|| !GameManager.manager.chickenController.chickenator_IsInfinite 		) &&
																																											( !weightedPattern.levelPatternConfig.containsPowerUp_MagneticChicken 	|| !GameManager.manager.chickenController.magneticChicken_IsInfinite	) &&
																																											( !weightedPattern.levelPatternConfig.containsPowerUp_MoonGravity 		|| !GameManager.manager.chickenController.moonGravity_IsInfinite		) ) ) &&
																																											!listOfPatternToSpawn.Contains( weightedPattern.levelPatternConfig ) ).ToList();


						if( weightedList.Count > 0 )
						{
								float sumWeight			=	0;
								for( int i = 0 ; i < weightedList.Count ; i++ )
								{
										sumWeight			+=	weightedList[ i ].weight;
								}

								// Subtracts weights in order until rand falls below one; with
								// weights 5, 10 and 35 (sum 50) and rand 12, 12 minus 5 leaves 7,
								// which is under 10, so the second config is picked.
								float rand				=	Random.value * sumWeight;

								LevelPatternConfig 	levelPatternConfigFinal				=	null;
								for( int j = 0 ; j < weightedList.Count && levelPatternConfigFinal == null ; j++ )
								{
										WeightedLevelPatternConfiguration		weightedPattern		=	weightedList[ j ];
										if( rand		<		weightedPattern.weight )
										{
												levelPatternConfigFinal						=	weightedPattern.levelPatternConfig;
										}
										else
										{
												rand										-=	weightedPattern.weight;
										}
								}

								// Random.value can return exactly 1, making rand equal the sum
								// with nothing picked; the last candidate is used then.
								if( levelPatternConfigFinal == null )
								{
										levelPatternConfigFinal		=		weightedList.Last().levelPatternConfig;
								}



								listOfPatternToSpawn.Add( levelPatternConfigFinal );
						}
						else break;

				}
		}

		/// <summary>
		/// Measures distance from the end of the first instance and spawns until the last instance
		/// reaches that x and is a respawn pattern. It returns that instance and spawns one more
		/// after it; with the first end at 20 and distance 100, the returned pattern ends at 120 or
		/// beyond.
		/// </summary>
		public LevelPattern ForcePatternSpawnForDistance( float distance )
		{
				LevelPattern		res							=	patternInstances[ 0 ];
				float 				playerPosition				=	res.endPosition.x + distance;

				while( patternInstances[ patternInstances.Count - 1 ].endPosition.x < playerPosition
									||	patternInstances[ patternInstances.Count -1 ].patternName != levelPatternConfigsLoaded[ patternConfigForRespawn.patternConfigIndex ].name )
				{
						SpawnNextPattern();
				}

				res			=	patternInstances[ patternInstances.Count - 1 ];

				SpawnNextPattern();

				return res;
		}

		/// <summary>
		/// Sums durations cumulatively, with tutorial time added to level 0, and clamps to the last
		/// level. With durations 30, 40 and 50, tutorial 10 and elapsed 75, level 0 ends at 40 and
		/// level 1 at 80, so the result is 1.
		/// </summary>
		int GetCurrentLevelIndex()
		{
				int 				levelIndex			=	0;
				float 				levelDuration		=	tutorialExtraTimeForFirstLevel;
				float 				currentDuration		=	GameManager.manager.GetElapsedTime();

				levelDuration					+=	levelConfigs[ levelIndex ].duration;
				while( currentDuration > levelDuration && levelIndex < levelConfigs.Length - 1 )
				{
						levelIndex++;
						levelDuration				+=	levelConfigs[ levelIndex ].duration;
				}

				if( levelIndex >= levelConfigs.Length )
				{
						levelIndex			=		levelConfigs.Length - 1;
				}

				return levelIndex;
		}

		/// <summary>
		/// Excludes tutorial extra time; level 2 with durations 30 and 40 starts at 70.
		/// </summary>
		public float GetStartDurationForLevel( int levelIndex )
		{
				int 				index					=		0;
				float 				levelDurationTotal		=		0;
				while( index < levelIndex )
				{
						levelDurationTotal							+=		levelConfigs[ index ].duration;
						index++;
				}
				return levelDurationTotal;
		}

		public void ForceUpdateOfCurrentLevelIndex()
		{
				currentLevelIndex			=		GetCurrentLevelIndex();
		}

		/// <summary>
		/// Its contains flags drive the candidate filter in FillListOfPatternToSpawn.
		/// </summary>
		[System.Serializable]
		public class LevelPatternConfig
		{
				public string 				name;
				public Vector3				endPatternLocalPosition;

				public bool					containsDiplo;
				public bool					containsPtero;
				public bool					containsTRex;
				public bool					containsPowerUp;
				public bool					containsPowerUp_Chickenator;
				public bool					containsPowerUp_MagneticChicken;
				public bool					containsPowerUp_MoonGravity;

				public List<LevelPatternConfigElement> 			elements				=		new List<LevelPatternConfigElement>();
		}

		[System.Serializable]
		public class LevelPatternConfigElement
		{
				public string name;
				public string ID;

				public Vector3 localPosition		=		Vector3.zero;
				public Vector3 localEulerAngles		=		Vector3.zero;
				public Vector3 localScale			=		Vector3.one;

				/// <summary>
				/// Built lazily from parametersInInspector; Dictionary.Add throws if two entries
				/// share a name.
				/// </summary>
				private	Dictionary<string , string> _parameters = null;

				public bool useApparitionChance;
				public float percentOfApparitionChance;

				public List<DictionaryEntry> parametersInInspector;

				[System.Serializable]
				public class DictionaryEntry
				{
						public string			name;
						public string			val;

						public DictionaryEntry( string _name , string _val)
						{
								name		=		_name;
								val			=		_val;
						}
				}

				/// <summary>
				/// Once built, later edits to parametersInInspector are not seen until the setter
				/// runs; the setter keeps the given dictionary and rewrites the list from its keys.
				/// </summary>
				public Dictionary<string , string> parameters
				{
						get
						{
								if( _parameters == null )
								{
										_parameters = new Dictionary<string , string>();
										if(parametersInInspector == null)
										{
												parametersInInspector = new List<DictionaryEntry>();
										}
										for( int i = 0 ; i < parametersInInspector.Count ; i++ )
										{
												DictionaryEntry entry = parametersInInspector[ i ];
												_parameters.Add( entry.name , entry.val );
										}
								}

								return _parameters;
						}
						set
						{
								_parameters = value;

								if(parametersInInspector == null)
								{
										parametersInInspector = new List<DictionaryEntry>();
								}
								parametersInInspector.Clear();

								List<string> keysList = _parameters.Keys.ToList();
								for( int i = 0 ; i < keysList.Count ; i++ )
								{
										string key = keysList[ i ];
										parametersInInspector.Add( new DictionaryEntry( key , _parameters[ key ] ) );
								}
						}
				}
		}

		[System.Serializable]
		public class LevelConfig
		{
				public string name;
				public string environmentName;
				public float duration;
				public List<LevelConfigPattern> levelConfigPatterns;

				public LevelConfig()
				{
						name								=		string.Empty;
						environmentName 					=		string.Empty;
						duration							=		10.0f;
						levelConfigPatterns					=		new List<LevelConfigPattern>();
				}

				public LevelConfig( LevelConfig original )
				{
						name								=		original.name;
						environmentName						=		original.environmentName;
						duration							=		original.duration;
						levelConfigPatterns					=		new List<LevelConfigPattern>( original.levelConfigPatterns.Count );
						for( int i = 0 ; i < original.levelConfigPatterns.Count ; i++ )
						{
								levelConfigPatterns.Add( new LevelConfigPattern( original.levelConfigPatterns[ i ] ) );
						}
				}
		}

		[System.Serializable]
		public class LevelConfigPattern
		{
				/// <summary>
				/// Default weight is 1, which the parameterless and two-argument constructors both
				/// use.
				/// </summary>
				public LevelConfigPattern() : this( string.Empty , 0 , 1 ) {}

				public LevelConfigPattern( string _patternName , int _patternConfigIndex ) : this( _patternName , _patternConfigIndex , 1 ) {}

				public LevelConfigPattern( LevelConfigPattern original ) : this( original.patternName , original.patternConfigIndex , original.weight ) {}

				public LevelConfigPattern( string _patternName , int _patternConfigIndex , int _weight )
				{
						patternName			=		_patternName;
						patternConfigIndex	=		_patternConfigIndex;
						weight				=		_weight;
				}

				/// <summary>
				/// Stored name, kept so the index can be recovered by ReloadIndexFromPatternName
				/// when the loaded list changes order.
				/// </summary>
				private string		patternName;

				public int			patternConfigIndex;

				public int			weight;

				/// <summary>
				/// Returns an empty string when the index is outside the loaded list.
				/// </summary>
				public string GetPatternNameFromIndex()
				{
						return (	0 <= patternConfigIndex && patternConfigIndex < LevelPatternManager.manager.levelPatternConfigsLoaded.Count ?
										LevelPatternManager.manager.levelPatternConfigsLoaded [ patternConfigIndex ].name :
										string.Empty );
				}

				public void SavePatternNameFromIndex()
				{
						patternName        =   GetPatternNameFromIndex();
				}

				public void ReloadIndexFromPatternName( string newPatternName )
				{
						patternName = newPatternName;
						ReloadIndexFromPatternName();
				}

				public void ReloadIndexFromPatternName()
				{
						// An unknown name falls back to index 0 after logging a warning.
						patternConfigIndex   		= 		LevelPatternManager.manager.GetPatternIndexWithName( patternName );
						if( patternConfigIndex < 0 )
						{
								Debug.LogWarning( "Index not found for pattern name " + patternName );
								patternConfigIndex  = 0;
						}
				}
		}

		[System.Serializable]
		public class SpawnDemandFlag
		{
				[HideInInspector]
				public bool 		shouldSpawn;
				[HideInInspector]
				public int			numberOfInstance;
				public string[] 	patternElementCodes;
		}

		/// <summary>
		/// Set only in Awake; stays null until a manager has run its Awake.
		/// </summary>
		public static LevelPatternManager manager
		{
				get
				{
						return 		_manager;
				}
				private set
				{
						_manager	=	value;
				}
		}
}
