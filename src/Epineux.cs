/*
 * Spiky obstacle whose kill-zone triggers kill the chicken or chicks. If the chicken is armored
 * (chickenator) or still in its post-damage invincibility window, the spikes break apart instead.
 * SimulateDestruction picks a burst origin, gives each part a random speed and a direction away
 * from that origin, and subscribes a per-frame update to GameManager.onUpdate that moves the parts
 * and bends them downward. Physical colliders are enabled only while chickenator is active and the
 * obstacle is intact, re-evaluated on each chickenator state change. Init saves part local
 * transforms, Activate restores them, and Desactivate unsubscribes the update.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Epineux : Destructible
{
	public List<ColliderMessageDelegate>	triggersKillZone;
	public bool shouldKillPoulet = true;
	public bool shouldKillPoussins = true;
	/// <summary>
	/// When true, the chicken goes through the armored-kill path, and only once the invincibility
	/// window has passed.
	/// </summary>
	public bool shouldOnlyDamageArmoredPoulet = true;

	public List<Collider>	physicalColliders;

	// Sound
	public AudioSource audioSource_Destruction;

	// Destruction animation
	[Serializable]
	public class EpineuDestroyedPart
	{
		public Transform 	partTransform;
		[HideInInspector]
		public float 		movementVelocity;
		[HideInInspector]
		public Vector3 		movementDirection;

		/// <summary>
		/// Captured once in Init and written back in Activate, so a reused obstacle starts intact.
		/// </summary>
		Vector3				originalLocalPosition;
		Vector3				originalLocalEulerAngles;
	
		public void Move(float deltaTime)
		{
			// World space, so the world-computed direction applies whatever the part's rotation.
			partTransform.Translate(movementDirection * movementVelocity * deltaTime, Space.World);
		}

		public void SaveTransformLocalInfos()
		{
			originalLocalPosition = partTransform.localPosition;
			originalLocalEulerAngles = partTransform.localEulerAngles;
		}

		public void ResetTransformLocalInfos()
		{
			partTransform.localPosition = originalLocalPosition;
			partTransform.localEulerAngles = originalLocalEulerAngles;
		}
	}

	public List<EpineuDestroyedPart>	epineuDestroyedParts;

	/// <summary>
	/// Lerp rate toward the downward vector; higher values bend the flight downward sooner.
	/// </summary>
	public float		fakeGravityDamping = 1.0f;

	/// <summary>
	/// After this many seconds the parts stop moving; the update stays subscribed until
	/// Desactivate.
	/// </summary>
	public float		destructionMaxDuration = 20;

	/// <summary>
	/// Scales the direction's z before normalizing: an offset of (1,0,0.1) becomes (1,0,10),
	/// normalized to about (0.1,0,0.995), so the parts fly mostly along z.
	/// </summary>
	public float		destructionZDirectionMultiplier = 100;
	public float		destructionMinSpeed = 1.0f;
	public float		destructionMaxSpeed = 5.0f;

	/// <summary>
	/// Set by SimulateDestruction; it blocks the kill zone, a second destruction and the physical
	/// colliders.
	/// </summary>
	bool				isDestroyed;
	float				destructionEndTime;

	public Vector3		destructionStartPointOffset;

	public List<Transform>	destructionParticlesSpawnPlaceholders;

	public override void Init(string __gameObjectReferencedName)
	{
		base.Init(__gameObjectReferencedName);

		if (triggersKillZone == null || triggersKillZone.Count <= 0)
		{
			Debug.LogError("Epineux has no triggersKillZone");
		}
		else
		{
			for (int k = 0; k < triggersKillZone.Count; k++)
			{
				ColliderMessageDelegate triggerKillZone = triggersKillZone[k];
				triggerKillZone.onTriggerEnterDelegate += OnKillZoneTriggerEnter;
			}
		}

		// init transform in local
		for (int k = 0; k < epineuDestroyedParts.Count; k++)
		{
			epineuDestroyedParts[k].SaveTransformLocalInfos();
		}

		// Must be false before CheckForChickenator so the colliders are computed for an intact
		// obstacle.
		isDestroyed = false;

		// Starts with the physical colliders off, as chickenator is taken as inactive here.
		CheckForChickenator(false);
		GameManager.manager.chickenController.onChickenatorActivationStateChanged += CheckForChickenator;
	}

	public override void Activate()
	{
		base.Activate();

		// reset transform in local
		for (int k = 0; k < epineuDestroyedParts.Count; k++)
		{
			epineuDestroyedParts[k].ResetTransformLocalInfos();
		}

		isDestroyed = false;
	}

	public override void Desactivate()
	{
		if (isDestroyed == true)
		{
			// The update is subscribed only once destruction has happened, so it is removed only
			// in that case.
			GameManager.manager.onUpdate -= ManualUpdate_DestructionAnimation;
		}

		base.Desactivate();
	}

	protected void CheckForChickenator(bool chickenator_IsActive)
	{
		// Colliders are solid only for an armored chicken hitting intact spikes.
		bool shouldActivateCollider = chickenator_IsActive && isDestroyed == false;

		// and not in IsDestroyed
		for (int k = 0; k < physicalColliders.Count; k++)
		{
			Collider physicalCollider = physicalColliders[k];

			physicalCollider.enabled = shouldActivateCollider;
		}
	}

	void OnKillZoneTriggerEnter(Collider other)
	{
		if (isDestroyed == false)
		{
			if (shouldKillPoulet == true && other == GameManager.manager.chickenTriggerCollider)
			{
				// FLURRY
				if (shouldOnlyDamageArmoredPoulet == false || GameManager.manager.chickenController.chickenator_IsActive == false)
				{
					// do not log if chickenator is on
					if (FlurryCustomManager.manager != null)
					{
						FlurryCustomManager.manager.LogChickenDeath("CHICKEN_KILLED_BY_EPINEUX", 
						                                            GameManager.manager.distanceReached, 
						                                            ChickenParameters.manager.speedMultiplier, 
						                                            LevelPatternManager.manager.currentLevelPatternName,
						                                            LevelPatternManager.manager.currentLevelIndex);
					}
				}

				// destroy the spikes' romdom parts
				if (GameManager.manager.chickenController.chickenator_IsActive == true || Time.time - GameManager.manager.chickenController.chickenator_lastTimeDammaged < GameManager.manager.chickenController.chickenator_InvincibilityAfterDammaged_Duration)
				{
					SimulateDestruction();
				}

				if (shouldOnlyDamageArmoredPoulet == false)
				{
					// Kills regardless of armor or invincibility.
					GameManager.manager.KillChickenButNotPoussins();
				}
				else
				{
					// Strictly greater, so a hit exactly at the end of the window doesn't kill.
					if (Time.time - GameManager.manager.chickenController.chickenator_lastTimeDammaged > GameManager.manager.chickenController.chickenator_InvincibilityAfterDammaged_Duration)
					{
						GameManager.manager.KillChickenPossiblyArmoredButNotPoussins();
					}
				}
			}

			// Checked independently of the chicken branch, so a chick can be killed on the same
			// trigger pass.
			if (shouldKillPoussins == true && LayerLibraryForMainGame.manager.poussinsLayer.Contains(other) == true)
			{
				PoussinsManager.manager.KillPoussin(other.gameObject);
			}
		}
	}

	//////////////////////
	public override void SimulateDestruction()
	{
		if (isDestroyed == false)
		{
			isDestroyed = true;
			destructionEndTime = Time.time + destructionMaxDuration;

			// The y gets replaced by the offset's y alone, so the origin's height is offset.y plus
			// the parts' mean y, not the obstacle's own height.
			Vector3 destructionStartPoint = _transform.position + destructionStartPointOffset;
			destructionStartPoint.y = destructionStartPointOffset.y;
			float yMean = 0.0f;

			// Find X and Y for direction
			for (int k = 0; k < epineuDestroyedParts.Count; k++)
			{
				EpineuDestroyedPart destroyedPart = epineuDestroyedParts[k];
				Vector3 destroyedPartPosition = destroyedPart.partTransform.position;
				// The origin x ends as the smallest of the offset point's x and every part's x, so
				// parts fly toward +x.
				destructionStartPoint.x = Mathf.Min(destroyedPartPosition.x, destructionStartPoint.x); // get the smallest x in the list
				yMean += destroyedPartPosition.y; // mean
			}

			destructionStartPoint.y += yMean / epineuDestroyedParts.Count;

			// Z is equal to the chicken
			destructionStartPoint.z = GameManager.manager.pouletTransform.position.z;

			// Set Direction and Velocity
			for (int k = 0; k < epineuDestroyedParts.Count; k++)
			{
				EpineuDestroyedPart destroyedPart = epineuDestroyedParts[k];
				// Random speed in [destructionMinSpeed, destructionMaxSpeed], scaled by the game's
				// speed multiplier.
				destroyedPart.movementVelocity = UnityEngine.Random.Range(destructionMinSpeed, destructionMaxSpeed) * ChickenParameters.manager.speedMultiplier;

				Vector3 destructionDirection = destroyedPart.partTransform.position - destructionStartPoint;
				destructionDirection.z *= destructionZDirectionMultiplier;

				destroyedPart.movementDirection = destructionDirection.normalized;
			}
			
			// create particle effect
			if (string.IsNullOrEmpty(nameOfParticleEffectInGameObjectPoolManager) == false)
			{
				// One particle instance per placeholder, at that placeholder's position.
				for (int k = 0; k < destructionParticlesSpawnPlaceholders.Count; k++)
				{
					GameObjectPoolManager.manager.CreateNewInstanceOf(nameOfParticleEffectInGameObjectPoolManager, destructionParticlesSpawnPlaceholders[k].position);
				}
			}
			
			// sound
			if (OptionsManager.manager != null && OptionsManager.manager.isSoundsOn == true)
			{
				audioSource_Destruction.PlayOneShot(SoundLibraryForMainGame.manager.epineuxDestruction.GetRandomClip());
			}
			
			// Add to update
			GameManager.manager.onUpdate += ManualUpdate_DestructionAnimation;
		}
	}

	void ManualUpdate_DestructionAnimation()
	{
		// Parts move only until destructionEndTime; after that this runs but does nothing.
		if (isDestroyed == true && Time.time < destructionEndTime)
		{
			for (int k = 0; k < epineuDestroyedParts.Count; k++)
			{
				EpineuDestroyedPart destroyedPart = epineuDestroyedParts[k];

				destroyedPart.Move(Time.deltaTime);

				// The target vector has length 2 and isn't renormalized, so over time the
				// direction nears (0,-2,0) and the parts fall at up to twice movementVelocity.
				destroyedPart.movementDirection = Vector3.Lerp(destroyedPart.movementDirection, Vector3.down * 2.0f, fakeGravityDamping * Time.deltaTime);
			}
		}
	}
}
