/*
 * Drives a pooled T-Rex through a chase sequence: a trigger wakes it, it runs in to catch up with
 * the camera, then chases the chicken, and it either eats the chicken, crushes it, or gives up and
 * slows to a stop. ManualUpdate runs every frame only between Activate and Desactivate, and moves
 * an invisible target transform at the phase's speed while the visible model lerps behind it.
 * Collider callbacks and the frame update share currentTRexPhase, each one moving it forward. Init
 * must run once before Activate, because it builds the target transform, the mixed animation
 * states and the sound events that the rest of the class uses.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

public class TRex : PoolableObject
{
    /// <summary>
    /// Phases normally go NONE, ANNONCE_START, POURSUITE_START, POURSUITE, then MANGER_POULET or
    /// DISPARITION; stinking mud, the crush trigger or the end-of-chase trigger can jump straight
    /// to DISPARITION.
    /// </summary>
    public enum TRexPhase
    {
        NONE,
        ANNONCE_START,
        POURSUITE_START,
        POURSUITE,
        MANGER_POULET,
        DISPARITION
    };

    /// <summary>
    /// Horizontal distance used only for the statistic of how long the chicken stays close in front
    /// of the chasing T-Rex.
    /// </summary>
    private const float distanceNearFromTRex = 10.0f;

    public List<Transform> transformsForMixing;
    public float eatChickenLimitY = 5.0f;
    public float startAnnonceMargin = 1.0f;

    public float tRexTransformPositionLerp = 20.0f;
    public float speedStartAnnonceRelativeToMax = 1.5f;
    public float lerpFromStartToAnnonce = 1.0f;

    public float lerpAnnonceToPoursuite = 1.0f;
    public float speedPoursuiteRelativeToMax = 0.9f;

    public float lerpPoursuiteToDisparition = 1.0f;
    public float speedDisparitionRelativeToNormal = 0.7f;

    public ColliderMessageDelegate triggerAnnonce;
    [NonSerialized]
    private Transform _triggerAnnonceTransform = null;
    private Transform triggerAnnonceTransform
    {
        // Caches the trigger's transform on first access, so triggerAnnonce must be assigned
        // before this is read. The other lazy properties below work the same way.
        get { if (_triggerAnnonceTransform == null){ _triggerAnnonceTransform = triggerAnnonce.transform; } return _triggerAnnonceTransform; }
    }

    public ColliderMessageDelegate triggerAttaque;
    public ColliderMessageDelegate triggerEcrasement;
    public ColliderMessageDelegate triggerDestruction;

    public ColliderMessageDelegate triggerFinPoursuite;
    [NonSerialized]
    private Transform _triggerFinPoursuiteTransform = null;
    private Transform triggerFinPoursuiteTranform
    {
        get { if (_triggerFinPoursuiteTransform == null){ _triggerFinPoursuiteTransform = triggerFinPoursuite.transform; } return _triggerFinPoursuiteTransform; }
    }

    public GameObject tRexGameObject;
    [NonSerialized]
    private Transform _tRexTransform = null;
    public Transform tRexTransform
    {
        get { if (_tRexTransform == null){ _tRexTransform = tRexGameObject.transform; } return _tRexTransform; }
    }
    private Vector3 _firstStepTRexLocalPosition;
    public Vector3 firstStepTRexLocalPosition
    {
        get { return _firstStepTRexLocalPosition; }
    }

    private TRexPhase currentTRexPhase;
    private float currentSpeed = 0.0f;

    private Transform tRexTransformTarget;

    public Animation tRexAnimation;
    public AnimationClip annonceAnimClip;
    public AnimationClip poursuiteAnimClip;
    public AnimationClip startPoursuiteAnimClip;
    public string startPoursuiteMixedName;
    public AnimationClip attaqueAnimClip;
    public string attaqueMixedName;
    public AnimationClip disparitionAnimClip;
    public string disparitionMixedName;
    private AnimationState annonceAnimState;
    private AnimationState poursuiteAnimState;
    private AnimationState startPoursuiteAnimState;
    private AnimationState attaqueAnimState;
    private AnimationState disparitionAnimState;
    /// <summary>
    /// Animation speed is currentSpeed divided by this, so a ground speed of 10.41 plays the run
    /// clips at speed 1.
    /// </summary>
    private float animationGroundSpeed = 10.41f; //this value corresponds to speed of the animation at 0.6 speed multiplier

    /// <summary>
    /// Chicken speed captured when POURSUITE_START begins; it caps the T-Rex's speed until the
    /// start clip ends.
    /// </summary>
    private float speedForStartPoursuite = 0.0f;



    /// <summary>
    /// Set once per activation, so the "under the roaring T-Rex" statistic is reported at most
    /// once.
    /// </summary>
    private bool chickenHasBeenUnderShadow = false;
    /// <summary>
    /// Blend factor from 0 to 1 between the announce run clip and the chase run clip, advanced in
    /// ManualUpdate.
    /// </summary>
    private float poursuiteWeight;

    private bool wasChickenNearTRex = false;
    /// <summary>
    /// Seconds accumulated during the current streak of the chicken being near; it is reported and
    /// reset when the streak ends.
    /// </summary>
    private float timeChickenPassedNearTRex = 0.0f;

    ////sound
    public List<EventOnAnimationClipHelper.EventOnAnimClip> eventsOnAnimation;
    /// <summary>
    /// These entries are always added to their clips (the flag passed is true), unlike
    /// eventsOnAnimation, which depends on the static flag.
    /// </summary>
    public List<EventOnAnimationClipHelper.EventOnAnimClip> eventsOnAnimationClipWithMixedTransforms;

    public AudioSourceHelper aSH_ShoutArrival;
    public AudioSourceHelper aSH_ShoutAbandon;

    public AudioSourceHelper aSH_StepOnGround;
    public AudioSourceHelper aSH_EatChicken;
    /////

	// Use this for initialization
    public override void Init(string __gameObjectReferencedName)
    {
        base.Init(__gameObjectReferencedName);

        if (triggerAnnonce == null)
        {
            Debug.LogError("TRex has no triggerAnnonce");
        }
        else
        {
            // Each trigger handler is subscribed once here. A missing trigger only logs an error,
            // and the matching behaviour then never fires.
            triggerAnnonce.onTriggerEnterDelegate += OnAnnonceTriggerEnter;
        }

        if (triggerAttaque == null)
        {
            Debug.LogError("TRex has no triggerAttaque");
        }
        else
        {
            triggerAttaque.onTriggerEnterDelegate += OnAttaqueTriggerEnter;
            // Stay events go to the same handler, so a chicken already inside the attack trigger
            // when the phase becomes POURSUITE is still caught on a later physics step.
            triggerAttaque.onTriggerStayDelegate += OnAttaqueTriggerEnter;
        }

        if (triggerEcrasement == null)
        {
            Debug.LogError("TRex has no triggerEcrasement");
        }
        else
        {
            triggerEcrasement.onTriggerEnterDelegate += OnEcrasementTriggerEnter; 
        }

        if (triggerDestruction == null)
        {
            Debug.LogError("TRex has no triggerDestruction");
        }
        else
        {
            triggerDestruction.onTriggerEnterDelegate += OnDestructionTriggerEnter; 
        }

        if (triggerFinPoursuite == null)
        {
            Debug.LogError("TRex has no triggerFinPoursuite");
        }
        else
        {
            triggerFinPoursuite.onTriggerEnterDelegate += OnFinPoursuiteTriggerEnter;
        }

        // Creates a hidden child that copies the model's local pose. It moves at the exact
        // simulated speed while the visible model eases toward it, which smooths its motion.
        tRexTransformTarget = new GameObject().transform;
        tRexTransformTarget.parent = _transform;
        tRexTransformTarget.localPosition = tRexTransform.localPosition;
        tRexTransformTarget.localEulerAngles = tRexTransform.localEulerAngles;
        tRexTransformTarget.localScale = tRexTransform.localScale;

        currentTRexPhase = TRexPhase.NONE;
        // Local start pose that Activate restores each time the pooled object is reused.
        _firstStepTRexLocalPosition = tRexTransform.localPosition;

        tRexAnimation.Stop();
        annonceAnimState = tRexAnimation[annonceAnimClip.name];
        // The start, attack and disappear clips are built as mixed copies limited to
        // transformsForMixing, so they play on those bones over the looping run clips.
        startPoursuiteAnimState = GenerateMixingAnimation(startPoursuiteAnimClip, startPoursuiteMixedName);
        poursuiteAnimState = tRexAnimation[poursuiteAnimClip.name];
        attaqueAnimState = GenerateMixingAnimation(attaqueAnimClip, attaqueMixedName);
        disparitionAnimState = GenerateMixingAnimation(disparitionAnimClip, disparitionMixedName);
        // Both run clips stay enabled together; ManualUpdate only changes their weights and
        // speeds.
        annonceAnimState.enabled = true;
        poursuiteAnimState.enabled = true;
        tRexAnimation.wrapMode = WrapMode.Loop;
        attaqueAnimState.wrapMode = WrapMode.Once;
        startPoursuiteAnimState.wrapMode = WrapMode.Once;
        disparitionAnimState.wrapMode = WrapMode.Once;
        // Layer 100 puts the one-shot mixed clips above the run clips on layer 0, so they override
        // the mixing bones while they play.
        attaqueAnimState.layer = 100;
        startPoursuiteAnimState.layer = 100;
        disparitionAnimState.layer = 100;
        // Keeps the two layer-0 run clips in step, so blending them by weight does not
        // desynchronise the legs.
        tRexAnimation.SyncLayer(0);

        poursuiteWeight = 0.0f;

        InitAnimationEvents(tRexAnimation);
	}

	public override void Activate()
	{
        base.Activate();

        wasChickenNearTRex = false;
        timeChickenPassedNearTRex = 0.0f;

        // Resets the pose and hides the model; it only becomes visible when OnAnnonceTriggerEnter
        // starts ANNONCE_START.
        tRexTransform.localPosition = firstStepTRexLocalPosition;
        chickenHasBeenUnderShadow = false;

        tRexGameObject.SetActive(false);
        tRexTransformTarget.localPosition = tRexTransform.localPosition;
        currentTRexPhase = TRexPhase.NONE;
        tRexAnimation.Stop();
        annonceAnimState.enabled = true;
        poursuiteAnimState.enabled = true;
        // One-shot clips play at a rate scaled to the chicken's top speed; for example, a max
        // speed of 20.82 gives 20.82 / 10.41 = 2.
        startPoursuiteAnimState.speed = ChickenParameters.manager.maxSpeedForChicken / animationGroundSpeed;
        attaqueAnimState.speed = ChickenParameters.manager.maxSpeedForChicken / animationGroundSpeed;
        disparitionAnimState.speed = ChickenParameters.manager.maxSpeedForChicken / animationGroundSpeed;
        poursuiteWeight = 0.0f;

        LevelPatternManager.manager.NotifyTRexSpawn();

        // Per-frame logic runs through the game manager's update event; Desactivate removes it, so
        // the subscription never stays after the object returns to the pool.
        GameManager.manager.onUpdate += ManualUpdate;
	}

    public override void Desactivate()
    {
        GameManager.manager.onUpdate -= ManualUpdate;
        LevelPatternManager.manager.NotifyTRexDisparition();
        // Cancels a pending eat call scheduled by OnAttaqueTriggerEnter, so a recycled T-Rex
        // cannot kill the chicken later.
        CancelInvoke("DelayedEatChicken");
        currentTRexPhase = TRexPhase.NONE;
        base.Desactivate();
    }
	
	public override void LoadParameters(Dictionary<string,string> parameters)
	{
		base.LoadParameters(parameters);

		if (parameters.ContainsKey("speedPoursuiteRelativeToMax"))
		{
			// Parsing uses the invariant culture to match SaveParameters; float.Parse throws on a
			// malformed value.
			speedPoursuiteRelativeToMax = float.Parse(parameters["speedPoursuiteRelativeToMax"], CultureInfo.InvariantCulture);
		}
		else
		{
			Debug.LogWarning("No speedPoursuiteRelativeToMax for component");
		}

        //need to load triggerFinPoursuiteTranform
        if (parameters.ContainsKey("triggerFinPoursuiteTranformLocalPositionX")
            && parameters.ContainsKey("triggerFinPoursuiteTranformLocalPositionY")
                && parameters.ContainsKey("triggerFinPoursuiteTranformLocalPositionZ")
                    && parameters.ContainsKey("triggerFinPoursuiteTranformLocalEulerAnglesX")
                        && parameters.ContainsKey("triggerFinPoursuiteTranformLocalEulerAnglesY")
                            && parameters.ContainsKey("triggerFinPoursuiteTranformLocalEulerAnglesZ")
                                && parameters.ContainsKey("triggerFinPoursuiteTranformLocalScaleX")
                                    && parameters.ContainsKey("triggerFinPoursuiteTranformLocalScaleY")
                                        && parameters.ContainsKey("triggerFinPoursuiteTranformLocalScaleZ"))
        {
            triggerFinPoursuiteTranform.localPosition = new Vector3(float.Parse(parameters["triggerFinPoursuiteTranformLocalPositionX"], CultureInfo.InvariantCulture),
                                                                        float.Parse(parameters["triggerFinPoursuiteTranformLocalPositionY"], CultureInfo.InvariantCulture),
                                                                            float.Parse(parameters["triggerFinPoursuiteTranformLocalPositionZ"], CultureInfo.InvariantCulture));
            triggerFinPoursuiteTranform.localEulerAngles = new Vector3(float.Parse(parameters["triggerFinPoursuiteTranformLocalEulerAnglesX"], CultureInfo.InvariantCulture),
                                                                            float.Parse(parameters["triggerFinPoursuiteTranformLocalEulerAnglesY"], CultureInfo.InvariantCulture),
                                                                                float.Parse(parameters["triggerFinPoursuiteTranformLocalEulerAnglesZ"], CultureInfo.InvariantCulture));
            triggerFinPoursuiteTranform.localScale = new Vector3(float.Parse(parameters["triggerFinPoursuiteTranformLocalScaleX"], CultureInfo.InvariantCulture),
                                                                    float.Parse(parameters["triggerFinPoursuiteTranformLocalScaleY"], CultureInfo.InvariantCulture),
                                                                        float.Parse(parameters["triggerFinPoursuiteTranformLocalScaleZ"], CultureInfo.InvariantCulture));
        }
        else
        {
            Debug.LogWarning("No triggerFinPoursuiteTranform informations for component");
        }
	}

	public override Dictionary<string,string> SaveParameters()
	{
		Dictionary<string,string> result = base.SaveParameters();

		// Writes invariant-culture strings under the same keys that LoadParameters reads, so a
		// saved layout round-trips.
		result.Add("speedPoursuiteRelativeToMax",speedPoursuiteRelativeToMax.ToString(CultureInfo.InvariantCulture));

        //need to save triggerFinPoursuiteTranform
        result.Add("triggerFinPoursuiteTranformLocalPositionX", triggerFinPoursuiteTranform.localPosition.x.ToString(CultureInfo.InvariantCulture));
        result.Add("triggerFinPoursuiteTranformLocalPositionY", triggerFinPoursuiteTranform.localPosition.y.ToString(CultureInfo.InvariantCulture));
        result.Add("triggerFinPoursuiteTranformLocalPositionZ", triggerFinPoursuiteTranform.localPosition.z.ToString(CultureInfo.InvariantCulture));
        result.Add("triggerFinPoursuiteTranformLocalEulerAnglesX", triggerFinPoursuiteTranform.localEulerAngles.x.ToString(CultureInfo.InvariantCulture));
        result.Add("triggerFinPoursuiteTranformLocalEulerAnglesY", triggerFinPoursuiteTranform.localEulerAngles.y.ToString(CultureInfo.InvariantCulture));
        result.Add("triggerFinPoursuiteTranformLocalEulerAnglesZ", triggerFinPoursuiteTranform.localEulerAngles.z.ToString(CultureInfo.InvariantCulture));
        result.Add("triggerFinPoursuiteTranformLocalScaleX", triggerFinPoursuiteTranform.localScale.x.ToString(CultureInfo.InvariantCulture));
        result.Add("triggerFinPoursuiteTranformLocalScaleY", triggerFinPoursuiteTranform.localScale.y.ToString(CultureInfo.InvariantCulture));
        result.Add("triggerFinPoursuiteTranformLocalScaleZ", triggerFinPoursuiteTranform.localScale.z.ToString(CultureInfo.InvariantCulture));

		return result;
	}

    /// <summary>
    /// Adds a relay component to the animated object so that animation events can call the sound
    /// methods below.
    /// </summary>
    private void InitAnimationEvents(Animation animationComponent)
    {
        TRex_AnimationEventRelay eventRelay = animationComponent.gameObject.AddComponent<TRex_AnimationEventRelay>();
        eventRelay.onShoutArrival += PlaySound_Shout_Arrival;
        eventRelay.onShoutAbandon += PlaySound_Shout_Abandon;

        eventRelay.onStepOnGround += PlaySound_StepOnGround;
        eventRelay.onEatChicken += PlaySound_EatChicken;

        for (int i = 0; i < eventsOnAnimation.Count; i++)
        {
            EventOnAnimationClipHelper.EventOnAnimClip ev = eventsOnAnimation[i];
            EventOnAnimationClipHelper.AddEventOnAnimation(animationComponent[ev.clipName].clip, ev, shouldAddEventToAnimationClip);
        }

        // From here on, any later TRex instance passes false for eventsOnAnimation, because the
        // flag is static; only the first Init in the process passes true.
        shouldAddEventToAnimationClip = false;

        //adding events of mixed clips to real clip
        for (int i = 0; i < eventsOnAnimationClipWithMixedTransforms.Count; i++)
        {
            EventOnAnimationClipHelper.EventOnAnimClip ev = eventsOnAnimationClipWithMixedTransforms[i];
            EventOnAnimationClipHelper.AddEventOnAnimation(animationComponent[ev.clipName].clip, ev, true);
        }
    }

    /// <summary>
    /// Static, so it is shared by every TRex instance and is cleared by the first
    /// InitAnimationEvents call.
    /// </summary>
    private static bool shouldAddEventToAnimationClip = true;


    ///////Sounds
    private void PlaySound_Shout_Arrival()
    {
        // Each sound method plays a random clip from the shared sound library through its own
        // audio source.
        aSH_ShoutArrival.PlayAudioClip(SoundLibraryForMainGame.manager.tRex_Shout_Arrival.GetRandomClip());
    }
    private void PlaySound_Shout_Abandon()
    {
        aSH_ShoutAbandon.PlayAudioClip(SoundLibraryForMainGame.manager.tRex_Shout_Abandon.GetRandomClip());
    }

    private void PlaySound_StepOnGround()
    {
        aSH_StepOnGround.PlayAudioClip(SoundLibraryForMainGame.manager.tRex_StepOnGround.GetRandomClip());
    }

    private void PlaySound_EatChicken()
    {
        aSH_EatChicken.PlayAudioClip(SoundLibraryForMainGame.manager.tRex_EatChicken.GetRandomClip());
    }
    ///////////////


    public void ManualUpdate()
    {
        //closing animation
        if (currentTRexPhase != TRexPhase.NONE
            && currentTRexPhase != TRexPhase.MANGER_POULET
            && currentTRexPhase != TRexPhase.DISPARITION
            && GameManager.manager.chickenController.stinkingMud_IsActive)
        {
            // Stinking mud makes any active approach or chase phase give up; eating and
            // disappearing are left alone.
            currentTRexPhase = TRexPhase.DISPARITION;
            tRexAnimation.CrossFade(disparitionMixedName);

            if (StatisticsManager.manager != null)
            {
                StatisticsManager.manager.ChickenRepulseWithStink();
                StatisticsManager.manager.SurviveTRex();
            }
        }

        //statistics (TRex Poursuivant en Rouleau Compresseur)
        if (currentTRexPhase == TRexPhase.POURSUITE)
        {
            // The chicken counts as near while it is less than 10 units ahead of the T-Rex on x.
            // For example, T-Rex x 100 and chicken x 108 counts, but chicken x 112 ends the
            // streak.
            if (_tRexTransform.position.x + distanceNearFromTRex > GameManager.manager.pouletTransform.position.x)
            {
                wasChickenNearTRex = true;
                timeChickenPassedNearTRex += Time.deltaTime;
            }
            else
            {
                if (wasChickenNearTRex && StatisticsManager.manager != null)
                {
                    StatisticsManager.manager.StayUnderDistanceFromTRex(timeChickenPassedNearTRex);
                }
                timeChickenPassedNearTRex = 0.0f;
                wasChickenNearTRex = false;
            }
        }
        else
        {
            // Leaving POURSUITE for any reason also closes an open streak, so its time is still
            // reported.
            if (wasChickenNearTRex && StatisticsManager.manager != null)
            {
                StatisticsManager.manager.StayUnderDistanceFromTRex(timeChickenPassedNearTRex);
            }
            timeChickenPassedNearTRex = 0.0f;
            wasChickenNearTRex = false;
        }

        //normal behavior
        if (currentTRexPhase != TRexPhase.NONE)
        {
            float toSpeed = 0.0f;
            float lerpToSpeed = 1.0f;
            switch (currentTRexPhase)
            {
                case TRexPhase.ANNONCE_START:
                    // The run-in speed is fixed above the chicken's maximum, for example 20 × 1.5
                    // = 30, and is applied at once without easing.
                    toSpeed = ChickenParameters.manager.maxSpeedForChicken * speedStartAnnonceRelativeToMax;
                    currentSpeed = toSpeed;
                    // Switches once the T-Rex is less than startAnnonceMargin behind the camera's
                    // neutral placeholder on x, or has passed it.
                    if (GameManager.manager.chickenCamera.neutralPositionPlaceholder.position.x - tRexTransform.position.x < startAnnonceMargin)
                    {
                        currentTRexPhase = TRexPhase.POURSUITE_START;
                        speedForStartPoursuite = GameManager.manager.chickenController.GetCurrentSpeedForChicken();
                        toSpeed = speedForStartPoursuite;
                        // The target drops to the chicken's current speed, and the T-Rex eases
                        // down from its run-in speed at lerpFromStartToAnnonce.
                        lerpToSpeed = lerpFromStartToAnnonce;

                        tRexAnimation.CrossFade(startPoursuiteMixedName);
                    }
                    break;
                case TRexPhase.POURSUITE_START:
                    // A Once clip's state is disabled when it finishes, so this branch holds until
                    // the start animation ends. The Min keeps the T-Rex from speeding up past the
                    // speed captured at the switch.
                    if (startPoursuiteAnimState.enabled)
                    {
                        toSpeed = Mathf.Min(GameManager.manager.chickenController.GetCurrentSpeedForChicken(), speedForStartPoursuite);
                        lerpToSpeed = lerpFromStartToAnnonce;
                    }
                    else
                    {
                        currentTRexPhase = TRexPhase.POURSUITE;
                        // The chase speed is a fraction of the chicken's maximum (0.9 by default),
                        // so a chicken at top speed slowly pulls away.
                        toSpeed = ChickenParameters.manager.maxSpeedForChicken * speedPoursuiteRelativeToMax;
                        lerpToSpeed = lerpAnnonceToPoursuite;
                    }
                    break;
                case TRexPhase.POURSUITE:
                    toSpeed = ChickenParameters.manager.maxSpeedForChicken * speedPoursuiteRelativeToMax;
                    lerpToSpeed = lerpAnnonceToPoursuite;
                    break;
                case TRexPhase.MANGER_POULET:
                    if (GameManager.manager.gameState == GameManager.GameState.PLAYING)
                    {
                        // While eating, it follows the chicken's horizontal velocity, so it stays
                        // with the body it is attacking.
                        toSpeed = GameManager.manager.chickenMotor.movement.velocity.x;
                    }
                    else
                    {
                        //safety : without this, at the end of the game the running state would continue
                        toSpeed = ChickenParameters.manager.horizontalNormalSpeed;
                    }
                    lerpToSpeed = lerpPoursuiteToDisparition;
                    // Once the attack clip has finished and its state is disabled, it moves on to
                    // DISPARITION.
                    if (!attaqueAnimState.enabled)
                    {
                        currentTRexPhase = TRexPhase.DISPARITION;
                    }
                    break;
                case TRexPhase.DISPARITION:
                    // A target of 1 is below the stop threshold of 2, so once the speed falls to 2
                    // or lower the target becomes 0 and the T-Rex coasts to a halt.
                    toSpeed = 1.0f;
                    lerpToSpeed = lerpPoursuiteToDisparition;
                    break;
                default:
                    Debug.LogWarning("Should not happen");
                    break;
            }

            // A dead chicken or a speed of 2 or less forces the target to 0. Once the speed is at
            // or below 2, it can only keep falling.
            if (GameManager.manager.IsChickenDead() || currentSpeed <= 2)//2 == security to stop
            {
                toSpeed = 0;
            }

            lerpToSpeed *= ChickenParameters.manager.speedMultiplier;
            // Mathf.Lerp clamps its factor to [0,1]. For example, from 30 toward 18 with a rate of
            // 1, a multiplier of 1 and dt 0.02, the speed becomes 30 + (18 − 30) × 0.02 = 29.76.
            currentSpeed = Mathf.Lerp(currentSpeed, toSpeed, lerpToSpeed * Time.deltaTime);
            tRexTransformTarget.Translate(Vector3.right * currentSpeed * Time.deltaTime);
            // The visible model closes the fraction multiplier × 20 × dt of its gap to the target
            // each frame, for example 0.4 at dt 0.02.
            tRexTransform.localPosition = Vector3.Lerp(tRexTransform.localPosition, tRexTransformTarget.localPosition, ChickenParameters.manager.speedMultiplier * tRexTransformPositionLerp * Time.deltaTime);
            
            //compute animation lerp
            annonceAnimState.speed = currentSpeed / animationGroundSpeed;
            poursuiteAnimState.speed = currentSpeed / animationGroundSpeed;
            if (currentTRexPhase == TRexPhase.POURSUITE || currentTRexPhase == TRexPhase.POURSUITE_START)
            {
                // The weight rises at lerpAnnonceToPoursuite per second during the chase phases
                // and falls at animLerpPoursuiteToDisparition otherwise. With the defaults, it
                // fully blends in after 1 s and out after 2 s.
                poursuiteWeight += lerpAnnonceToPoursuite * Time.deltaTime;
            }
            else
            {
                poursuiteWeight -= animLerpPoursuiteToDisparition * Time.deltaTime;
            }
            poursuiteWeight = Mathf.Clamp01(poursuiteWeight);
            annonceAnimState.weight = 1.0f - poursuiteWeight;
            poursuiteAnimState.weight = poursuiteWeight;

        }

    }

    /// <summary>
    /// Rate per second at which the chase run clip fades out once the chase phases end.
    /// </summary>
    public float animLerpPoursuiteToDisparition = 0.5f;

    void OnAnnonceTriggerEnter(Collider other)
    {
        // Stinking mud prevents the T-Rex from ever starting during this activation pass.
        if (GameManager.manager.chickenController.stinkingMud_IsActive)
        {
            return;
        }
        if (currentTRexPhase == TRexPhase.NONE)
        {
            if (other == GameManager.manager.chickenTriggerCollider)
            {
                currentTRexPhase = TRexPhase.ANNONCE_START;
                // This speed is replaced on the next frame, because ANNONCE_START assigns its
                // run-in speed directly.
                currentSpeed = ChickenParameters.manager.horizontalNormalSpeed;

                tRexGameObject.SetActive(true);
            }
        }
    }

    void OnDestructionTriggerEnter(Collider other)
    {
        // Only colliders on the destructible layer are broken. A matching object without a
        // Destructible component only logs an error.
        if (LayerLibraryForMainGame.manager.destructibleLayer.Contains(other))
        {
            Destructible d = Destructible.GetComponentIn(other.gameObject);
            if (d != null)
            {
                d.SimulateDestruction();
            }
            else
            {
                Debug.LogError("Try to destroy " + other.gameObject.name + " but has no component Destructible");
            }
        }
    }

    void OnAttaqueTriggerEnter(Collider other)
    {
        if (!chickenHasBeenUnderShadow)
        {
            // During the approach phases, the attack trigger only records the shadow statistic and
            // does not attack.
            if (currentTRexPhase == TRexPhase.ANNONCE_START || currentTRexPhase == TRexPhase.POURSUITE_START)
            {
                if (other == GameManager.manager.chickenTriggerCollider)
                {
                    chickenHasBeenUnderShadow = true;
                    if (StatisticsManager.manager != null)
                    {
                        StatisticsManager.manager.StayUnderRoaringTRex();
                    }
                }
            }
        }

        if (currentTRexPhase == TRexPhase.POURSUITE)
        {
            if (other == GameManager.manager.chickenTriggerCollider)
            {
                currentTRexPhase = TRexPhase.MANGER_POULET;
                tRexAnimation.CrossFade(attaqueMixedName);
                // The kill is scheduled halfway through the attack clip in real time, length / 2 /
                // speed; for example, 2 s at speed 2 gives 0.5 s. The 0.1 floor prevents dividing
                // by zero.
                Invoke("DelayedEatChicken", (attaqueAnimState.length/2.0f)/Mathf.Max(attaqueAnimState.speed, 0.1f));
            }
        }
    }

    /// <summary>
    /// Runs after the bite delay. The chicken escapes if it is already dead or is at least
    /// eatChickenLimitY above the target transform.
    /// </summary>
    void DelayedEatChicken()
    {
        if (!GameManager.manager.IsChickenDead())
        {
            if (tRexTransformTarget.position.y + eatChickenLimitY > GameManager.manager.pouletTransform.position.y)
            {
                // With the chickenator active, the death statistics and analytics are skipped, but
                // the kill call below still runs.
                if (!GameManager.manager.chickenController.chickenator_IsActive)
                {
                    if (StatisticsManager.manager != null)
                    {
                        StatisticsManager.manager.ChickenDied_ByTRex();
                    }
                    if (FlurryCustomManager.manager != null)
                    {
                        FlurryCustomManager.manager.LogChickenDeath("TREX_ATE_CHICKEN", GameManager.manager.distanceReached, ChickenParameters.manager.speedMultiplier, LevelPatternManager.manager.currentLevelPatternName, LevelPatternManager.manager.currentLevelIndex);
                    }

                    if (GameManager.manager.chickenController.slowerDownDetector.isDetecting && StatisticsManager.manager != null)
                    {
                        StatisticsManager.manager.ChickenEatenInMud();
                    }
                }
                GameManager.manager.KillChickenPossiblyArmoredButNotPoussins();
            }
        }
    }

    /// <summary>
    /// Touching the crush trigger ends the chase in any phase and kills the chicken if it is alive.
    /// </summary>
    void OnEcrasementTriggerEnter(Collider other)
    {
        if (other == GameManager.manager.chickenTriggerCollider)
        {
            if (!GameManager.manager.IsChickenDead())
            {
                currentTRexPhase = TRexPhase.DISPARITION;
                tRexAnimation.CrossFade(disparitionMixedName);
                if (FlurryCustomManager.manager != null)
                {
                    FlurryCustomManager.manager.LogChickenDeath("TREX_WALKED_ON_CHICKEN", GameManager.manager.distanceReached, ChickenParameters.manager.speedMultiplier, LevelPatternManager.manager.currentLevelPatternName, LevelPatternManager.manager.currentLevelIndex);
                }
                GameManager.manager.KillChickenButNotPoussins();
            }
        }
    }

    void OnFinPoursuiteTriggerEnter(Collider other)
    {
        // Reaching the end-of-chase trigger counts as surviving only during POURSUITE; other
        // phases ignore it.
        if (currentTRexPhase == TRexPhase.POURSUITE)
        {
            if (other == GameManager.manager.chickenTriggerCollider)
            {
                if (StatisticsManager.manager != null)
                {
                    StatisticsManager.manager.SurviveTRex();
                }
                currentTRexPhase = TRexPhase.DISPARITION;
                tRexAnimation.CrossFade(disparitionMixedName);
            }
        }
    }

    /// <summary>
    /// Registers a copy of a clip under newClipName, limited to transformsForMixing, and returns
    /// its state. Any clip already using that name is removed first, so calling it again does not
    /// stack clips. The layer increment is later replaced by Init's layer 100.
    /// </summary>
    protected AnimationState GenerateMixingAnimation(AnimationClip animationClipToMix, string newClipName)
    {
        if (tRexAnimation[newClipName] != null)
        {
            tRexAnimation.RemoveClip(newClipName);
        }
        tRexAnimation.AddClip(animationClipToMix, newClipName);
        AnimationState anim = tRexAnimation[newClipName];
        foreach (Transform tr in transformsForMixing)
        {
            anim.AddMixingTransform(tr);
        }
        anim.wrapMode = WrapMode.Once;
        anim.layer++;
        return anim;
    }
}
