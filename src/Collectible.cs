/*
 * Runs a pooled pickup that bobs and periodically spins while active. When the chicken's trigger
 * collider touches it, it is collected: it is optionally counted, spawns a particle effect, scales
 * down and returns itself to the pool. If the chicken's magnetic trigger reaches it first, a
 * coroutine pulls it toward the chicken's position. The animation runs on GameManager's onUpdate
 * event, which Activate subscribes to and Desactivate unsubscribes from. onCollected notifies its
 * listeners once and is then cleared.
 */
using UnityEngine;
using System.Collections;

public class Collectible : PoolableObject
{
	public bool isCountAsCollectible = false;
	/// <summary>
	/// Blocks a second collection while the pickup is shrinking, and keeps ScaleDownCoroutine's
	/// loop running.
	/// </summary>
	private bool isCollected = false;
	/// <summary>
	/// Captured in Activate from the current scale. It is the start value of the scale-down
	/// interpolation.
	/// </summary>
	private Vector3 originalScale;

	//***********************************************
	#region MAGNETISATION ATTRIBUTES
	//***********************************************
	public bool isMagnetizable = false;
	private bool isMagnetized = false;
	/// <summary>
	/// Accumulates across magnetization frames and is reset in both Activate and Desactivate.
	/// </summary>
	private float elapsedTimeOfMagnetization = 0;	
	#endregion
	//***********************************************


	//***********************************************
	#region ANIMATION ATTRIBUTES
	//***********************************************
	private float animationOscillationAbscisse=0f;

	public AnimationCurve rotationCurve;
	/// <summary>
	/// Time of the rotation curve's last key, set in Animation_Init. The curve must have at least
	/// one key, or the index -1 throws.
	/// </summary>
	protected float rotationCurveDuration;
	private float animationRotationAbscisse=0f;
	
	public Transform transformToAnimate;
	#endregion
	//***********************************************

	//***********************************************
	#region Additional animations on collection
	//***********************************************	

	//When an object is picked, its scale go gradually to zero in the scaleDownAnimatioDuration period.
	public float scaleDownAnimatioDurationt=0.2f;
	//When an object is picked, the instance given by name of particle effect in GameObjectPoolManager will be created in the same place.
	public string nameOfParticleEffectInGameObjectPoolManager = string.Empty;
	#endregion
	//***********************************************


	public delegate void OnCollected(Collectible c);
	/// <summary>
	/// CollectedForGroup invokes this at most once and then sets it to null.
	/// </summary>
	public event OnCollected onCollected;



	//distance to x axis needed to change the offset of oscillation curve
	public float distanceInfluenceOnDephasage = 8f;
	
	//level of oscillation of collectible on Y axis
	public float oscillationAmplitude = 0.35f; 	
	
	//time in seconds needed for one complete oscillation of a collectible.
	[Range(0.001f,10f)]
	public float oscillationPeriod=1f;

	//rotation animation 
	private float rotatonAnimation_WaitingDuration = 0.2f;
	/// <summary>
	/// Together with the waiting duration, this makes one rotation cycle last 0.2 + 0.5 = 0.7 s.
	/// </summary>
	private float rotatonAnimation_RotationDuration = 0.5f;

	#region PoolableObject functions
	
	public override void Init (string __gameObjectReferencedName)
	{
		base.Init (__gameObjectReferencedName);
		Animation_Init ();
	}

	public override void Activate ()
	{
		base.Activate ();
		isCollected = false;
		isMagnetized = false;

		// The scale is read at activation rather than cached in Init, so whatever scale the
		// instance has when activated is what it shrinks from.
		originalScale = _transform.localScale;

		elapsedTimeOfMagnetization = 0;
		Animation_Activate ();
	}

	public override void Desactivate ()
	{
		Animation_Desactivate ();
		elapsedTimeOfMagnetization = 0;

		isCollected = false;
		isMagnetized = false;
		// These names must match the strings used in StartCoroutine, because Unity's string form
		// only stops coroutines started by name.
		StopCoroutine("MagnetizationCoroutine");
		StopCoroutine("ScaleDownCoroutine");
		base.Desactivate ();
	}
	#endregion
	
	//Animation of rotation and oscillation
	protected void Animation_Init ()
	{
		rotationCurveDuration = rotationCurve.keys[rotationCurve.keys.Length - 1].time;
	}
	
	protected void Animation_Activate ()
	{
		// The phase is derived from world x, so neighbouring pickups bob out of step. For example,
		// x = 16 with distanceInfluenceOnDephasage 8 gives 2, which ManualUpdate wraps into the
		// period.
		float startAbscisse = _transform.position.x / distanceInfluenceOnDephasage;
		animationOscillationAbscisse = startAbscisse;
		animationRotationAbscisse = startAbscisse;
		// Must be paired with the removal in Animation_Desactivate, or a pooled instance would
		// keep animating.
		GameManager.manager.onUpdate += ManualUpdate;
	}
	
	protected void Animation_Desactivate ()
	{
		GameManager.manager.onUpdate -= ManualUpdate;
	}

	protected void ManualUpdate ()
	{
		// The oscillation value counts up and wraps within [0, oscillationPeriod). The rotation
		// value counts down and wraps within [0, 0.7).
		animationOscillationAbscisse = Mathf.Repeat (animationOscillationAbscisse + Time.deltaTime , oscillationPeriod);
		animationRotationAbscisse = Mathf.Repeat ( animationRotationAbscisse - Time.deltaTime , rotatonAnimation_WaitingDuration + rotatonAnimation_RotationDuration);

		// Height is a sine of the phase. For example, with period 1, a value of 0.25 gives
		// sin(π/2) = 1, so y = 0.35.
		transformToAnimate.localPosition = new Vector3(0, Mathf.Sin( (animationOscillationAbscisse/oscillationPeriod) * 2 * Mathf.PI)*oscillationAmplitude, 0);
		// Below 0.2 the angle is 0. Otherwise it is (value-0.2)/0.5*180, so 0.45 gives 90°.
		// Because the value counts down, the angle runs from 180 to 0, holds 0 for 0.2 s, then
		// jumps back to 180.
		transformToAnimate.localEulerAngles = new Vector3(0, (animationRotationAbscisse < rotatonAnimation_WaitingDuration ? 0 : (animationRotationAbscisse-rotatonAnimation_WaitingDuration)/rotatonAnimation_RotationDuration*180f), 0);
	}

	


	#region TRIGGERS functions
	public void OnTriggerEnter(Collider other)
	{
		if (!isCollected)
		{
			
			// Counting is optional, but every chicken contact runs both collection steps.
			if (other == GameManager.manager.chickenTriggerCollider)
			{
				if (isCountAsCollectible)
				{
					GameManager.manager.Collect();
				}
				Collected();
				CollectedForGroup();
			}
			else if (_gameObject.activeInHierarchy && isMagnetizable && other == GameManager.manager.chickenController.magneticChicken_Trigger && GameManager.manager.chickenController.magneticChicken_Trigger.enabled)
			{
				// Requires the object to be active, magnetizable, and the chicken's magnetic
				// trigger to be enabled. isMagnetized is not checked first, so another entry
				// starts a second coroutine.
				isMagnetized = true;
				StartCoroutine("MagnetizationCoroutine");
			}
		}
	}
	#endregion

	#region COROUTINES
	public IEnumerator MagnetizationCoroutine()
	{

		float easeCompletion = 0;
		// Ends when completion reaches 1, when the chicken dies, or when isMagnetized is cleared.
		// During a pause it keeps yielding without progress.
		while (isMagnetized && easeCompletion < 1)
		{
			if (GameManager.manager.IsChickenDead())
			{
				isMagnetized = false;
				break;
			}

			if (GameManager.manager.gameState != GameManager.GameState.PAUSE)
			{
				elapsedTimeOfMagnetization += Time.deltaTime;
				// A non-positive magnetization time falls back to 1 s.
				easeCompletion = elapsedTimeOfMagnetization / (GameManager.manager.chickenController.magneticChicken_timeOfMagnetization > 0 ? GameManager.manager.chickenController.magneticChicken_timeOfMagnetization : 1f);

				// Interpolates from the current position each frame, not the start, so the pull
				// compounds as the eased factor grows.
				_transform.position = Vector3.Lerp(_transform.position, GameManager.manager.pouletTransform.position, Easing.Exponential.easeIn( easeCompletion ));
			}

			yield return null;
		}
	}

	public IEnumerator ScaleDownCoroutine()
	{
		float animationDuration = scaleDownAnimatioDurationt;
		
		float elapsedTimeOfAnimation = 0f;
		float easeCompletion = 0;
		// Ends on completion or chicken death. In both cases the object is then returned to the
		// pool.
		while (isCollected && easeCompletion < 1f)
		{
			if (GameManager.manager.IsChickenDead())
			{
				break;
			}
			if (GameManager.manager.gameState != GameManager.GameState.PAUSE)
			{
				elapsedTimeOfAnimation += Time.deltaTime;
				easeCompletion = elapsedTimeOfAnimation / (  animationDuration > 0f ?  animationDuration : 1f);
				
				// Shrinks to 0.01 of unit scale rather than to zero.
				_transform.localScale = Vector3.Lerp(originalScale, Vector3.one*0.01f , Easing.Exponential.easeOut(easeCompletion));
			}
			yield return null;
		}

		GameObjectPoolManager.manager.DestroyGameObject(_gameObject);
	}
	#endregion

	#region COLLECTED FUNCTIONS
	/// <summary>
	/// Virtual, so subclasses can change what collection does. isCollected is set before the
	/// coroutine starts because the coroutine's loop checks it.
	/// </summary>
	protected virtual void Collected()
	{

		if (!string.IsNullOrEmpty(nameOfParticleEffectInGameObjectPoolManager))
		{
			GameObjectPoolManager.manager.CreateNewInstanceOf(nameOfParticleEffectInGameObjectPoolManager , _transform.position);
		}
		isCollected = true;
		StartCoroutine("ScaleDownCoroutine");
	}

	protected void CollectedForGroup()
	{
		if (onCollected != null)
		{
			onCollected(this);
			// Cleared so listeners get a single call, and so the pickup no longer references them.
			onCollected = null;
		}
		// Unparented so the pickup no longer follows its former parent's transform while it
		// finishes scaling down.
		_transform.parent = null;
	}

	#endregion



	public static Collectible GetComponentIn(GameObject go)
	{
		return go.GetComponent<Collectible>();
	}
}
