/*
 * Drives a player chicken in a Unity scene. Each frame, Update reads touch and swipe input from
 * InputManager and computes a smoothed horizontal speed from ChickenParameters tuning and mud
 * detection. It then picks an animation state and hands move, jump and crouch inputs to the
 * required ChickenMotor. Four power-ups (magnet, moon gravity, stinking mud, chickenator armor)
 * each keep an active flag and mostly an end time; they are switched on by their Activate methods,
 * ticked from Update in a fixed order, and switched off by their Desactivate methods or by
 * Desactivate. Init must run after Awake and before Activate: it caches the motor's original jump
 * height and gravity, applies UpgradeManager upgrades, attaches the chosen graphics and effects to
 * bones, and computes the mud rates. LateUpdate reapplies the chickenator bone hiding after the
 * frame's other work.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof(ChickenMotor))]
public class ChickenController : MonoBehaviour {

	/// <summary>
	/// One armor piece, reparented by InitChickenator onto the bone named boneNameToAttach with the
	/// given local transform. Its renderer shows only while hit points are at least
	/// minimumHitPointsToDisplay. While it shows, the bone named boneToNullifyName and all of that
	/// bone's descendants are scaled to zero.
	/// </summary>
	[System.Serializable]
	public class ChickenatorGraphicalPart {
		public Transform partTransform;
		public string boneNameToAttach;
		public string boneToNullifyName;
		[HideInInspector]
		public List<Transform> bonesToNullify;
		public Vector3 localPosition;
		public Vector3 localEulerAngles;
		public Vector3 localScale;
		public Renderer partRenderer;
		/// <summary>
		/// For example, a value of 3 keeps the part visible at 3 or more hit points and hides it
		/// once the chickenator drops to 2.
		/// </summary>
		[Range(1, 10)]
		public int minimumHitPointsToDisplay;
	}

	public ChickenCamera chickenCamera;
	/// <summary>
	/// Activate turns these on and Desactivate turns them off, in array order.
	/// </summary>
	public GameObject[] objectToDesactivateWhenDisablingChicken;
	public ParticleSystem deathParticleSystem;
	public ParticleSystem resurectionParticleSystem;
	public ParticleSystem smokeTrail;

	public Transform pouletGFX_Parent;
	/// <summary>
	/// Transform of the graphics actually in use: the custom character when ChickenGFX supplies
	/// one, otherwise the debug graphics. Every bone lookup for effects and armor parts searches
	/// below it.
	/// </summary>
	private Transform pouletGFX_Transform;
	public GameObject pouletDebugGFX;
	[HideInInspector]
	public GameObject pouletCustomGFX;

	/// <summary>
	/// Its isDetecting flag is the per-frame "in mud" signal. It forces the slowdown branch in
	/// Update and fills the stinking mud load. Awake removes this component when it is unassigned.
	/// </summary>
	public LayerMaskCollidingDetector slowerDownDetector;

	public ChickenMotor motor { get; private set; }
	/// <summary>
	/// True while the current touch has been held longer than
	/// ChickenParameters.timeBeforeMaintainTouchSpeedUpChicken.
	/// </summary>
	public bool shouldAccelerate { get; private set; }
	public bool isForcedToSlowDown { get; private set; }
	/// <summary>
	/// True only on frames where speed above normal is being lowered because there is no touch.
	/// </summary>
	public bool decelerating { get; private set; }
	/// <summary>
	/// Smoothed horizontal speed, carried between frames; GetCurrentSpeedForChicken returns it.
	/// </summary>
	private float currentSpeedForChicken;
	/// <summary>
	/// Seconds the acceleration touch has been held without a break; reset to zero on the first
	/// frame without acceleration.
	/// </summary>
	private float timeSinceLastAcceleration;
	[Range(0f, 5f)]
	public float fullAccelerationInMudDuration = 0.5f;

    public string powerUp_Destruction_NameOfParticleEffectInGameObjectPoolManager;

    public AudioSourceHelper powerUp_AnnonceBeforeItEnds_AudioSourceHelper;
    public float powerUp_AnnonceBeforeItEnds_TimeBeforePowerUpEnd;
	/// <summary>
	/// Shared by all three timed power-ups, so at most one near-end announcement plays per window
	/// across them.
	/// </summary>
	private float powerUp_AnnonceBeforeItEnds_LastTimePlayed;

	public float powerUp_Upgrade_ExtraDuration = 5f;
	[Range(0f, 1f)]
	public float powerUp_Infinite_SoundMultiplier = 0.5f;

	/// <summary>
	/// Captured from pouletGFX_Parent in Init.
	/// </summary>
	public Vector3 graphicScale_original;
	public AudioSourceHelper aSH_Death;
	public AudioSourceHelper aSH_Rebirth;

    #region Magnetic Chicken
    public float magneticChicken_Duration = 10f;
	public float magneticChicken_timeOfMagnetization = 1f;
	/// <summary>
	/// -1 while inactive; otherwise the Time.time at which the magnet expires.
	/// </summary>
	private float magneticChicken_untilTime = -1f;

	public string magneticChicken_boneAnchorName;

	public Collider magneticChicken_Trigger;
	public float magneticChicken_Volume = 0.5f;
	public ParticleSystem magneticChicken_RecuperationParticleSystem;
	public Light magneticChicken_Halo;
	public GraphicalOnlyGameObject magneticChicken_visualEffect;
	public AudioSource magneticChicken_AudioSource;

	// upgrade
	public bool magneticChicken_IsActive { get; private set; }
	public bool magneticChicken_IsUpgraded { get; private set; }
	/// <summary>
	/// Public setter. When true, Activate switches the magnet on and ManualUpdateMagneticChicken
	/// never expires it.
	/// </summary>
	public bool magneticChicken_IsInfinite { get; set; }
    #endregion

    #region Moon Gravity
    public float moonGravity_Duration = 10f;
	public float moonGravity_JumpHeight = 5f;
	public float moonGravity_Gravity = 12f;
	/// <summary>
	/// Init adds this to moonGravity_JumpHeight when the GLIDER upgrade is owned.
	/// </summary>
	public float moonGravity_Upgrade_JumpExtraHeight = 3f;
	public float moonGravity_Upgrade_GravityLess = 5f;
	/// <summary>
	/// -1 while inactive; otherwise the Time.time after which the power-up may end on the next
	/// grounded frame.
	/// </summary>
	private float moonGravity_untilTime = -1f;

	public string moonGravity_boneAnchorName;
	public ParticleSystem[] moonGravity_AccelerationParticleSystem_EmissionToChange;
	/// <summary>
	/// Inspector emission rates captured by InitMoonGravity, same indexing as the array above;
	/// restored while accelerating.
	/// </summary>
	private float[] moonGravity_AccelerationParticleSystem_EmissionRate;
	public GraphicalOnlyGameObject moonGravity_visualEffect;
	public AudioSource moonGravity_AudioSource_Flying;
	public float moonGravity_Flying_Volume = 0.5f;
	public AudioSource moonGravity_AudioSource_OnGround;
	public float moonGravity_OnGround_Volume = 0.5f;

	// upgrade
	public bool moonGravity_IsActive { get; private set; }
	public bool moonGravity_IsUpgraded { get; private set; }
	public bool moonGravity_IsInfinite { get; set; }
	/// <summary>
	/// Captured in Init before any power-up changes the motor; DesactivateMoonGravity writes these
	/// back.
	/// </summary>
	public float jumpHeight_original { get; private set; }
	public float gravity_original { get; private set; }
    #endregion

    #region Stinking Mud
    public float stinkingMud_Duration;
	/// <summary>
	/// Seconds of mud contact needed to fill the load from 0 to 1, at speedMultiplier 1.
	/// </summary>
	public float stinkingMud_timeToLoad;
	[Range(0f, 3f)]
	public float stinkingMud_Upgraded_timeToLoadReduction;
	/// <summary>
	/// Multiplies the load time to give the idle emptying time. For example, timeToLoad 2 and ratio
	/// 3 empty a full load in 6 seconds, before speedMultiplier.
	/// </summary>
	public float stinkingMud_ratioToUnload;
	public float stinkingMud_maxEmissionParticleRate;
	/// <summary>
	/// Per-second load rates computed at the end of Init; see the worked numbers there.
	/// </summary>
	private float stinkingMud_coefToLoad;
	private float stinkingMud_coefToUnload;
	private float stinkingMud_coefToDecreaseLoadDuringUse; 
	/// <summary>
	/// Limits the time-slowdown animation to the first activation until
	/// ResetStinkingMudActivatedDuringThisGameFlag clears it.
	/// </summary>
	private bool stinkingMud_hasBeenActivatedDuringThisGame;
	/// <summary>
	/// True while the coroutine is driving Time.timeScale, so DesactivateStinkingMud knows it must
	/// ask GameManager to restore it.
	/// </summary>
	private bool stinkingMud_timeSlowDownActive;
	[Range(0f, 5f)]
	public float stinkingMud_BigTextAnimationTime;

	/// <summary>
	/// Clamped to 0..1 at the end of each update. Reaching 1 activates the power-up, and reaching 0
	/// while active deactivates it.
	/// </summary>
	private float stinkingMud_Load;
	[Range(0f, 0.99f)]
	public float stinkingMud_LoadNeededForScalableEffectWhenLoading;
	[Range(0f, 1f)]
	public float stinkingMud_ScaleOfScalableEffectWhenDesactivation;
	public ParticleSystem stinkingMud_RecuperationParticleSystem;
	public ParticleSystem stinkingMud_RecouvrementParticleSystem;
	public ParticleSystem stinkingMud_ActivationNuageParticleSystem;
	public GraphicalOnlyGameObject stinkingMud_ScalableVisualEffect;
	public AudioSourceHelper stinkingMud_AudioSourceHelper_Activation;

	// upgrade
	public bool stinkingMud_IsActive { get; private set; }
	public bool stinkingMud_IsUpgraded { get; private set; }
    #endregion

    #region Chickenator
    public float chickenator_Duration;
	public int chickenator_OriginalHitPoints = 3;
	public int chickenator_Upgrade_ExtraHitPoints = 2;
	/// <summary>
	/// Set to the full count on activation and to 0 on deactivation; each accepted hit removes one.
	/// </summary>
	private int chickenator_CurrentHitPoints;
	private float chickenator_untilTime = -1f;
	[HideInInspector]
	public float chickenator_lastTimeDammaged = -1f;
	public float chickenator_InvincibilityAfterDammaged_Duration = 1f;

	public ParticleSystem chickenator_DamageParticleSystem;
	public ParticleSystem chickenator_DestroyParticleSystem;
	public AudioSourceHelper chickenator_AudioSourceHelper_Dammaged;

	// upgrade
	public bool chickenator_IsActive { get; private set; }
	public bool chickenator_IsUpgraded { get; private set; }
	public bool chickenator_IsInfinite { get; set; }

	public Transform chickenator_partsParent;
	public List<ChickenatorGraphicalPart> chickenatorGraphicalParts;
	/// <summary>
	/// Bones currently scaled to zero, rebuilt by UpdateChickenatorGraphic from the parts that are
	/// visible.
	/// </summary>
	protected List<Transform> chickenator_bonesToNullify = new List<Transform>();
	/// <summary>
	/// Scale of every bone InitChickenator marked, recorded once per bone even when several parts
	/// share it, so restoring returns the authored size rather than zero.
	/// </summary>
	protected Dictionary<Transform, Vector3> chickenator_bonesToNullify_OriginalLocalScales = new Dictionary<Transform, Vector3>();
    #endregion

    public delegate void PowerUpActivationStateHasChanged(bool newState);
	/// <summary>
	/// Raised with true by ActivateChickenator and with false by every DesactivateChickenator call,
	/// including calls made while already inactive.
	/// </summary>
	public event PowerUpActivationStateHasChanged onChickenatorActivationStateChanged;

	/// <summary>
	/// The motor is guaranteed by RequireComponent. A missing camera or detector destroys only this
	/// component, so all later code can assume both exist.
	/// </summary>
	public void Awake() 
    {
		motor = GetComponent<ChickenMotor>();

		if(chickenCamera == null) 
        {
			Debug.LogError("Need an assigned ChickenCamera");
			Destroy(this);
			return;
		}

		if (slowerDownDetector == null) {
			Debug.LogError("Need an assigned slowerDownDetector of type LayerMaskCollidingDetector");
			Destroy(this);
			return;
		}

	}
	
	public void Init() 
    {
		// The motor is initialised first so its jumping and movement values are ready to be cached
		// below.
		motor.Init();
		graphicScale_original = pouletGFX_Parent.localScale;
		jumpHeight_original = motor.jumping.baseHeight;
		gravity_original = motor.movement.gravity;

        #region Stinking Mud Powerup Initialization
        // These checks only log. A zero or negative value is then replaced by 1 when the
        // coefficients are computed at the end of Init.
        if (stinkingMud_timeToLoad < 0)
        {
            Debug.LogError("stinkingMud_timeToLoad is not a valid positive duration");
        }
        if (stinkingMud_ratioToUnload < 0)
        {
            Debug.LogError("stinkingMud_ratioToUnload is not a valid positive ratio");
        }
        if (stinkingMud_Duration < 0)
        {
            Debug.LogError("stinkingMud_Duration is not a valid positive duration");
        }

        if (UpgradeManager.manager != null && UpgradeManager.manager.IsUpgraded("MUD"))
        {
            stinkingMud_IsUpgraded = true;
            // Subtracts from the field in place. For example, 3 s minus a 1 s reduction leaves 2
            // s, which gives a load coefficient of 0.5 per second.
            stinkingMud_timeToLoad -= stinkingMud_Upgraded_timeToLoadReduction;
        }
        else
        {
            stinkingMud_IsUpgraded = false;
        }
        #endregion

        #region Moon Gravity Powerup Initialization
        if (UpgradeManager.manager != null && UpgradeManager.manager.IsUpgraded("GLIDER"))
		{
			moonGravity_IsUpgraded = true;
			// For example, 12 minus 5 gives gravity 7. The clamp keeps gravity positive if the
			// reduction exceeds the base value.
			moonGravity_Gravity = Mathf.Max(moonGravity_Gravity - moonGravity_Upgrade_GravityLess, 0.0001f);
			moonGravity_JumpHeight = moonGravity_JumpHeight + moonGravity_Upgrade_JumpExtraHeight;
		} else {
			moonGravity_IsUpgraded = false;
		}
		if (UpgradeManager.manager != null && UpgradeManager.manager.IsUpgraded("EXTRA_TIME_GLIDER"))
		{
			// The extra-time upgrades, here and for the magnet and robot below, add
			// powerUp_Upgrade_ExtraDuration to the power-up's duration.
			moonGravity_Duration = moonGravity_Duration + powerUp_Upgrade_ExtraDuration;
        }
		#endregion

        #region Magnetic Chicken Powerup Initialization
        if (UpgradeManager.manager != null && UpgradeManager.manager.IsUpgraded("MAGNET"))
		{
			magneticChicken_IsUpgraded = true;
		} else {
			magneticChicken_IsUpgraded = false;
		}

		if (UpgradeManager.manager != null && UpgradeManager.manager.IsUpgraded("EXTRA_TIME_MAGNET"))
        {
            magneticChicken_Duration = magneticChicken_Duration + powerUp_Upgrade_ExtraDuration;
        }
        #endregion

        #region Chickenator Powerup Initialization
        if (UpgradeManager.manager != null && UpgradeManager.manager.IsUpgraded("ROBOT"))
		{
			chickenator_IsUpgraded = true;
			// For example, 3 + 2 gives 5 hit points on every activation.
			chickenator_OriginalHitPoints += chickenator_Upgrade_ExtraHitPoints;
		}
		else
		{
			chickenator_IsUpgraded = false;
		}

		if (UpgradeManager.manager != null && UpgradeManager.manager.IsUpgraded("EXTRA_TIME_ROBOT"))
        {
            chickenator_Duration = chickenator_Duration + powerUp_Upgrade_ExtraDuration;
        }
        #endregion

        if ((ChickenGFX.manager != null) && (ChickenGFX.manager.character != null))
		{
			// The debug graphics are hidden and detached before Destroy because Destroy is
			// deferred to the end of the frame. Left in place, they would still be copied by the
			// Instantiate of pouletGFX_Parent below.
			pouletDebugGFX.SetActive(false);
			pouletDebugGFX.transform.parent = null;
			Destroy(pouletDebugGFX);

			this.pouletCustomGFX = ChickenGFX.manager.character;
			this.pouletGFX_Transform = pouletCustomGFX.transform;

			ChickenAnimationManager.manager.InitWithAnimationComponent(pouletCustomGFX.GetComponentInChildren<Animation>());

			pouletGFX_Transform.parent = pouletGFX_Parent;
			pouletGFX_Transform.localPosition = Vector3.zero;
			pouletGFX_Transform.localEulerAngles = Vector3.zero;
			// Places the custom character at the parent's origin with no rotation and unit scale,
			// so pouletGFX_Parent alone positions and scales it.
			pouletGFX_Transform.localScale = Vector3.one;

			ChickenGFX.manager.SendMessage("DestroyAndAddRotateWithFinger", false);
        }
        else 
		{
			// The debug graphics stay in place and drive the animation manager's own Animation
			// component.
			pouletGFX_Transform = pouletDebugGFX.transform;

			ChickenAnimationManager.manager.InitWithAnimationComponent(ChickenAnimationManager.manager._animation);
		}

		// Clones the parent with whichever graphics now sit under it for the HUD, so it must come
		// after the graphics swap.
		GameObject chickenGFXForGUI = Instantiate(pouletGFX_Parent.gameObject) as GameObject;
		HUDManager.InitGuiChicken(chickenGFXForGUI);

		// Attaching the effect to a named bone makes it follow the animation; the bone is searched
		// below pouletGFX_Transform, which must already be set.
		magneticChicken_visualEffect._transform.parent = Tools.FindChildRecursive(pouletGFX_Transform, magneticChicken_boneAnchorName);
		magneticChicken_visualEffect._transform.localPosition = Vector3.zero;
		magneticChicken_visualEffect._transform.localEulerAngles = Vector3.zero;
		magneticChicken_visualEffect._transform.localScale = Vector3.one;

        // InitMoonGravity and InitChickenator also search bones below pouletGFX_Transform.
        this.InitMoonGravity();

		// Worked values: timeToLoad 2 gives coefToLoad 0.5 per second, so the load fills in 2 s.
		// Ratio 3 gives coefToUnload 1/6. Duration 4 gives 0.25 per second, so a full load lasts 4
		// s while active outside mud.
		this.stinkingMud_coefToLoad = 1f / ((stinkingMud_timeToLoad > 0) ? stinkingMud_timeToLoad : 1f);
		this.stinkingMud_coefToUnload = 1f / (((stinkingMud_ratioToUnload > 0) ? stinkingMud_ratioToUnload : 1f) * ((stinkingMud_timeToLoad > 0) ? stinkingMud_timeToLoad : 1f));
		this.stinkingMud_coefToDecreaseLoadDuringUse = 1f / ((stinkingMud_Duration > 0) ? stinkingMud_Duration : 1f);

		this.InitChickenator();
	}

	/// <summary>
	/// The effects and armor parts live under character bones, so they are destroyed here
	/// explicitly. DestroyChickenatorGraphics first restores any bone scales it zeroed.
	/// </summary>
	public void OnDestroy() 
    {
		Destroy(this.magneticChicken_visualEffect.gameObject);
		Destroy(this.moonGravity_visualEffect.gameObject);
		this.DestroyChickenatorGraphics();
	}

	/// <summary>
	/// Velocity is zeroed before control resumes. The coroutine is started by name so Desactivate
	/// can stop it by name. Infinite power-ups are switched back on at every activation.
	/// </summary>
	public void Activate() 
    {
		for(int i = 0; i < objectToDesactivateWhenDisablingChicken.Length; ++i)
			objectToDesactivateWhenDisablingChicken[i].SetActive(true);

		motor.enabled = true;
		motor.SetVelocity(Vector3.zero);
		this.enabled = true;
		motor.jumping.enabled = true;
		motor.crouching.enabled = true;
		motor.movement.useGravity = true;

		StartCoroutine("DelayedActivation");

		ChickenAnimationManager.manager.LoadState(ChickenAnimationManager.ChickenAnimationState.FALLING);

		if (magneticChicken_IsInfinite)
			ActivateMagneticChicken();
		if (moonGravity_IsInfinite)
			ActivateMoonGravity();
		if (chickenator_IsInfinite)
			ActivateChickenator();
	}


	/// <summary>
	/// Waits two frames before starting the smoke trail.
	/// </summary>
	private IEnumerator DelayedActivation() {

		yield return null;
		yield return null;

		smokeTrail.Play();
	}

	/// <summary>
	/// Stops a pending smoke start and disables both this component and the motor so Update stops.
	/// Ends all four power-ups; each Desactivate spawns its destruction effect only if that
	/// power-up was active. The infinite flags are kept, so the next Activate restores those
	/// power-ups.
	/// </summary>
	public void Desactivate() 
    {
		StopCoroutine("DelayedActivation");

		motor.SetVelocity(Vector3.zero);
		this.enabled = false;
		motor.enabled = false;

		for(int i = 0; i < objectToDesactivateWhenDisablingChicken.Length; ++i)
			objectToDesactivateWhenDisablingChicken[i].SetActive(false);

		smokeTrail.Stop();
		smokeTrail.enableEmission = false;

		DesactivateMoonGravity();
		DesactivateMagneticChicken();
		DesactivateStinkingMud();
		DesactivateChickenator();
	}

	/// <summary>
	/// Clears the flags only. Power-ups already running are not switched off and then follow their
	/// normal end times.
	/// </summary>
	public void ResetInfinitePowerUps()
    {
		magneticChicken_IsInfinite = false;
		moonGravity_IsInfinite = false;
		chickenator_IsInfinite = false;
	}

	/// <summary>
	/// Clear removes live particles; it does not change whether the systems are playing.
	/// </summary>
	public void ResetLocalParticlesEffects() {

		deathParticleSystem.Clear();
		resurectionParticleSystem.Clear();
		magneticChicken_RecuperationParticleSystem.Clear();
		for (int i = 0; i < this.moonGravity_AccelerationParticleSystem_EmissionToChange.Length; ++i) {
			this.moonGravity_AccelerationParticleSystem_EmissionToChange[i].Clear();
		}
		stinkingMud_ActivationNuageParticleSystem.Clear();
		stinkingMud_RecouvrementParticleSystem.Clear();
		stinkingMud_RecuperationParticleSystem.Clear();
	}

	public void Update () {

		// A zero delta, for example while the mud coroutine holds Time.timeScale at 0, skips the
		// whole frame, including power-up ticks.
		if(Time.deltaTime <= 0)
			return;

		// Without control there is no input, speed change or power-up tick this frame.
		if (!motor.canControl)
			return;

		bool inputJump = false;
		bool inputCrouch = false;

		shouldAccelerate = InputManager.manager.currentTouchElapsedTime > ChickenParameters.manager.timeBeforeMaintainTouchSpeedUpChicken;
		
		decelerating = false;

		isForcedToSlowDown = slowerDownDetector.isDetecting;

		if (shouldAccelerate) {
			timeSinceLastAcceleration += Time.deltaTime;
		} else {
			timeSinceLastAcceleration = 0;
		}

		// Dead band that keeps speeds close to normal from counting as faster or slower.
		float defaultDiffToDetectAccelerationOrDeceleration = 0.05f;
		// Default target when neither accelerating nor above normal speed.
		float futureSpeed = ChickenParameters.manager.horizontalNormalSpeed;
		if (shouldAccelerate) {
			// For example, current 5, max 10 and acceleration*deltaTime 0.1 give a target of 5.5.
			futureSpeed = Mathf.Lerp(currentSpeedForChicken, ChickenParameters.manager.maxSpeedForChicken, ChickenParameters.manager.chickenAcceleration * Time.deltaTime);
		} else {
			// Above normal by more than the dead band, the target drops by chickenDeceleration per
			// second; within the band the target stays at normal speed.
			if (currentSpeedForChicken > ChickenParameters.manager.horizontalNormalSpeed + defaultDiffToDetectAccelerationOrDeceleration) {
				decelerating = true;
				futureSpeed = currentSpeedForChicken - (Time.deltaTime * ChickenParameters.manager.chickenDeceleration);
			}
		}

		if (!isForcedToSlowDown) {
			// Outside mud, if the motor's actual x velocity is below normal, for example after a
			// collision, the target is raised to at least normal speed.
			if (motor.movement.velocity.x < ChickenParameters.manager.horizontalNormalSpeed - defaultDiffToDetectAccelerationOrDeceleration) {
				futureSpeed = Mathf.Max(ChickenParameters.manager.horizontalNormalSpeed, futureSpeed);
			}
		}

		// Caps the target only when the motor's actual x velocity already exceeds the maximum.
		if (motor.movement.velocity.x > ChickenParameters.manager.maxSpeedForChicken) {
			futureSpeed = Mathf.Min(ChickenParameters.manager.maxSpeedForChicken, futureSpeed);
		}


		float mudSlowingDownValueToUse = ChickenParameters.manager.mudSlowDownSpeedValue;
		float mudSlowingDownValueToUseWhenAccelerating = ChickenParameters.manager.mudSlowDownSpeedValueWhenAccelerating;
		float mudMinSpeed = ChickenParameters.manager.mudMinSpeed;
		// In mud the target is pulled below current speed but never under mudMinSpeed. For
		// example, current 8, rate 4 and deltaTime 0.02 give 7.92 unless the earlier target is
		// lower. When accelerating, braking starts only after fullAccelerationInMudDuration of
		// held touch.
		if (isForcedToSlowDown) {

			if (!shouldAccelerate) {
				futureSpeed = Mathf.Max(Mathf.Min(currentSpeedForChicken - (mudSlowingDownValueToUse * Time.deltaTime), futureSpeed), mudMinSpeed);
			} else {

				if (timeSinceLastAcceleration > fullAccelerationInMudDuration) {
					futureSpeed = Mathf.Max(Mathf.Min(currentSpeedForChicken - (mudSlowingDownValueToUseWhenAccelerating * Time.deltaTime), futureSpeed), mudMinSpeed);
				}
			}
		}

		// Mathf.Lerp clamps its factor to 1, so a large lerpSpeedForSpeedOfChicken*deltaTime snaps
		// the speed straight to the target.
		currentSpeedForChicken = Mathf.Lerp(currentSpeedForChicken, futureSpeed, ChickenParameters.manager.lerpSpeedForSpeedOfChicken * Time.deltaTime);

		// on gère le mouvement du joueur qui se fait suivant la rotation de la caméra
		Vector3 futureVelocity = Vector3.right * currentSpeedForChicken;
		// Rotating by the camera makes the chicken move along the camera's right axis instead of
		// world x.
		futureVelocity = chickenCamera.transform.rotation * futureVelocity;

		// on gère le saut et l'accroupissement grâce aux entrées venant de l'InputManager
		if (InputManager.manager.vertUpMoveDetected) {
			inputJump = true;
		}
		if (InputManager.manager.vertDownMoveDetected) {
			inputCrouch = true;
		}

		bool gfxAccelerates = false;

		// Keeps the crouch animation while crouched on the ground until crossFadeTime before the
		// crouch ends, leaving time for the blend. It also keeps it for as long as the stand-up
		// check collider detects something overhead.
		if(motor.IsCrouching() && motor.IsGrounded()
			&& (UnityEngine.Time.time - motor.crouching.lastStartTime < motor.crouching.crouchingDuration - ChickenAnimationManager.manager.crossFadeTime || motor.crouching.standUpCheckCollider.isDetecting))
		{
			ChickenAnimationManager.manager.ChangeState(ChickenAnimationManager.ChickenAnimationState.CROUCHING);
			gfxAccelerates = true;
		}
		else
		{
			// Falling is checked before jumping, and both before grounded, so airborne states take
			// priority.
			if(motor.IsFalling())
				ChickenAnimationManager.manager.ChangeState(ChickenAnimationManager.ChickenAnimationState.FALLING);
			else if(motor.IsJumping())
				ChickenAnimationManager.manager.ChangeState(ChickenAnimationManager.ChickenAnimationState.JUMPING);
			else if(motor.IsGrounded()) 
			{
				if (shouldAccelerate) {
					ChickenAnimationManager.manager.ChangeState(ChickenAnimationManager.ChickenAnimationState.RUNNING);
					gfxAccelerates = true;
				} else {
					ChickenAnimationManager.manager.ChangeState(ChickenAnimationManager.ChickenAnimationState.WALKING);
				}
			}
		}

		// Smoke emits only on frames that chose the crouch or running animation.
		smokeTrail.enableEmission = gfxAccelerates;

		// Touching ceiling and ground at once counts as a crush when already crouching; otherwise
		// a crouch is forced this frame.
		if (motor.IsTouchingCeiling() && motor.IsGrounded()) {
			
			if (motor.IsCrouching()) {
				Debug.Log("Verticaly crushed");
				GameManager.manager.VerticalyCrushed();
			} else {
				Debug.Log("Force crouch");
				inputCrouch = true;
			}
		}

		// Power-ups tick before the inputs are applied, so jump height and gravity changes from
		// moon gravity reach this frame's motor update.
		this.ManualUpdateMagneticChicken();
		this.ManualUpdateMoonGravity();
		this.ManualUpdateStinkingMud();
		this.ManualUpdateChickenator();

		// on applique inputs
		motor.inputMoveDirection = futureVelocity;
		motor.inputJump = inputJump;
		motor.inputCrouch = inputCrouch;

		// In external manual mode the motor runs here, right after receiving this frame's inputs.
		if(motor.updateMode == ChickenMotor.UpdateMode.USE_EXTERNAL_MANUAL_UPDATE)
			motor.UpdateFunction();

	}
	
	public void LateUpdate()
	{
		// Runs after Update and animation so the bone zeroing is the last write of the frame.
		this.ManualLateUpdate_Chickenator();
	}

	public bool HasPortalPowerUp()
	{
		// The stinking mud power-up and infinite power-ups are not counted.
		return (chickenator_IsActive && !chickenator_IsInfinite)
			|| (magneticChicken_IsActive && !magneticChicken_IsInfinite)
			|| (moonGravity_IsActive && !moonGravity_IsInfinite);
	}
	

	#region Magnetic Chicken Functions

	/// <summary>
	/// Resets the end time even when already active, so another pickup restarts the full duration
	/// from now. The loop starts at volume 0 and ManualUpdateMagneticChicken fades it in.
	/// </summary>
	public void ActivateMagneticChicken() {
		if (StatisticsManager.manager != null) {
			StatisticsManager.manager.PickUpPowerUp();
			StatisticsManager.manager.PickUpMagnet();
		}
		this.magneticChicken_untilTime = Time.time + this.magneticChicken_Duration;

		magneticChicken_visualEffect.Show();
		magneticChicken_RecuperationParticleSystem.Play();
		magneticChicken_Halo.enabled = true;

		magneticChicken_Trigger.enabled = true;

		this.magneticChicken_IsActive = true;
		this.magneticChicken_AudioSource.clip = SoundLibraryForMainGame.manager.powerUp_Magnet.GetRandomClip();
		this.magneticChicken_AudioSource.loop = true;
		this.magneticChicken_AudioSource.volume = 0;
		this.magneticChicken_AudioSource.Play();
	}

	protected void ManualUpdateMagneticChicken()
    {
		if (!magneticChicken_IsInfinite) {
			// Announces within TimeBeforePowerUpEnd of the end, at most once per twice that span.
			// For example, with 3 s it plays on the first frame past untilTime-3 and then not
			// again for 6 s.
			if (this.magneticChicken_IsActive && Time.time > this.magneticChicken_untilTime - this.powerUp_AnnonceBeforeItEnds_TimeBeforePowerUpEnd && Time.time > this.powerUp_AnnonceBeforeItEnds_LastTimePlayed + 2*this.powerUp_AnnonceBeforeItEnds_TimeBeforePowerUpEnd) {
				this.powerUp_AnnonceBeforeItEnds_LastTimePlayed = Time.time;
				this.powerUp_AnnonceBeforeItEnds_AudioSourceHelper.PlayAudioClip(SoundLibraryForMainGame.manager.powerUp_NearEnd.GetRandomClip());
			}

			if (this.magneticChicken_IsActive && Time.time > this.magneticChicken_untilTime) {
				DesactivateMagneticChicken();
			}
		}

		// Muting follows the sound option every frame.
		if (OptionsManager.manager != null && !OptionsManager.manager.isSoundsOn) {
			this.magneticChicken_AudioSource.mute = true;
		} else {
			this.magneticChicken_AudioSource.mute = false;
		}


		// The fade moves 2 volume units per second, so a cap of 0.5 is reached in 0.25 s.
		// DesactivateMagneticChicken zeroes the volume, so the downward branch just holds it at 0.
		var speed = 2;
		if (this.magneticChicken_IsActive) {
			this.magneticChicken_AudioSource.volume = Mathf.Clamp(this.magneticChicken_AudioSource.volume + speed * Time.deltaTime, 0, this.magneticChicken_Volume * (this.magneticChicken_IsInfinite ? this.powerUp_Infinite_SoundMultiplier : 1f));
		} else {
			this.magneticChicken_AudioSource.volume = Mathf.Clamp(this.magneticChicken_AudioSource.volume - speed * Time.deltaTime, 0, this.magneticChicken_Volume * (this.magneticChicken_IsInfinite ? this.powerUp_Infinite_SoundMultiplier : 1f));
		}

	}

	/// <summary>
	/// Only the pooled destruction effect depends on the power-up having been active. The rest
	/// always runs, so calling this while inactive only resets the state again.
	/// </summary>
	public void DesactivateMagneticChicken()
    {
        if (this.magneticChicken_IsActive)
        {
            GameObjectPoolManager.manager.CreateNewInstanceOf(this.powerUp_Destruction_NameOfParticleEffectInGameObjectPoolManager, this.pouletGFX_Parent.position);
        }

		this.magneticChicken_AudioSource.volume = 0;
		this.magneticChicken_untilTime = -1;
		this.magneticChicken_Trigger.enabled = false;
		magneticChicken_RecuperationParticleSystem.Stop();
		magneticChicken_Halo.enabled = false;
		magneticChicken_visualEffect.Hide();
		this.magneticChicken_IsActive = false;
	}

	#endregion

	#region Moon Gravity Functions
	private void InitMoonGravity() {

		// The effect is attached to a named bone like the magnet effect; the bone must exist below
		// pouletGFX_Transform.
		this.moonGravity_visualEffect._transform.parent = Tools.FindChildRecursive(pouletGFX_Transform, moonGravity_boneAnchorName);
		this.moonGravity_visualEffect._transform.localPosition = Vector3.zero;
		this.moonGravity_visualEffect._transform.localEulerAngles = Vector3.zero;
		this.moonGravity_visualEffect._transform.localScale = Vector3.one;

		// Emission rates are captured once here, before ActivateMoonGravity sets them to 0.
		this.moonGravity_AccelerationParticleSystem_EmissionRate = new float[this.moonGravity_AccelerationParticleSystem_EmissionToChange.Length];
		for (int i = 0; i < this.moonGravity_AccelerationParticleSystem_EmissionToChange.Length; ++i) {
			this.moonGravity_AccelerationParticleSystem_EmissionRate[i] = this.moonGravity_AccelerationParticleSystem_EmissionToChange[i].emissionRate;
		}
	}

	/// <summary>
	/// Overrides the motor's jump height and gravity until DesactivateMoonGravity restores the
	/// cached originals. Both loops start at volume 0, and particle emission stays at 0 until
	/// ManualUpdateMoonGravity sees acceleration.
	/// </summary>
	public void ActivateMoonGravity() {
		if (StatisticsManager.manager != null) {
			StatisticsManager.manager.PickUpPowerUp();
			StatisticsManager.manager.PickUpGlider();
		}

		this.moonGravity_untilTime = Time.time + this.moonGravity_Duration;
		moonGravity_visualEffect.Show();
		motor.jumping.baseHeight = moonGravity_JumpHeight;
		motor.movement.gravity = moonGravity_Gravity;
		this.moonGravity_IsActive = true;

		this.moonGravity_AudioSource_Flying.clip = SoundLibraryForMainGame.manager.powerUp_Glider_Flying.GetRandomClip();
		this.moonGravity_AudioSource_Flying.loop = true;
		this.moonGravity_AudioSource_Flying.volume = 0;
		this.moonGravity_AudioSource_Flying.Play();

		this.moonGravity_AudioSource_OnGround.clip = SoundLibraryForMainGame.manager.powerUp_Glider_OnGround.GetRandomClip();
		this.moonGravity_AudioSource_OnGround.loop = true;
		this.moonGravity_AudioSource_OnGround.volume = 0;
		this.moonGravity_AudioSource_OnGround.Play();

		for (int i = 0; i < this.moonGravity_AccelerationParticleSystem_EmissionToChange.Length; ++i) {
			this.moonGravity_AccelerationParticleSystem_EmissionToChange[i].Play();
			this.moonGravity_AccelerationParticleSystem_EmissionToChange[i].enableEmission = true;
			this.moonGravity_AccelerationParticleSystem_EmissionToChange[i].emissionRate = 0;
		}

	}

	protected void ManualUpdateMoonGravity()
    {
		if (!this.moonGravity_IsInfinite) {
			if (this.moonGravity_IsActive && Time.time > this.moonGravity_untilTime - this.powerUp_AnnonceBeforeItEnds_TimeBeforePowerUpEnd && Time.time > this.powerUp_AnnonceBeforeItEnds_LastTimePlayed + 2*this.powerUp_AnnonceBeforeItEnds_TimeBeforePowerUpEnd) {
				this.powerUp_AnnonceBeforeItEnds_LastTimePlayed = Time.time;
				this.powerUp_AnnonceBeforeItEnds_AudioSourceHelper.PlayAudioClip(SoundLibraryForMainGame.manager.powerUp_NearEnd.GetRandomClip());
			}

			// Expiry also waits for a grounded frame, so gravity is not restored mid-air. Past its
			// end time the power-up lasts until the next landing.
			if (this.moonGravity_IsActive && Time.time > this.moonGravity_untilTime && motor.IsGrounded()) {
				DesactivateMoonGravity();
			}
		}

		if (OptionsManager.manager != null && !OptionsManager.manager.isSoundsOn) {
			this.moonGravity_AudioSource_Flying.mute = true;
			this.moonGravity_AudioSource_OnGround.mute = true;
		} else {
			this.moonGravity_AudioSource_Flying.mute = false;
			this.moonGravity_AudioSource_OnGround.mute = false;
		}

		// While active, accelerating shows particles at the captured rates and fades the flying
		// loop up and the ground loop down at 2 per second. Otherwise it does the reverse at 4 per
		// second. When inactive, both loops fade to 0.
		if (this.moonGravity_IsActive) {

			if (this.shouldAccelerate) {
				for (int i = 0; i < this.moonGravity_AccelerationParticleSystem_EmissionToChange.Length; ++i) {
					this.moonGravity_AccelerationParticleSystem_EmissionToChange[i].enableEmission = true;
					this.moonGravity_AccelerationParticleSystem_EmissionToChange[i].emissionRate = this.moonGravity_AccelerationParticleSystem_EmissionRate[i];
				}
			} else {
				for (int i = 0; i < this.moonGravity_AccelerationParticleSystem_EmissionToChange.Length; ++i) {
					this.moonGravity_AccelerationParticleSystem_EmissionToChange[i].enableEmission = false;
					this.moonGravity_AccelerationParticleSystem_EmissionToChange[i].emissionRate = 0;
				}
			}

			if (this.shouldAccelerate) {
				var speed = 2;
				this.moonGravity_AudioSource_Flying.volume = Mathf.Clamp(this.moonGravity_AudioSource_Flying.volume + speed * Time.deltaTime, 0, this.moonGravity_Flying_Volume * (this.moonGravity_IsInfinite ? this.powerUp_Infinite_SoundMultiplier : 1f));
				this.moonGravity_AudioSource_OnGround.volume = Mathf.Clamp(this.moonGravity_AudioSource_OnGround.volume - speed * Time.deltaTime, 0, this.moonGravity_OnGround_Volume * (this.moonGravity_IsInfinite ? this.powerUp_Infinite_SoundMultiplier : 1f));
			} else {
				var speed = 4;
				this.moonGravity_AudioSource_Flying.volume = Mathf.Clamp(this.moonGravity_AudioSource_Flying.volume - speed * Time.deltaTime, 0, this.moonGravity_Flying_Volume * (this.moonGravity_IsInfinite ? this.powerUp_Infinite_SoundMultiplier : 1f));
				this.moonGravity_AudioSource_OnGround.volume = Mathf.Clamp(this.moonGravity_AudioSource_OnGround.volume + speed * Time.deltaTime, 0, this.moonGravity_OnGround_Volume * (this.moonGravity_IsInfinite ? this.powerUp_Infinite_SoundMultiplier : 1f));
			}
		} else {
			var speed = 4;
			this.moonGravity_AudioSource_Flying.volume = Mathf.Clamp(this.moonGravity_AudioSource_Flying.volume - speed * Time.deltaTime, 0, this.moonGravity_Flying_Volume * (this.moonGravity_IsInfinite ? this.powerUp_Infinite_SoundMultiplier : 1f));
			this.moonGravity_AudioSource_OnGround.volume = Mathf.Clamp(this.moonGravity_AudioSource_OnGround.volume - speed * Time.deltaTime, 0, this.moonGravity_OnGround_Volume * (this.moonGravity_IsInfinite ? this.powerUp_Infinite_SoundMultiplier : 1f));
		}
	}

	/// <summary>
	/// Spawns the destruction effect only if the power-up was active, then stops and zeroes every
	/// acceleration particle system and writes the cached gravity and jump height back to the
	/// motor.
	/// </summary>
	public void DesactivateMoonGravity()
    {
        if (this.moonGravity_IsActive)
        {
            GameObjectPoolManager.manager.CreateNewInstanceOf(this.powerUp_Destruction_NameOfParticleEffectInGameObjectPoolManager, this.pouletGFX_Parent.position);
        }

		for (int i = 0; i < this.moonGravity_AccelerationParticleSystem_EmissionToChange.Length; ++i) {
			this.moonGravity_AccelerationParticleSystem_EmissionToChange[i].Stop();
			this.moonGravity_AccelerationParticleSystem_EmissionToChange[i].enableEmission = false;
			this.moonGravity_AccelerationParticleSystem_EmissionToChange[i].emissionRate = 0;
		}

		moonGravity_untilTime = -1f;
		motor.movement.gravity = gravity_original;
		motor.jumping.baseHeight = jumpHeight_original;

		this.moonGravity_AudioSource_Flying.volume = 0;
		this.moonGravity_AudioSource_OnGround.volume = 0;

		this.moonGravity_visualEffect.Hide();
		this.moonGravity_IsActive = false;
	}

	#endregion


	#region Stinking Mud Functions

	/// <summary>
	/// Called from ManualUpdateStinkingMud when the load reaches 1. The time-slowdown coroutine
	/// runs only on the first activation of a game.
	/// </summary>
	public void ActivateStinkingMud() {
		if (StatisticsManager.manager != null) {
			StatisticsManager.manager.PickUpPowerUp();
		}

		if (!this.stinkingMud_hasBeenActivatedDuringThisGame) {
			StartCoroutine("AlterateTimeScaleForStinkingMudBigText");
		}
		this.stinkingMud_hasBeenActivatedDuringThisGame = true;

		this.stinkingMud_ActivationNuageParticleSystem.Play();
		this.stinkingMud_IsActive = true;

		this.stinkingMud_AudioSourceHelper_Activation.PlayAudioClip(SoundLibraryForMainGame.manager.powerUp_StinkingMud_Explosion.GetRandomClip());
	}

	/// <summary>
	/// In mud the load fills at coefToLoad scaled by speedMultiplier, and it keeps refilling even
	/// while the power-up is active. Outside mud it drains at 1/Duration per second while active,
	/// or at coefToUnload scaled by speedMultiplier while idle.
	/// </summary>
	protected void ManualUpdateStinkingMud()
    {
		if (slowerDownDetector.isDetecting) {
			if (!this.stinkingMud_RecuperationParticleSystem.isPlaying) {
				this.stinkingMud_RecuperationParticleSystem.Play();
			}
			if (!this.stinkingMud_RecouvrementParticleSystem.enableEmission) {
				this.stinkingMud_RecouvrementParticleSystem.enableEmission = true;
				this.stinkingMud_RecouvrementParticleSystem.Play();
			}
			stinkingMud_Load = stinkingMud_Load + (Time.deltaTime * ChickenParameters.manager.speedMultiplier * this.stinkingMud_coefToLoad);
		} else {
			if (this.stinkingMud_RecuperationParticleSystem.isPlaying) {
				this.stinkingMud_RecuperationParticleSystem.Stop();
			}
			if (this.stinkingMud_RecouvrementParticleSystem.enableEmission) {
				this.stinkingMud_RecouvrementParticleSystem.enableEmission = false;
				this.stinkingMud_RecouvrementParticleSystem.Stop();
			}

			if (stinkingMud_IsActive) {
				this.stinkingMud_Load = this.stinkingMud_Load - (Time.deltaTime * this.stinkingMud_coefToDecreaseLoadDuringUse);
			} else {
				this.stinkingMud_Load = this.stinkingMud_Load - (Time.deltaTime * ChickenParameters.manager.speedMultiplier * this.stinkingMud_coefToUnload);
			}
		}

		// Activation and deactivation test the unclamped load before it is clamped. For example, a
		// load of 1.02 activates the power-up and is then clamped to 1.
		if (!this.stinkingMud_IsActive && this.stinkingMud_Load >= 1f) {
			this.ActivateStinkingMud();
		}

		if (this.stinkingMud_IsActive && this.stinkingMud_Load <= 0f) {
			DesactivateStinkingMud();
		}

		this.stinkingMud_Load = Mathf.Clamp01(this.stinkingMud_Load);

		if (this.stinkingMud_IsActive) {
			this.stinkingMud_ScalableVisualEffect._transform.localScale = Vector3.one * (this.stinkingMud_ScaleOfScalableEffectWhenDesactivation + (1f - this.stinkingMud_ScaleOfScalableEffectWhenDesactivation) * Mathf.Max(this.stinkingMud_Load, 0.001f));
		} else {
			// Below the threshold the ratio is negative and is floored at 0.001 before easing, so
			// the effect stays almost invisible.
			this.stinkingMud_ScalableVisualEffect._transform.localScale = Vector3.one * (Easing.Linear.easeIn(Mathf.Max(((this.stinkingMud_Load - this.stinkingMud_LoadNeededForScalableEffectWhenLoading)/(1 - this.stinkingMud_LoadNeededForScalableEffectWhenLoading)), 0.001f)));
		}

	}

	/// <summary>
	/// Stops the coroutine by name. If the coroutine had lowered the time scale, GameManager is
	/// asked to restore it, since nothing else would. The load restarts from 0.
	/// </summary>
	public void DesactivateStinkingMud()
    {
		StopCoroutine("AlterateTimeScaleForStinkingMudBigText");
		if (this.stinkingMud_timeSlowDownActive) {
			GameManager.manager.StartRestoreTimeScale();
		}
		stinkingMud_timeSlowDownActive = false;

		this.stinkingMud_Load = 0;
		this.stinkingMud_IsActive = false;

		stinkingMud_ActivationNuageParticleSystem.Stop();
		stinkingMud_RecuperationParticleSystem.Stop();
		stinkingMud_RecouvrementParticleSystem.Stop();
	}

	/// <summary>
	/// Uses realtimeSinceStartup because the time scale is pushed near zero. Waits out any pause
	/// before starting. While paused it remembers the remaining real time, then restarts the
	/// deadline from that remainder on resume, so paused time does not count.
	/// </summary>
	public IEnumerator AlterateTimeScaleForStinkingMudBigText() {

		var powerUpAnimationTime = this.stinkingMud_BigTextAnimationTime;

		while (GameManager.manager.gameState == GameManager.GameState.PAUSE) {
			yield return null;
		}

		var lowTimeScale = 0.01f;
		HUDManager.StartPowerUpAnimation_StinkingMud();

		this.stinkingMud_timeSlowDownActive = true;

		bool wasGamePaused = false;

		float durationToRestoreAfterPause = 0f;
		var timeToStopLowTimeScale = Time.realtimeSinceStartup + powerUpAnimationTime;
		while (Time.realtimeSinceStartup < timeToStopLowTimeScale) {

			while (GameManager.manager.gameState == GameManager.GameState.PAUSE) {

				if (!wasGamePaused) {
					wasGamePaused = true;
					durationToRestoreAfterPause = timeToStopLowTimeScale - Time.realtimeSinceStartup;
				}

				yield return null;
			}
			if (wasGamePaused) {
				wasGamePaused = false;
				timeToStopLowTimeScale = Time.realtimeSinceStartup + durationToRestoreAfterPause;
			}


			// The time scale follows the eased remaining fraction of the animation, clamped to
			// 0.01..1.
			Time.timeScale = Mathf.Clamp(Easing.Sinusoidal.easeIn(Mathf.Clamp01((timeToStopLowTimeScale - Time.realtimeSinceStartup)/powerUpAnimationTime)), lowTimeScale, 1f);

			// Values at or below 0.05 snap to 0, which makes Update skip those frames through its
			// deltaTime check.
			if (Time.timeScale <= 0.05f) {
				Time.timeScale = 0;
			}

			yield return null;
		}

		// When the animation ends, GameManager takes over restoring the time scale.
		GameManager.manager.StartRestoreTimeScale();
		this.stinkingMud_timeSlowDownActive = false;
	}

	public void ResetStinkingMudActivatedDuringThisGameFlag() {
		this.stinkingMud_hasBeenActivatedDuringThisGame = false;
	}

	#endregion

	#region Chickenator Functions

	/// <summary>
	/// For each part: reparents it, then collects the bone to hide and all of its descendants
	/// without duplicates. Each bone's scale is recorded only the first time it is seen, since
	/// parts can share bones. An empty boneToNullifyName hides no bones.
	/// </summary>
	protected void InitChickenator()
    {
		for (int i = 0; i < this.chickenatorGraphicalParts.Count; ++i) {

			var graphicalPart = this.chickenatorGraphicalParts[i];

			graphicalPart.partTransform.parent = Tools.FindChildRecursive(pouletGFX_Transform, graphicalPart.boneNameToAttach);
			graphicalPart.partTransform.localPosition = graphicalPart.localPosition;
			graphicalPart.partTransform.localEulerAngles = graphicalPart.localEulerAngles;
			graphicalPart.partTransform.localScale = graphicalPart.localScale;

			if (!string.IsNullOrEmpty(graphicalPart.boneToNullifyName)) {
				var bone = Tools.FindChildRecursive(pouletGFX_Transform, graphicalPart.boneToNullifyName);

				if (!graphicalPart.bonesToNullify.Contains(bone)) {
					graphicalPart.bonesToNullify.Add(bone);
				}

				if (!chickenator_bonesToNullify_OriginalLocalScales.ContainsKey(bone)) {
					chickenator_bonesToNullify_OriginalLocalScales.Add(bone, bone.localScale);
				}

				var allChildrenBones = new List<Transform>();
				Tools.FindAllChildrenRecursive(bone, ref allChildrenBones);

				for (int j = 0; j < allChildrenBones.Count; ++j) {

					var childrenBone = allChildrenBones[j];

					if (!graphicalPart.bonesToNullify.Contains(childrenBone)) {
						graphicalPart.bonesToNullify.Add(childrenBone);
					}

					if (!chickenator_bonesToNullify_OriginalLocalScales.ContainsKey(childrenBone)) {
						chickenator_bonesToNullify_OriginalLocalScales.Add(childrenBone, childrenBone.localScale);
					}
				}
			}
		}

	}

	/// <summary>
	/// Setting hit points to 0 first hides every part whose minimum is 1 or more and restores the
	/// zeroed bones before the parts are destroyed.
	/// </summary>
	protected void DestroyChickenatorGraphics()
    {
		chickenator_CurrentHitPoints = 0;
		UpdateChickenatorGraphic();
		
		for (int i = 0; i < this.chickenatorGraphicalParts.Count; ++i) {

			var graphicalPart = this.chickenatorGraphicalParts[i];
			Destroy(graphicalPart.partTransform.gameObject);
		}
	}

	/// <summary>
	/// Each activation restores the full hit points and restarts the duration from now.
	/// </summary>
	public void ActivateChickenator() {
		if (StatisticsManager.manager != null) {
			StatisticsManager.manager.PickUpPowerUp();
			StatisticsManager.manager.PickUpRobot();
		}

		this.chickenator_untilTime = Time.time + this.chickenator_Duration;
		this.chickenator_CurrentHitPoints = this.chickenator_OriginalHitPoints;
		this.chickenator_IsActive = true;
		if (onChickenatorActivationStateChanged != null) {
			onChickenatorActivationStateChanged(this.chickenator_IsActive);
		}

		UpdateChickenatorGraphic();
	}

	/// <summary>
	/// Hits within the invincibility window after the last accepted hit are ignored. Graphics
	/// update before the outcome, so parts whose minimum exceeds the new hit points vanish. At 0
	/// hit points the robot is destroyed and deactivated; otherwise the damage effects play.
	/// </summary>
	public void ChickenatorTakesDamage() {
		if (Time.time - this.chickenator_lastTimeDammaged > this.chickenator_InvincibilityAfterDammaged_Duration) {
			--this.chickenator_CurrentHitPoints;
			this.chickenator_lastTimeDammaged = Time.time;
			UpdateChickenatorGraphic();
			if (this.chickenator_CurrentHitPoints <= 0) {
				if (StatisticsManager.manager != null) {
					StatisticsManager.manager.DetroyRobot();
				}
				this.chickenator_DestroyParticleSystem.Play();
				this.DesactivateChickenator();
			} else {
				this.chickenator_DamageParticleSystem.Play();
				this.chickenator_AudioSourceHelper_Dammaged.PlayAudioClip(SoundLibraryForMainGame.manager.powerUp_Chickenator_Dammaged.GetRandomClip());
			}
		}
	}

	protected void ManualUpdateChickenator()
    {
		if (!chickenator_IsInfinite) 
        {
			if (this.chickenator_IsActive && Time.time > this.chickenator_untilTime - this.powerUp_AnnonceBeforeItEnds_TimeBeforePowerUpEnd && Time.time > this.powerUp_AnnonceBeforeItEnds_LastTimePlayed + 2 * this.powerUp_AnnonceBeforeItEnds_TimeBeforePowerUpEnd) 
            {
				this.powerUp_AnnonceBeforeItEnds_LastTimePlayed = Time.time;
				this.powerUp_AnnonceBeforeItEnds_AudioSourceHelper.PlayAudioClip(SoundLibraryForMainGame.manager.powerUp_NearEnd.GetRandomClip());
			}

			if (this.chickenator_IsActive && Time.time > this.chickenator_untilTime) 
            {
				// The no-damage statistic needs hit points equal to the full count when time runs
				// out.
				if (this.chickenator_CurrentHitPoints == this.chickenator_OriginalHitPoints && StatisticsManager.manager != null) {
					StatisticsManager.manager.RobotEndedWithoutDamage();
				}
				DesactivateChickenator();
			}
		}
	}

	/// <summary>
	/// First restores every currently hidden bone that still exists to its recorded scale. It then
	/// rebuilds the hidden list as the union of the bones of the parts now shown; Union removes
	/// duplicates. With 0 hit points and minimums of 1 or more, no part shows and no bone stays
	/// hidden.
	/// </summary>
	protected void UpdateChickenatorGraphic()
    {
        for (int i = 0; i < chickenator_bonesToNullify.Count; ++i)
        {
            var bone = chickenator_bonesToNullify[i];
            if (bone)
            {
                Vector3 oriScale;
                if (chickenator_bonesToNullify_OriginalLocalScales.TryGetValue(bone, out oriScale))
                {
                    bone.localScale = oriScale;
                }
            }
        }

		chickenator_bonesToNullify.Clear();

		for (int i = 0; i < this.chickenatorGraphicalParts.Count; ++i) {

			var graphicalPart = this.chickenatorGraphicalParts[i];

			graphicalPart.partRenderer.enabled = chickenator_CurrentHitPoints >= graphicalPart.minimumHitPointsToDisplay;

			if (graphicalPart.partRenderer.enabled) {
				chickenator_bonesToNullify = chickenator_bonesToNullify.Union(graphicalPart.bonesToNullify).ToList();
			}
		}
	}

	/// <summary>
	/// The zero scale is written every frame while active, after other updates that may rewrite
	/// bone transforms.
	/// </summary>
	protected void ManualLateUpdate_Chickenator()
    {
		if (this.chickenator_IsActive) {
			for (int i = 0; i < chickenator_bonesToNullify.Count; ++i) {
				chickenator_bonesToNullify[i].localScale = Vector3.zero;
			}
		}
	}

	/// <summary>
	/// Only the destruction effect depends on the power-up having been active. Setting hit points
	/// to 0 before UpdateChickenatorGraphic hides the parts and restores the bones.
	/// </summary>
	public void DesactivateChickenator() 
    {
        if (this.chickenator_IsActive)
        {
            GameObjectPoolManager.manager.CreateNewInstanceOf(this.powerUp_Destruction_NameOfParticleEffectInGameObjectPoolManager, this.pouletGFX_Parent.position);
        }

		this.chickenator_untilTime = -1;
		this.chickenator_CurrentHitPoints = 0;
		this.chickenator_IsActive = false;
		if (onChickenatorActivationStateChanged != null) {
			onChickenatorActivationStateChanged(this.chickenator_IsActive);
		}

		UpdateChickenatorGraphic();
	}
	#endregion

	public float GetCurrentSpeedForChicken() {
		return currentSpeedForChicken;
	}


	public void SpawnChickenDeathEffects()
    {
		this.aSH_Death.PlayAudioClip(SoundLibraryForMainGame.manager.chicken_death.GetRandomClip());

		// Death and rebirth share the same delayed particle restart; only the sound and the
		// particle system differ.
		StartCoroutine(SpawnChickenEffects_Coroutine(deathParticleSystem));
	}

	public void SpawnChickenResurectionEffects()
    {
		this.aSH_Rebirth.PlayAudioClip(SoundLibraryForMainGame.manager.chicken_rebirth.GetRandomClip());

		StartCoroutine(SpawnChickenEffects_Coroutine(resurectionParticleSystem));
	}
	
	/// <summary>
	/// Stops and clears the system with its children, then waits two frames. It then simulates a
	/// tiny restarted step before playing, so the system starts fresh wherever it sits by then.
	/// </summary>
	private IEnumerator SpawnChickenEffects_Coroutine(ParticleSystem psToPlayAtRightPosition)
    {
		psToPlayAtRightPosition.Stop(true);
		psToPlayAtRightPosition.Clear(true);
		

		yield return null;
		yield return null;

		psToPlayAtRightPosition.Simulate(0.005f, true, true);
		psToPlayAtRightPosition.Play(true);
	}
}
