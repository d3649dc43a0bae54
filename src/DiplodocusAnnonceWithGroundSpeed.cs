/*
 * Announces a diplodocus as a pooled pattern element. When the chicken's trigger collider enters
 * the announce trigger, a coroutine places the announce transform at a camera-relative point,
 * shows the head renderers, plays the announce clip, and slides the transform right each frame
 * until the clip stops. If the chicken's stinking mud turns on during that clip, the
 * not-yet-triggered Diplodocus siblings under the same parent go to
 * GameObjectPoolManager.DestroyGameObject. Past a set fraction of the clip, the slide speed also
 * decays toward zero. Init wires the trigger delegates and caches the animation state before
 * Activate is used, and a separate survive trigger only reports statistics.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class DiplodocusAnnonceWithGroundSpeed : PoolableObject
{
	public ColliderMessageDelegate	annonceTrigger;
	public ColliderMessageDelegate	surviveTrigger;

	public Transform 		annonceTransform;
	public List<Renderer>	diploRenderers;
	
	// animations
	public Animation	annonceAnimation;
	public AnimationClip	annonceAnimationClip;
	/// <summary>
	/// Cached once in Init by clip name, so AnnonceMovement can set the playback speed and read
	/// normalizedTime each frame.
	/// </summary>
	AnimationState annonceAnimationState;

	public float annonceAnimationSpeed;
	public float annonceSpeed;
	public Vector3	annoncePositionRelativeToCamera;
	
	/// <summary>
	/// Decaying slide speed used only once the stinking mud retract starts; reset to annonceSpeed
	/// at the start of every AnnonceMovement run.
	/// </summary>
	float stinkingMud_EffectiveSpeed;
	
	/// <summary>
	/// One-shot guard so the movement starts at most once per activation; Activate clears it.
	/// </summary>
	bool annonceTriggered;

	// For dealing with subanimations
	public AudioSourceHelper aSH_Shout;

	/// <summary>
	/// Compared with the clip's normalizedTime: with 0.5, the diplo keeps full speed until half the
	/// clip has played, even if the mud came on earlier.
	/// </summary>
	public float stinkingMud_AnimationCompletionBeforeRetract = 0.5f;
	/// <summary>
	/// Speed lost per second during the retract; with annonceSpeed 3 and a value of 1, the slide
	/// stops after 3 seconds of retract.
	/// </summary>
	public float stinkingMud_SlowOnSpeed = 1.0f;

	//////////////////////////////////////////////////
	// Animation events
	public List<EventOnAnimationClipHelper.EventOnAnimClip> eventsOnAnimation;

	//////////////////////////////////////////////////
	// Poolable Object interface
	//////////////////////////////////////////////////
	static bool shouldAddEventToAnimationClip = true;

	public override void Init(string __gameObjectReferencedName)
	{
		base.Init(__gameObjectReferencedName);

		if (annonceTrigger == null)
		{
			Debug.LogError("DiplodocusAnnonceWithGroundSpeed has no annonceTrigger");
		}
		else
		{
			annonceTrigger.onTriggerEnterDelegate += OnAnnonceTriggerEnter;
		}

		if (surviveTrigger == null)
		{
			Debug.LogError("DiplodocusAnnonceWithGroundSpeed has no surviveTrigger");
		}
		else
		{
			surviveTrigger.onTriggerEnterDelegate += OnSurviveTriggerEnter;
		}

		//--------------------------------------------------
		annonceAnimationState = annonceAnimation[annonceAnimationClip.name];

		// Adds one event relay component per Init call and registers the clip events listed in
		// eventsOnAnimation.
		InitAnimationEvents();
	}

	public override void Activate()
	{
		base.Activate();

		// Re-enabled here because Desactivate turns it off.
		annonceTrigger._collider.enabled = true;
		
		annonceTriggered = false;

		SetDiplodocusHeadActive(false);

		// Every activation requests a diplodocus spawn from the level pattern manager.
		LevelPatternManager.manager.DemandDiploSpawn();
	}

	public override void Desactivate()
	{
		// Stopping by name works because StartAnnonceMovement starts the coroutine by the same
		// string name.
		StopCoroutine("AnnonceMovement");

		SetDiplodocusHeadActive(false);
		
		annonceTrigger._collider.enabled = false;

		annonceAnimation.Stop();
		
		base.Desactivate();
	}

	public override void LoadParameters(Dictionary<string, string> parameters)
	{
		base.LoadParameters(parameters);

		/////////////////////////////
		if (parameters.ContainsKey("annonceSpeed") == true)
		{
			// InvariantCulture makes "1.5" parse the same on every device locale; a malformed
			// value makes float.Parse throw.
			annonceSpeed = float.Parse(parameters["annonceSpeed"], CultureInfo.InvariantCulture);
		}
		else
		{
			Debug.LogWarning("No annonceSpeed for component");
		}

		/////////////////////////////
		if (parameters.ContainsKey("surviveTriggerTransformLocalPositionX") &&
			parameters.ContainsKey("surviveTriggerTransformLocalPositionY") &&
			parameters.ContainsKey("surviveTriggerTransformLocalPositionZ"))
		{
			// Applied only when all three axis keys are present; otherwise the trigger keeps its
			// current local position.
			surviveTrigger._transform.localPosition = new Vector3(	
				float.Parse(parameters["surviveTriggerTransformLocalPositionX"], CultureInfo.InvariantCulture), 
				float.Parse(parameters["surviveTriggerTransformLocalPositionY"], CultureInfo.InvariantCulture), 
				float.Parse(parameters["surviveTriggerTransformLocalPositionZ"], CultureInfo.InvariantCulture));
		}
	}
	
	public override Dictionary<string, string> SaveParameters()
	{
		Dictionary<string, string> parameters = base.SaveParameters();
		
		/////////////////////////////
		parameters.Add("annonceSpeed", annonceSpeed.ToString(CultureInfo.InvariantCulture));
		
		/////////////////////////////
		parameters.Add("surviveTriggerTransformLocalPositionX", surviveTrigger._transform.localPosition.x.ToString(CultureInfo.InvariantCulture));
		parameters.Add("surviveTriggerTransformLocalPositionY", surviveTrigger._transform.localPosition.y.ToString(CultureInfo.InvariantCulture));
		parameters.Add("surviveTriggerTransformLocalPositionZ", surviveTrigger._transform.localPosition.z.ToString(CultureInfo.InvariantCulture));

		return parameters;
	}

	//////////////////////////////////////////////////
	// Animation Events
	//////////////////////////////////////////////////

	void InitAnimationEvents()
	{
		// The relay sits on the Animation's GameObject so clip events named Shout find a receiver
		// there and are forwarded to PlaySound_Shout.
		DiplodocusAnnonceWithGroundSpeed_AnimationEventRelay eventRelay = annonceAnimation.gameObject.AddComponent<DiplodocusAnnonceWithGroundSpeed_AnimationEventRelay>();

		eventRelay.onShout += PlaySound_Shout;

		for (int k = 0; k < eventsOnAnimation.Count; k++)
		{
			EventOnAnimationClipHelper.EventOnAnimClip eventOnAnimation = eventsOnAnimation[k];
			EventOnAnimationClipHelper.AddEventOnAnimation(annonceAnimation[eventOnAnimation.clipName].clip, eventOnAnimation, shouldAddEventToAnimationClip);
		}

		// Static, so only the first InitAnimationEvents call from any instance passes true to
		// AddEventOnAnimation; every later call passes false.
		shouldAddEventToAnimationClip = false;
	}
	
	void PlaySound_Shout()
	{
		aSH_Shout.PlayAudioClip(SoundLibraryForMainGame.manager.diploHead_Shout.GetRandomClip());
	}

	//////////////////////////////////////////////////
	// Local calls
	//////////////////////////////////////////////////

	void SetDiplodocusHeadActive(bool shouldActivate)
	{
		// Only the renderers are toggled, so the head's GameObject and its colliders keep their
		// state.
		foreach (Renderer diploRenderer in diploRenderers)
		{
			diploRenderer.enabled = shouldActivate;
		}
	}

	void DesactivateDiplodocusLegsInPattern()
	{
		// Siblings are gathered in one pass and destroyed in a second, so nothing is destroyed
		// while the GetChild index loop is running.
		List<Diplodocus> legsToDestroy = new List<Diplodocus>();
		Transform t_parent = _transform.parent;
		int nChildren = t_parent.GetChildCount();
		for (int iChildren = 0; iChildren < nChildren; iChildren++)
		{
			Transform t_child = t_parent.GetChild(iChildren);
			Diplodocus diploPart = t_child.GetComponent<Diplodocus>();
			// Diplodocus parts already triggered are kept; only untriggered ones are removed.
			if (diploPart != null && diploPart.HasBeenTriggered() == false)
			{
				legsToDestroy.Add(diploPart);
			}
		}

		for (int iDiplo = 0; iDiplo < legsToDestroy.Count; iDiplo++)
		{
			GameObjectPoolManager.manager.DestroyGameObject(legsToDestroy[iDiplo].gameObject);
		}
	}

	void StartAnnonceMovement()
	{
		StartCoroutine("AnnonceMovement");
	}

	public IEnumerator AnnonceMovement()
	{
		// TransformPoint turns the camera-local offset into a world position at the camera's
		// current place.
		annonceTransform.position = GameManager.manager.chickenCamera._transform.TransformPoint(annoncePositionRelativeToCamera);
		
		SetDiplodocusHeadActive(true);

		stinkingMud_EffectiveSpeed = annonceSpeed;
		bool hasStinkingMudBeenActivated = false;

		annonceAnimation.Play(annonceAnimationClip.name);
		// Playback speed scales with the game pace: annonceAnimationSpeed 0.5 with
		// horizontalNormalSpeed 2 gives speed 1.
		annonceAnimationState.speed = annonceAnimationSpeed * ChickenParameters.manager.horizontalNormalSpeed;

		while (annonceAnimation.isPlaying == true)
		{
			bool oldStinkingState = hasStinkingMudBeenActivated;
			// Sticky OR: once the mud has been seen it stays true for the rest of this run, even
			// if the mud turns off.
			hasStinkingMudBeenActivated = hasStinkingMudBeenActivated || GameManager.manager.chickenController.stinkingMud_IsActive;

			// new activation of the stinking mud => desactivate the legs that were not in game yet (and close to destroy)
			if (oldStinkingState != hasStinkingMudBeenActivated)
			{
				// Reached only on the frame the flag flips from false to true, so the legs are
				// removed and the stat is counted once per run.
				DesactivateDiplodocusLegsInPattern();

				// stats
				if (StatisticsManager.manager != null)
				{
					StatisticsManager.manager.ChickenRepulseWithStink();
				}
			}
			
			// Full speed holds while there is no mud, or while the clip is still below the retract
			// threshold.
			if (hasStinkingMudBeenActivated == false || annonceAnimationState.normalizedTime < stinkingMud_AnimationCompletionBeforeRetract)
			{
				// annonce moving normally
				annonceTransform.Translate(Vector3.right * annonceSpeed * ChickenParameters.manager.horizontalNormalSpeed * Time.deltaTime);
			}
			else
			{
				// the poulet is using his stinking mud => the diplo is decelerating
				stinkingMud_EffectiveSpeed = Mathf.Max(0.0f, stinkingMud_EffectiveSpeed - Time.deltaTime * stinkingMud_SlowOnSpeed);
				// Same horizontal scaling as the normal branch, but using the decayed speed, which
				// Mathf.Max keeps from going below zero.
				annonceTransform.Translate(Vector3.right * stinkingMud_EffectiveSpeed * ChickenParameters.manager.horizontalNormalSpeed * Time.deltaTime);
			}

			// wait for next frame
			yield return null;
		}
		
		// Hides the head once the clip stops playing.
		SetDiplodocusHeadActive(false);
	}

	void OnAnnonceTriggerEnter(Collider other)
	{
		// Only the chicken's trigger collider counts, and only the first entry per activation.
		if (annonceTriggered == false && other == GameManager.manager.chickenTriggerCollider)
		{
			annonceTriggered = true;

			StartAnnonceMovement();
		}
	}

	void OnSurviveTriggerEnter(Collider other)
	{
		// Counts every entry of the chicken's collider, with no once-only guard.
		if (other == GameManager.manager.chickenTriggerCollider && StatisticsManager.manager != null)
		{
			StatisticsManager.manager.SurviveDiplodocus();
		}
	}
}
