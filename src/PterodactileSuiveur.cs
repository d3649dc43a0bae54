/*
 * Runs a pooled flying enemy that is parented to the chicken camera and tracks the chicken in
 * camera space. Entering the announce trigger starts the arrival animation. After that the
 * creature follows the chicken's camera-space x and y. When the chicken enters one of the attack
 * triggers built in LoadParameters while the creature is following, the attack coroutine starts,
 * and the kill zone acts only during that ATTACK state. ManualUpdate is hooked to
 * GameManager.onUpdate between Activate and Desactivate; it drives the follow lerp and starts the
 * fly-away. Init must run before Activate, because Activate uses the game object and animation
 * states that Init caches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;


public class PterodactileSuiveur : PoolableObject
{	
	/// <summary>
	/// NONE holds before the announce and again after the fly-away ends. ManualUpdate only leaves
	/// FOLLOWING, so ARRIVAL, ATTACK and FLY_AWAY run until their coroutines finish.
	/// </summary>
	public enum PterodactileSuiveurState
	{
		NONE,
		ARRIVAL,
		FOLLOWING,
		ATTACK,
		FLY_AWAY
	};
	
	public ColliderMessageDelegate annonceTrigger;
	public ColliderMessageDelegate missionTrigger_onPteroHead;
	/// <summary>
	/// Reset in Activate, so the announce can start at most once per activation.
	/// </summary>
	private bool annonceTriggered;
	//
	public float followingTimeDuringAttack;
	/// <summary>
	/// Filled by LoadParameters with pooled collider instances. Its count is how many chicken
	/// entries attackCounter must reach before fly-away. With an empty list that count is zero, so
	/// fly-away begins as soon as FOLLOWING is reached.
	/// </summary>
	public List<ColliderMessageDelegate> pterodactileTriggers;
	public Transform pterodactileTransform;
	private GameObject pterodactileGameObject;
	public Projector pterodactileProjector;
	public Animation pterodactileAnimation;
	public AnimationClip pterodactileAnimationClipArrival;
	public AnimationClip pterodactileAnimationClipFollowing;
	public AnimationClip pterodactileAnimationClipAttack;
	public AnimationClip pterodactileAnimationClipLastAttack;
	public AnimationState pterodactileAnimationStateArrival;
	public AnimationState pterodactileAnimationStateFollowing;
	public AnimationState pterodactileAnimationStateAttack;
	public AnimationState pterodactileAnimationStateLastAttack;
	public ColliderMessageDelegate triggerKillZone;
	/// <summary>
	/// Multiplied by Time.deltaTime to give the Lerp factor. At 1.0 and 60 fps the creature closes
	/// about 1/60 of the remaining gap each frame.
	/// </summary>
	public float pterodactileFollowingLerp = 1.0f;
	public float animationSpeedRelativeToMaxChickenSpeed = 1.0f;
	private bool shouldFlyAway;
	private bool shouldFollow;
	/// <summary>
	/// Chicken position in camera local space. It is refreshed only while shouldFollow is true or
	/// the chicken is dead, so it stays frozen during the attack's non-following window.
	/// </summary>
	private Vector3 chickenPositionRelativeToCamera;
	/// <summary>
	/// Counts every chicken entry into any attack trigger, including entries made outside
	/// FOLLOWING.
	/// </summary>
	private int attackCounter;
	//
	private readonly float timeToLerpWhenAttack = 2.5f;
	//
	private PterodactileSuiveurState currentState;
    //
    public AudioSourceHelper aSH_Wings;
    public AudioSourceHelper aSH_Shout;
    public AudioSourceHelper aSH_Passage;
    public AudioSourceHelper aSH_Attack;
    //
    public bool shouldKillPoulet = true;
    public bool shouldKillPoussins = true;
    public bool shouldDestroyDestructibles = true;
    public bool shouldOnlyDamageArmoredPoulet = true;
    //
    public List<EventOnAnimationClipHelper.EventOnAnimClip> eventsOnAnimation;
    //
    public string particlesOnGroundForAttack_CodeName;
    /// <summary>
    /// Cleared at the start of each attack, so PlaySound_Wings spawns the ground particles at most
    /// once per attack.
    /// </summary>
    private bool particlesOnGroundForAttack_HasBeenSpawn;
    //
    public string markerForAttack_CodeName;
    /// <summary>
    /// Its world position is where PlaySound_Attack spawns the attack marker.
    /// </summary>
    public Transform hauteurClaquementSpawnPlaceholder;
	

	/// <summary>
	/// Subscribes the three trigger handlers, caches the creature's game object and makes sure each
	/// of the four clips has an animation state. These subscriptions stay in place through every
	/// later Activate and Desactivate.
	/// </summary>
	public override void Init(string __gameObjectReferencedName)
	{
		base.Init(__gameObjectReferencedName);
		//
		if (annonceTrigger == null)
		{
			Debug.LogError("PterodactileSuiveur has no annonceTrigger");
		}
		else
		{
			annonceTrigger.onTriggerEnterDelegate += OnAnnonceTriggerEnter;
		}
		//
		if (missionTrigger_onPteroHead == null)
		{
			Debug.LogError("PterodactileSuiveur has no missionTrigger_onPteroHead");
		}
		else
		{
			missionTrigger_onPteroHead.onTriggerEnterDelegate += OnMissionTriggerEnter;
		}
		//
		if (triggerKillZone == null)
		{
			Debug.LogError("PterodactileSuiveur has no triggerKillZone");
		}
		else
		{
			triggerKillZone.onTriggerEnterDelegate += OnKillZoneTriggerEnter;
		}
		//
		pterodactileGameObject = pterodactileTransform.gameObject;
		//
		pterodactileAnimationStateArrival = pterodactileAnimation[pterodactileAnimationClipArrival.name];
		if (pterodactileAnimationStateArrival == null)
		{
			pterodactileAnimation.AddClip(pterodactileAnimationClipArrival, pterodactileAnimationClipArrival.name);
			pterodactileAnimationStateArrival = pterodactileAnimation[pterodactileAnimationClipArrival.name];
		}
		pterodactileAnimationStateFollowing = pterodactileAnimation[pterodactileAnimationClipFollowing.name];
		if (pterodactileAnimationStateFollowing == null)
		{
			pterodactileAnimation.AddClip(pterodactileAnimationClipFollowing, pterodactileAnimationClipFollowing.name);
			pterodactileAnimationStateFollowing = pterodactileAnimation[pterodactileAnimationClipFollowing.name];
		}
		pterodactileAnimationStateAttack = pterodactileAnimation[pterodactileAnimationClipAttack.name];
		if (pterodactileAnimationStateAttack == null)
		{
			pterodactileAnimation.AddClip(pterodactileAnimationClipAttack, pterodactileAnimationClipAttack.name);
			pterodactileAnimationStateAttack = pterodactileAnimation[pterodactileAnimationClipAttack.name];
		}
		pterodactileAnimationStateLastAttack = pterodactileAnimation[pterodactileAnimationClipLastAttack.name];
		if (pterodactileAnimationStateLastAttack == null)
		{
			pterodactileAnimation.AddClip(pterodactileAnimationClipLastAttack, pterodactileAnimationClipLastAttack.name);
			pterodactileAnimationStateLastAttack = pterodactileAnimation[pterodactileAnimationClipLastAttack.name];
		}
		//
		InitAnimationEvents();
	}

	public override void Activate()
	{
		base.Activate();
		//
		annonceTriggered = false;
		//
		pterodactileGameObject.SetActive(false);
		//
		pterodactileProjector.enabled = false;
		//
		pterodactileTransform.parent = GameManager.manager.chickenCamera._transform;
		//
		pterodactileAnimationStateArrival.speed = animationSpeedRelativeToMaxChickenSpeed * ChickenParameters.manager.maxSpeedForChicken;
		pterodactileAnimationStateFollowing.speed = animationSpeedRelativeToMaxChickenSpeed * ChickenParameters.manager.maxSpeedForChicken;
		pterodactileAnimationStateAttack.speed = animationSpeedRelativeToMaxChickenSpeed * ChickenParameters.manager.maxSpeedForChicken;
		pterodactileAnimationStateLastAttack.speed = animationSpeedRelativeToMaxChickenSpeed * ChickenParameters.manager.maxSpeedForChicken;
		//
		currentState = PterodactileSuiveurState.NONE;
		attackCounter = 0;
		//
		shouldFlyAway = false;
		//
		LevelPatternManager.manager.NotifyPteroSpawn();
		//
		GameManager.manager.onUpdate += ManualUpdate;
	}
	
	public override void Desactivate()
	{
		// Removed first, so ManualUpdate never runs while the state below is torn down.
		GameManager.manager.onUpdate -= ManualUpdate;
		//
		LevelPatternManager.manager.NotifyPteroDisparition();
		//
		StopCoroutine("AnnonceMovement");
		StopCoroutine("PterodactileAttack");
		StopCoroutine("PterodactileFlyAway");
		//
		pterodactileGameObject.SetActive(false);
		//
		pterodactileProjector.enabled = false;
		//
		for (int i = 0; i < pterodactileTriggers.Count; i++)
		{
			ColliderMessageDelegate pterodactileTrigger = pterodactileTriggers[i];
			pterodactileTrigger.onTriggerEnterDelegate -= OnPterodactileTriggerEnter;
			GameObjectPoolManager.manager.DestroyGameObject(pterodactileTrigger.gameObject);
		}
		pterodactileTriggers.Clear();
		//
		pterodactileTransform.parent = _transform;
		//
		currentState = PterodactileSuiveurState.NONE;
		attackCounter = 0;
		//
		base.Desactivate();
	}



	/// <summary>
	/// Builds one pooled COLLIDER_DELEGATE under this transform for each index from 0 to
	/// numberOfAttackTriggers − 1 that has X, Y and Z keys. An index missing any of the three is
	/// skipped with a warning, which leaves fewer triggers. Floats are parsed with the invariant
	/// culture to match SaveParameters. For example, numberOfAttackTriggers "1" with
	/// localPositionX_0 "0.5", Y_0 "0" and Z_0 "3" gives one trigger at (0.5, 0, 3).
	/// </summary>
	public override void LoadParameters(Dictionary<string, string> parameters)
	{
		base.LoadParameters(parameters);
		//
		if (parameters.ContainsKey("numberOfAttackTriggers"))
		{
			int numberOfAttackTriggers = int.Parse(parameters["numberOfAttackTriggers"]);
			for (int i = 0; i < numberOfAttackTriggers; i++)
			{
				if (parameters.ContainsKey("localPositionX_" + i.ToString())
				    && parameters.ContainsKey("localPositionY_" + i.ToString())
				    && parameters.ContainsKey("localPositionZ_" + i.ToString()))
				{
					Vector3 localPosition = new Vector3(
						float.Parse(parameters["localPositionX_" + i.ToString()], CultureInfo.InvariantCulture),
						float.Parse(parameters["localPositionY_" + i.ToString()], CultureInfo.InvariantCulture),
						float.Parse(parameters["localPositionZ_" + i.ToString()], CultureInfo.InvariantCulture));
					//
					GameObject go = GameObjectPoolManager.manager.CreateNewInstanceOf("COLLIDER_DELEGATE", localPosition, _transform);
					//
					if (parameters.ContainsKey("name_" + i.ToString()))
					{
						go.name = parameters["name_" + i.ToString()];
					}
					else
					{
						go.name = "COLLIDER_DELEGATE_" + i.ToString();
					}
					//
					ColliderMessageDelegate pterodactileTrigger = go.GetComponent<ColliderMessageDelegate>();
					pterodactileTrigger.onTriggerEnterDelegate += OnPterodactileTriggerEnter;
					pterodactileTriggers.Add(pterodactileTrigger);
				}
				else
				{
					Debug.LogWarning("No localPosition _" + i.ToString() + " for component");
				}
			}
		}
		else
		{
			Debug.LogWarning("No numberOfAttackTriggers for component");
		}
	}
	
	/// <summary>
	/// Writes the count, then name_i and localPositionX_i, Y_i and Z_i for each trigger. These are
	/// the keys LoadParameters reads back.
	/// </summary>
	public override Dictionary<string, string> SaveParameters()
	{
		Dictionary<string, string> parameters = base.SaveParameters();
		//
		parameters.Add("numberOfAttackTriggers", pterodactileTriggers.Count.ToString());
		//
		for (int i = 0; i < pterodactileTriggers.Count; i++)
		{
			ColliderMessageDelegate pterodactileTrigger = pterodactileTriggers[i];
			//
			parameters.Add("name_" + i.ToString(), pterodactileTrigger.gameObject.name);
			parameters.Add("localPositionX_" + i.ToString(), pterodactileTrigger.transform.localPosition.x.ToString(CultureInfo.InvariantCulture));
			parameters.Add("localPositionY_" + i.ToString(), pterodactileTrigger.transform.localPosition.y.ToString(CultureInfo.InvariantCulture));
			parameters.Add("localPositionZ_" + i.ToString(), pterodactileTrigger.transform.localPosition.z.ToString(CultureInfo.InvariantCulture));
		}
		//
		return parameters;
	}

    /// <summary>
    /// Static, so only the first InitAnimationEvents call across all instances passes true. Every
    /// later call passes false.
    /// </summary>
    private static bool shouldAddEventToAnimationClip = true;

    /// <summary>
    /// Adds a relay component to the Animation's game object and routes its four callbacks to the
    /// sound handlers. It then registers each configured event on the clip of the state named by
    /// clipName.
    /// </summary>
    private void InitAnimationEvents()
    {
        //
        PterodactileSuiveur_AnimationEventRelay animationRelay = pterodactileAnimation.gameObject.AddComponent<PterodactileSuiveur_AnimationEventRelay>();
        animationRelay.onWings += PlaySound_Wings;
        animationRelay.onShout += PlaySound_Shout;
        animationRelay.onPassage += PlaySound_Passage;
        animationRelay.onAttack += PlaySound_Attack;
        //
        for (int i = 0; i < eventsOnAnimation.Count; i++)
        {
            EventOnAnimationClipHelper.EventOnAnimClip eventOnAnimation = eventsOnAnimation[i];
            EventOnAnimationClipHelper.AddEventOnAnimation(pterodactileAnimation[eventOnAnimation.clipName].clip, eventOnAnimation, shouldAddEventToAnimationClip);
        }
        shouldAddEventToAnimationClip = false;
    }

    /// <summary>
    /// Besides the wing sound, this is where the ground particles are spawned during an attack.
    /// They go at the creature's local position under the camera.
    /// </summary>
    private void PlaySound_Wings()
    {
        aSH_Wings.PlayAudioClip(SoundLibraryForMainGame.manager.ptero_Wings.GetRandomClip());
        //
        if (!particlesOnGroundForAttack_HasBeenSpawn && currentState == PterodactileSuiveurState.ATTACK && !string.IsNullOrEmpty(particlesOnGroundForAttack_CodeName))
        {
            particlesOnGroundForAttack_HasBeenSpawn = true;
            GameObjectPoolManager.manager.CreateNewInstanceOf(particlesOnGroundForAttack_CodeName, pterodactileTransform.localPosition, Vector3.zero, Vector3.one, pterodactileTransform.parent);
        }
    }

    private void PlaySound_Shout()
    {
        aSH_Shout.PlayAudioClip(SoundLibraryForMainGame.manager.ptero_Shout.GetRandomClip());
    }

    private void PlaySound_Passage()
    {
        aSH_Passage.PlayAudioClip(SoundLibraryForMainGame.manager.ptero_Passage.GetRandomClip());
    }

    /// <summary>
    /// Plays the attack sound and, when a marker code name is set, spawns the marker at the
    /// placeholder's world position.
    /// </summary>
    private void PlaySound_Attack()
    {
        aSH_Attack.PlayAudioClip(SoundLibraryForMainGame.manager.ptero_Attack.GetRandomClip());
        if (!string.IsNullOrEmpty(markerForAttack_CodeName))
        {
            GameObjectPoolManager.manager.CreateNewInstanceOf(markerForAttack_CodeName, hauteurClaquementSpawnPlaceholder.position);
        }
    }



    /// <summary>
    /// Only the chicken's own trigger collider counts, and only while the state is NONE.
    /// </summary>
    private void OnAnnonceTriggerEnter(Collider other)
	{
		if (annonceTriggered == false && other == GameManager.manager.chickenTriggerCollider && currentState == PterodactileSuiveurState.NONE)
		{
			annonceTriggered = true;
			StartAnnonceMovement();
		}
    }

    /// <summary>
    /// Records a jump over the head only while the creature is attacking.
    /// </summary>
    private void OnMissionTriggerEnter(Collider other)
    {
        //
        if (currentState == PterodactileSuiveurState.ATTACK && other == GameManager.manager.chickenTriggerCollider && StatisticsManager.manager != null)
        {
            StatisticsManager.manager.JumOverPterusHead();
        }
    }
	
	/// <summary>
	/// Ignores everything outside ATTACK. The chicken, chick and destructible checks are
	/// independent, so one collider can match more than one of them.
	/// </summary>
	private void OnKillZoneTriggerEnter(Collider other)
	{
		//
		if (currentState != PterodactileSuiveurState.ATTACK)
		{
			return;
		}
		//
        if (shouldKillPoulet && (other == GameManager.manager.chickenTriggerCollider))
		{
            // In the armored mode, statistics and the death log are sent only when chickenator is
            // inactive. The kill call that handles armor runs in both cases.
            if (shouldOnlyDamageArmoredPoulet)
            {
                if (GameManager.manager.chickenController.chickenator_IsActive == false)
                {
					//
					if (StatisticsManager.manager != null)
					{
						StatisticsManager.manager.ChickenDied_ByPterodactile();
					}
                    //
                    if (FlurryCustomManager.manager != null)
                    {
                        FlurryCustomManager.manager.LogChickenDeath("CHICKEN_KILLED_BY_PTERODACTILE",
                                                                    GameManager.manager.distanceReached, ChickenParameters.manager.speedMultiplier,
                                                                    LevelPatternManager.manager.currentLevelPatternName, LevelPatternManager.manager.currentLevelIndex);
                    }
					//
					if (GameManager.manager.chickenController.slowerDownDetector.isDetecting && StatisticsManager.manager != null)
					{
						StatisticsManager.manager.ChickenEatenInMud();
					}
                }
                //
                GameManager.manager.KillChickenPossiblyArmoredButNotPoussins();
            }
            else
            {
				//
				if (StatisticsManager.manager != null)
				{
					StatisticsManager.manager.ChickenDied_ByPterodactile();
				}
                //
                if (FlurryCustomManager.manager != null)
                {
                    FlurryCustomManager.manager.LogChickenDeath("CHICKEN_KILLED_BY_PTERODACTILE",
                                                                GameManager.manager.distanceReached, ChickenParameters.manager.speedMultiplier,
                                                                LevelPatternManager.manager.currentLevelPatternName, LevelPatternManager.manager.currentLevelIndex);
                }
				//
				if (GameManager.manager.chickenController.slowerDownDetector.isDetecting && StatisticsManager.manager != null)
				{
					StatisticsManager.manager.ChickenEatenInMud();
				}
                //
                GameManager.manager.KillChickenButNotPoussins();
            }
        }
        //
        if (shouldKillPoussins && LayerLibraryForMainGame.manager.poussinsLayer.Contains(other))
        {
            PoussinsManager.manager.KillPoussin(other.gameObject);
        }
		//
        if (shouldDestroyDestructibles && LayerLibraryForMainGame.manager.destructibleLayer.Contains(other))
		{
			// A collider on the destructible layer without a Destructible component is only
			// reported as an error.
			Destructible destructible = Destructible.GetComponentIn(other.gameObject);
			if (destructible != null)
			{
				destructible.SimulateDestruction();
			}
			else
			{
				Debug.LogError("Try to destroy " + other.gameObject.name + " but has no component Destructible");
			}
		}
	}
	
	
	
	
	private void StartAnnonceMovement()
	{
		StartCoroutine("AnnonceMovement");
	}
	
	/// <summary>
	/// Snaps x and y onto the chicken while keeping the current z. It then waits for the arrival
	/// clip to stop before switching to FOLLOWING. shouldFollow is already true, so ManualUpdate
	/// keeps lerping during the arrival too.
	/// </summary>
	public IEnumerator AnnonceMovement()
	{
		currentState = PterodactileSuiveurState.ARRIVAL;
		//
		shouldFollow = true;
		shouldFlyAway = false;
		//
		pterodactileGameObject.SetActive(true);
		//
		chickenPositionRelativeToCamera = GameManager.manager.chickenCamera._transform.InverseTransformPoint(GameManager.manager.pouletTransform.position);
		Vector3 newLocalPosition = pterodactileTransform.localPosition;
		newLocalPosition.x = chickenPositionRelativeToCamera.x;
		newLocalPosition.y = chickenPositionRelativeToCamera.y;
		pterodactileTransform.localPosition = newLocalPosition;
		//
		pterodactileAnimation.Play(pterodactileAnimationClipArrival.name);
		while (pterodactileAnimation.IsPlaying(pterodactileAnimationClipArrival.name))
		{
			yield return null;
		}
		
		pterodactileAnimation.Play(pterodactileAnimationClipFollowing.name);
		currentState = PterodactileSuiveurState.FOLLOWING;
		//
		pterodactileProjector.enabled = true;
		//
		shouldFollow = true;
	}


	/// <summary>
	/// The counter rises on every chicken entry, but an attack starts only from FOLLOWING. Entries
	/// made during an attack still count toward fly-away.
	/// </summary>
	private void OnPterodactileTriggerEnter (Collider other)
	{
		//
		if (other == GameManager.manager.chickenTriggerCollider)
		{
			attackCounter++;
			//
			if (currentState == PterodactileSuiveurState.FOLLOWING)
			{
                currentState = PterodactileSuiveurState.ATTACK;
                particlesOnGroundForAttack_HasBeenSpawn = false;
				StartPterodactileAttack();
			}
		}
	}
	
	private void StartPterodactileAttack()
	{
		StartCoroutine("PterodactileAttack");
	}
	
	/// <summary>
	/// The creature first keeps following for followingTimeDuringAttack / horizontalNormalSpeed
	/// seconds; for example 5 / 10 gives 0.5 s. It then stops following until the clip time reaches
	/// 2.5 s or the clip ends. After that it follows again until the clip finishes and returns to
	/// FOLLOWING.
	/// </summary>
	public IEnumerator PterodactileAttack()
	{
		pterodactileAnimation.CrossFade(pterodactileAnimationClipAttack.name);
		//
		if (followingTimeDuringAttack > 0.0f && pterodactileAnimationStateAttack.speed > 0.0f)
		{
			yield return new WaitForSeconds(followingTimeDuringAttack / ChickenParameters.manager.horizontalNormalSpeed);
		}
		//
		shouldFollow = false;
		while (pterodactileAnimation.IsPlaying(pterodactileAnimationClipAttack.name) && pterodactileAnimation[pterodactileAnimationClipAttack.name].time < timeToLerpWhenAttack)
		{
			yield return null;
		}
		//
		shouldFollow = true;
		while (pterodactileAnimation.IsPlaying(pterodactileAnimationClipAttack.name))
		{
			yield return null;
		}
		//
		pterodactileAnimation.Play(pterodactileAnimationClipFollowing.name);
		currentState = PterodactileSuiveurState.FOLLOWING;
	}
	
	
	
	private void StartPterodactileFlyAway()
	{
		StartCoroutine("PterodactileFlyAway");
	}
	
	/// <summary>
	/// Plays the last-attack clip to its end, then sets NONE and hides the creature.
	/// annonceTriggered stays true, so it does not return in this activation.
	/// </summary>
	public IEnumerator PterodactileFlyAway()
	{
		pterodactileAnimation.CrossFade(pterodactileAnimationClipLastAttack.name);
		while (pterodactileAnimation.IsPlaying(pterodactileAnimationClipLastAttack.name))
		{
			yield return null;
		}
		//
		currentState = PterodactileSuiveurState.NONE;
		//
		pterodactileGameObject.SetActive(false);
	}
	
	/// <summary>
	/// Each frame the method does four things in order: refresh the target, decide on fly-away,
	/// leave FOLLOWING if needed, then lerp. Fly-away is decided when the chicken is dead or
	/// attackCounter has reached the trigger count. Because only FOLLOWING is left here, arrival
	/// and attacks always finish first.
	/// </summary>
	public void ManualUpdate()
	{
		if (shouldFollow || GameManager.manager.IsChickenDead())
		{
			chickenPositionRelativeToCamera = GameManager.manager.chickenCamera._transform.InverseTransformPoint(GameManager.manager.pouletTransform.position);
		}
		//
		if (GameManager.manager.IsChickenDead() || attackCounter >= pterodactileTriggers.Count)
		{
			shouldFlyAway = true;
		}
		//
		if (currentState == PterodactileSuiveurState.FOLLOWING)
		{
			// Active stinking mud also forces the fly-away. It records both the repulse and a
			// survival. Reaching the attack count records a survival only, and a dead chicken
			// records neither.
			if (shouldFlyAway || GameManager.manager.chickenController.stinkingMud_IsActive)
			{
				if (GameManager.manager.chickenController.stinkingMud_IsActive)
				{
					if (StatisticsManager.manager != null)
					{
						StatisticsManager.manager.ChickenRepulseWithStink();
						StatisticsManager.manager.SurvivePterodactile();
					}
				}
				//
				else if (attackCounter >= pterodactileTriggers.Count)
				{
					if (StatisticsManager.manager != null)
					{
						StatisticsManager.manager.SurvivePterodactile();
					}
				}
				//
				shouldFollow = false;
				currentState = PterodactileSuiveurState.FLY_AWAY;
				StartPterodactileFlyAway();
			}
		}
		//
		if (currentState != PterodactileSuiveurState.NONE && shouldFollow)
		{
			Vector3 targetPosition = pterodactileTransform.localPosition;
			targetPosition.x = chickenPositionRelativeToCamera.x;
			targetPosition.y = chickenPositionRelativeToCamera.y;
			//
			pterodactileTransform.localPosition = Vector3.Lerp(pterodactileTransform.localPosition,
			                                                   targetPosition,
			                                                   pterodactileFollowingLerp * Time.deltaTime);
		}
	}
}
