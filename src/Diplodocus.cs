/*
 * Drives a pooled diplodocus that stays hidden until the chicken's trigger collider enters its
 * trigger. It then walks through a scripted run of legacy Animation clips: when useFirstStep is
 * set, a translation and a fall come first, then one loop step per entry in steps, then a lift.
 * LoadParameters and SaveParameters turn the tunable fields, the steps and the trigger and body
 * transforms into a string dictionary and back. Init must run first: it records the body's resting
 * local position, hooks the trigger and registers the scaled loop state that StepLoop rescales for
 * each step. Clip speeds are derived from ChickenParameters.manager.horizontalNormalSpeed, and the
 * movement coroutines are started and stopped by name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class Diplodocus : PoolableObject {
	
	// -------------- Public exports

	public   float							fakeDistanceForDelay;
	/// <summary>
	/// Distance covered by the translation clip just before the fall, taken as a share of
	/// distanceOfInitialTranslation; LoadParameters clamps it into 0..distanceOfInitialTranslation.
	/// </summary>
	public   float							distanceBeforeFirstStep;

	/// <summary>
	/// Played in list order by StepLoop; each entry's distance scales the loop clip and also sets
	/// how far the body is moved before the following step.
	/// </summary>
	public   List<DiploStep>				steps;
	/// <summary>
	/// Divided by horizontalNormalSpeed in StepLoop, so the real wait gets shorter as the chicken
	/// gets faster.
	/// </summary>
	public   float							pauseTimeBeforeLiftAnimation;

	// Trigger
	public   Transform						triggerTranform;

	// Diplo game object
	public   GameObject						diploGameObject;
	/// <summary>
	/// SetDiplodocusActive switches every entry of these three lists together, showing or hiding
	/// the body without changing the GameObject's active state.
	/// </summary>
	public   List<Renderer>					diploRenderers;
	public   List<Collider>					diploColliders;
	public   List<Projector>				diploProjectors;

	/// <summary>
	/// Filled lazily by the diploTransform getter; StepLoop reads this field directly, which relies
	/// on Init having read the getter first.
	/// </summary>
	private  Transform						_diploTransform; // Child of DiploTrigger transform

	// Animations
	public   AnimationClip 					translationAnimClip;
	public   AnimationClip 					fallAnimClip;
	public   AnimationClip 					loopAnimClip;
	public   AnimationClip 					liftAnimClip;

	/// <summary>
	/// Registered in Init as a second state of animationDiplo, named after loopAnimClip with
	/// "_Scaled" appended.
	/// </summary>
	private  AnimationClip 					loopAnimClipScaled; // The loopAnimClip, animated with curves duplicated and scaled on visual, so on scale parameter can be applied to baked curves.

	// Animations components
	public   Animation						animationDiplo;

	// Colliders
	public   ColliderMessageDelegate		diplodocusTrigger;

	/// <summary>
	/// Guards OnDiplodocusTriggerEnter so only the first entry starts movement; Init, Activate and
	/// Desactivate clear it.
	/// </summary>
	private  bool							triggered;

	// Movement data
	// All the floats are calculated with the unit : Animation speed / Chicken horizontal speed
	[HideInInspector]
	public   readonly float					distanceOfInitialTranslation		= 24.96104f;
	/// <summary>
	/// translationSpeedX is about distanceOfInitialTranslation / translationTime (24.96104 /
	/// 3.333333 ≈ 7.4883), the horizontal speed of the translation clip at speed 1.
	/// </summary>
	[HideInInspector]
	public   readonly float					translationTime						= 3.333333f;
	[HideInInspector]
	public   readonly float					translationSpeedX					= 7.488312f;

	[HideInInspector]
	public   readonly Vector3				positionAtFallStart					= new Vector3 (-10.7021f, 4.631592f, 0f);
	[HideInInspector]
	public   readonly float					fallTime							= 1.666667f;
	[HideInInspector]
	public   readonly float					fallSpeedX							= 6.567149f;

	/// <summary>
	/// Likewise loopSpeedX ≈ distanceBetweenTwoSteps / loopTime (19.24231 / 3.333334 ≈ 5.7727); a
	/// step with exactly this distance gets a scale factor of 1.
	/// </summary>
	[HideInInspector]
	public   readonly float					distanceBetweenTwoSteps				= 19.24231f;
	[HideInInspector]
	public   readonly float					loopTime							= 3.333334f;
	[HideInInspector]
	public   readonly float					loopSpeedX							= 5.772692f;

	[HideInInspector]
	public   readonly Vector3				positionAtLiftEnd					= new Vector3 (13.18344f, 13.61632f, 0f);
	[HideInInspector]
	public   readonly float					liftTime							= 1.333333f;
	[HideInInspector]
	public   readonly float					liftSpeedX							= 9.705219f;

	// Movement speeds
	public   float							speedRelativeToChickenSpeedBeforeFirstStep = 1f;
	/// <summary>
	/// When false, the trigger skips InitialMovement and starts StepLoop directly; if
	/// activateOnlyWhenTriggered is missing from the loaded parameters, this flag also decides that
	/// one.
	/// </summary>
	public   bool							useFirstStep						= true;
	/// <summary>
	/// When false, LoadParameters shows the body at once and poses it with SetInPosition instead of
	/// waiting for the trigger.
	/// </summary>
	public   bool							activateOnlyWhenTriggered			= true;

	/// <summary>
	/// Recorded in Init; Activate puts the body back here on every reuse from the pool, because
	/// StepLoop moves the transform forward step by step.
	/// </summary>
	private  Vector3						_firstStepDiplodocusLocalPosition;
	/// <summary>
	/// Index in steps of the next step to play; StepLoop advances it, and Activate and Desactivate
	/// reset it to 0.
	/// </summary>
	private  int							currentStepIndex;

	public   float							fallAnimationSpeed = 1f; // Speed of the fall animation clip.
	public   float							liftAnimationSpeed = 1f; // Speed of the lift animation clip.

	// Sounds
	public 	 AudioSourceHelper				aSH_StepOnGround;
	public   AudioSourceHelper				aSH_Passage;

	// Animation events (extensible for multiple animations with functions).
	public	 List<EventOnAnimationClipHelper.EventOnAnimClip>				eventsOnAnimation;
	/// <summary>
	/// InitAnimationEvents always passes true when adding these, unlike eventsOnAnimation.
	/// </summary>
	public	 List<EventOnAnimationClipHelper.EventOnAnimClip>				eventsOnAnimationClipScaled;

	// -------------- Getters

	public Transform diploTransform {
		get {
			if (_diploTransform == null) {
				_diploTransform = diploGameObject.transform;
			}
			return _diploTransform;
		}
	}

	public Vector3 firstStepDiplodocusLocalPosition {
		get {
			return _firstStepDiplodocusLocalPosition;
		}
	}

	public bool HasBeenTriggered() {
		return triggered;
	}

	// -------------- PoolableObject functions and delegates

	public override void Init(string __gameObjectReferencedName) {
		base.Init(__gameObjectReferencedName);

		// Trigger : Diplodocus will appear in screen (out of view) after trigger : trigger should be before chicken collision checker appear.
		if (diplodocusTrigger == null) {
			Debug.LogError("Diplodocus has no diplodocusTrigger");
		} else {
			diplodocusTrigger.onTriggerEnterDelegate += OnDiplodocusTriggerEnter;
		}

		// Set updateWhenOffscreen to true, otherwise animation will only play when camera can see Diplodocus.
		foreach (Renderer r in diploRenderers) {
			// Exact type comparison, so only renderers whose runtime type is SkinnedMeshRenderer
			// itself are changed.
			if (r.GetType() == typeof(SkinnedMeshRenderer)) {
				((SkinnedMeshRenderer)r).updateWhenOffscreen = true;
			}
		}

		// Start triggered false so diplo will not 'Activate' by default (if diplo pooled objet had been activated in the past)
		triggered = false;

		// Locale position of diplodocus : this is the position where is Diplodocus when player hit the trigger : eventually his hip will rest here until next diplodocus activation.
		_firstStepDiplodocusLocalPosition = diploTransform.localPosition;
		currentStepIndex = 0;

		// Create scaled animation clip
		animationDiplo.AddClip(loopAnimClip, loopAnimClip.name+"_Scaled");
		// The clip of this new state is kept as the target StepLoop passes to
		// ScaleAnimationClipCurves, while loopAnimClip stays the unscaled source.
		loopAnimClipScaled = animationDiplo[loopAnimClip.name+"_Scaled"].clip;

		// Add animation events
		InitAnimationEvents();
	}

	/// <summary>
	/// Resets for reuse: body back at the Init position, trigger collider on, body hidden until the
	/// chicken enters, and the spawn reported to LevelPatternManager.
	/// </summary>
	public override void Activate() {
		base.Activate();

		currentStepIndex = 0;
		diploTransform.localPosition = firstStepDiplodocusLocalPosition;
		diplodocusTrigger._collider.enabled = true;
		SetDiplodocusActive(false);
		triggered = false;
		LevelPatternManager.manager.NotifyDiploSpawn ();
	}

	/// <summary>
	/// StopCoroutine with a string only stops coroutines started with that same string, which holds
	/// for every StartCoroutine call in this class; keep starting them by name or these stops will
	/// not reach them.
	/// </summary>
	public override void Desactivate() {

		LevelPatternManager.manager.NotifyDiploDisparition ();
		diplodocusTrigger._collider.enabled = false;
		SetDiplodocusActive(false);
		animationDiplo.Stop();
		StopCoroutine("InitialMovement");
		StopCoroutine("StepLoop");
		StopCoroutine ("SetInPosition");
		triggered = false;
		currentStepIndex = 0;
		base.Desactivate();
	}

	/// <summary>
	/// Reads the keys SaveParameters writes; floats use InvariantCulture on both sides so the
	/// decimal separator never depends on the locale. A missing key logs a warning and keeps the
	/// current field value, and bool.Parse accepts the "True"/"False" that bool.ToString writes.
	/// </summary>
	public override void LoadParameters(Dictionary<string, string> parameters) {
		base.LoadParameters(parameters);

		if (parameters.ContainsKey("useFirstStep")) {
			useFirstStep = bool.Parse(parameters["useFirstStep"]);
		} else {
			Debug.LogWarning("No useFirstStep for component");
		}

		if (parameters.ContainsKey("activateOnlyWhenTriggered")) {
			activateOnlyWhenTriggered = bool.Parse(parameters["activateOnlyWhenTriggered"]);

			// A diplodocus not waiting for the trigger is visible from the start, and
			// SetInPosition gives it a loop-clip pose right away.
			if (activateOnlyWhenTriggered) {
				SetDiplodocusActive(false);
			} else {
				SetDiplodocusActive(true);
				StartCoroutine("SetInPosition");
			}
		} else {
			// Without the key, useFirstStep decides: a first-step entrance waits for the trigger,
			// otherwise the body is shown and posed now.
			if (useFirstStep) {
				activateOnlyWhenTriggered = true;
				SetDiplodocusActive(false);
			} else {
				activateOnlyWhenTriggered = false;
				SetDiplodocusActive(true);
				StartCoroutine("SetInPosition");
			}

			Debug.LogWarning("No activateOnlyWhenTriggered for component");
		}

		if (parameters.ContainsKey("fakeDistanceForDelay")) {
			fakeDistanceForDelay = float.Parse(parameters["fakeDistanceForDelay"], CultureInfo.InvariantCulture);
		} else {
			Debug.LogWarning("No fakeDistanceForDelay for component");
		}

		if (parameters.ContainsKey("speedRelativeToChickenSpeedBeforeFirstStep")) {
			speedRelativeToChickenSpeedBeforeFirstStep = float.Parse(parameters["speedRelativeToChickenSpeedBeforeFirstStep"], CultureInfo.InvariantCulture);
		} else {
			Debug.LogWarning("No speedRelativeToChickenSpeedBeforeFirstStep for component");
		}

		if (parameters.ContainsKey("distanceBeforeFirstStep")) {
			distanceBeforeFirstStep = float.Parse(parameters["distanceBeforeFirstStep"], CultureInfo.InvariantCulture);
			// E.g. 30 is clamped to 24.96104 and -2 to 0; InitialMovement divides this by
			// distanceOfInitialTranslation, so its share stays within 0..1.
			if (distanceOfInitialTranslation < distanceBeforeFirstStep || distanceBeforeFirstStep < 0) {
				Debug.LogWarning("distanceBeforeFirstStep ("+distanceBeforeFirstStep+") is greater than  distanceOfInitialTranslation ("+distanceOfInitialTranslation+") or negative but should not be : Clamp distanceBeforeFirstStep between 0 and distanceOfInitialTranslation");
				distanceBeforeFirstStep = Mathf.Clamp(distanceBeforeFirstStep, 0, distanceOfInitialTranslation);
			}
		} else {
			Debug.LogWarning("No distanceBeforeFirstStep for component");
		}
			
		if (parameters.ContainsKey("fallAnimationSpeed")) {
			fallAnimationSpeed = float.Parse(parameters["fallAnimationSpeed"], CultureInfo.InvariantCulture);
		} else {
			Debug.LogWarning("No fallAnimationSpeed for component");
		}

		if (parameters.ContainsKey("liftAnimationSpeed")) {
			liftAnimationSpeed = float.Parse(parameters["liftAnimationSpeed"], CultureInfo.InvariantCulture);
		} else {
			Debug.LogWarning("No liftAnimationSpeed for component");
		}

		if (parameters.ContainsKey("pauseTimeBeforeLiftAnimation")) {
			pauseTimeBeforeLiftAnimation = float.Parse(parameters["pauseTimeBeforeLiftAnimation"], CultureInfo.InvariantCulture);
		} else {
			Debug.LogWarning("No pauseTimeBeforeLiftAnimation for component");
		}

		// Steps
		if (parameters.ContainsKey("numberOfSteps")) {
			// Cleared first, so loaded steps replace the inspector steps instead of being appended
			// to them.
			steps.Clear ();

			int numberOfSteps = int.Parse(parameters["numberOfSteps"]);
			for (int i = 0; i < numberOfSteps; i++) {
				// A step missing either key is skipped with no placeholder, so the list can end up
				// shorter than numberOfSteps and later steps move down an index.
				if (parameters.ContainsKey("animationSpeed_"+i) && parameters.ContainsKey("pauseTimeBeforeAnimation_" + i)) {
					DiploStep step = new DiploStep();
					step.animationSpeed = float.Parse(parameters["animationSpeed_"+i], CultureInfo.InvariantCulture);
					step.pauseTimeBeforeAnimation = float.Parse(parameters["pauseTimeBeforeAnimation_"+i], CultureInfo.InvariantCulture);

					if (parameters.ContainsKey("distance_" + i)) {
						step.distance = float.Parse(parameters["distance_"+i], CultureInfo.InvariantCulture);
					} else {
						// Default equals the unscaled loop distance, giving a scale factor of 1 in
						// StepLoop.
						step.distance = distanceBetweenTwoSteps;
					}
						
					steps.Add(step);
				} else {
					Debug.LogWarning("No animationSpeed or pauseTimeBeforeAnimation _" + i + " for component");
				}
			}
		} else {
			Debug.LogWarning("No numberOfElements for component");
		}

		// Trigger transform
		if (parameters.ContainsKey("triggerTransformLocalPositionX") && parameters.ContainsKey("triggerTransformLocalPositionY") && parameters.ContainsKey("triggerTransformLocalPositionZ") &&
			parameters.ContainsKey("triggerTransformLocalEulerAnglesX") && parameters.ContainsKey("triggerTransformLocalEulerAnglesY") && parameters.ContainsKey("triggerTransformLocalEulerAnglesZ")) {

			// Applied only when all six components are present; a partial set leaves the transform
			// unchanged.
			triggerTranform.localPosition = new Vector3(float.Parse(parameters["triggerTransformLocalPositionX"], CultureInfo.InvariantCulture),
			                                                  float.Parse(parameters["triggerTransformLocalPositionY"], CultureInfo.InvariantCulture),
			                                                  float.Parse(parameters["triggerTransformLocalPositionZ"], CultureInfo.InvariantCulture));

			triggerTranform.localEulerAngles = new Vector3(float.Parse(parameters["triggerTransformLocalEulerAnglesX"], CultureInfo.InvariantCulture),
			                                                     float.Parse(parameters["triggerTransformLocalEulerAnglesY"], CultureInfo.InvariantCulture),
			                                                     float.Parse(parameters["triggerTransformLocalEulerAnglesZ"], CultureInfo.InvariantCulture));

		} else {
			Debug.LogWarning("No triggerTransform informations for component");
		}

		// Diplo transform
		if (parameters.ContainsKey("diploTransformLocalPositionX") && parameters.ContainsKey("diploTransformLocalPositionY") && parameters.ContainsKey("diploTransformLocalPositionZ") &&
			parameters.ContainsKey("diploTransformLocalEulerAnglesX") && parameters.ContainsKey("diploTransformLocalEulerAnglesY") && parameters.ContainsKey("diploTransformLocalEulerAnglesZ")) {

			// Note : diploTransform child of triggerTransform
			diploTransform.localPosition = new Vector3(float.Parse(parameters["diploTransformLocalPositionX"], CultureInfo.InvariantCulture),
			                                                  float.Parse(parameters["diploTransformLocalPositionY"], CultureInfo.InvariantCulture),
			                                                  float.Parse(parameters["diploTransformLocalPositionZ"], CultureInfo.InvariantCulture));

			diploTransform.localEulerAngles = new Vector3(float.Parse(parameters["diploTransformLocalEulerAnglesX"], CultureInfo.InvariantCulture),
			                                                     float.Parse(parameters["diploTransformLocalEulerAnglesY"], CultureInfo.InvariantCulture),
			                                                     float.Parse(parameters["diploTransformLocalEulerAnglesZ"], CultureInfo.InvariantCulture));

		} else {
			Debug.LogWarning("No diploTransform informations for component");
		}
	}

	/// <summary>
	/// Writes every key LoadParameters reads; Dictionary.Add throws if base.SaveParameters already
	/// used one of these keys.
	/// </summary>
	public override Dictionary<string, string> SaveParameters() {
		Dictionary<string, string> parameters = base.SaveParameters();

		parameters.Add("useFirstStep", useFirstStep.ToString());
		parameters.Add("activateOnlyWhenTriggered", activateOnlyWhenTriggered.ToString());

		parameters.Add("fakeDistanceForDelay", fakeDistanceForDelay.ToString(CultureInfo.InvariantCulture));

		parameters.Add("speedRelativeToChickenSpeedBeforeFirstStep", speedRelativeToChickenSpeedBeforeFirstStep.ToString(CultureInfo.InvariantCulture));
		parameters.Add("distanceBeforeFirstStep", distanceBeforeFirstStep.ToString(CultureInfo.InvariantCulture));
		// Only warns here; the value is saved as it is and clamped later when LoadParameters reads
		// it.
		if (distanceOfInitialTranslation < distanceBeforeFirstStep || distanceBeforeFirstStep < 0) {
			Debug.LogWarning("distanceBeforeFirstStep ("+distanceBeforeFirstStep+") is greater than  distanceOfInitialTranslation ("+distanceOfInitialTranslation+") or negative but should not be. Please correct value and export again.");
		}
		parameters.Add("fallAnimationSpeed", fallAnimationSpeed.ToString(CultureInfo.InvariantCulture));
		parameters.Add("liftAnimationSpeed", liftAnimationSpeed.ToString(CultureInfo.InvariantCulture));
		parameters.Add("pauseTimeBeforeLiftAnimation", pauseTimeBeforeLiftAnimation.ToString(CultureInfo.InvariantCulture));

		// Each step is written as animationSpeed_i, pauseTimeBeforeAnimation_i and distance_i with
		// i counted from 0, matching the read loop in LoadParameters.
		parameters.Add("numberOfSteps", steps.Count.ToString());

		for (int i = 0; i < steps.Count; i++) {
			DiploStep step = steps[i];
			parameters.Add("animationSpeed_" + i, step.animationSpeed.ToString(CultureInfo.InvariantCulture));
			parameters.Add("pauseTimeBeforeAnimation_" + i, step.pauseTimeBeforeAnimation.ToString(CultureInfo.InvariantCulture));
			parameters.Add("distance_" + i, step.distance.ToString(CultureInfo.InvariantCulture));
		}
			
		parameters.Add("triggerTransformLocalPositionX", triggerTranform.localPosition.x.ToString(CultureInfo.InvariantCulture));
		parameters.Add("triggerTransformLocalPositionY", triggerTranform.localPosition.y.ToString(CultureInfo.InvariantCulture));
		parameters.Add("triggerTransformLocalPositionZ", triggerTranform.localPosition.z.ToString(CultureInfo.InvariantCulture));

		parameters.Add("triggerTransformLocalEulerAnglesX", triggerTranform.localEulerAngles.x.ToString(CultureInfo.InvariantCulture));
		parameters.Add("triggerTransformLocalEulerAnglesY", triggerTranform.localEulerAngles.y.ToString(CultureInfo.InvariantCulture));
		parameters.Add("triggerTransformLocalEulerAnglesZ", triggerTranform.localEulerAngles.z.ToString(CultureInfo.InvariantCulture));

		// Note : diploTransform child of triggerTransform
		parameters.Add("diploTransformLocalPositionX", diploTransform.localPosition.x.ToString(CultureInfo.InvariantCulture));
		parameters.Add("diploTransformLocalPositionY", diploTransform.localPosition.y.ToString(CultureInfo.InvariantCulture));
		parameters.Add("diploTransformLocalPositionZ", diploTransform.localPosition.z.ToString(CultureInfo.InvariantCulture));

		parameters.Add("diploTransformLocalEulerAnglesX", diploTransform.localEulerAngles.x.ToString(CultureInfo.InvariantCulture));
		parameters.Add("diploTransformLocalEulerAnglesY", diploTransform.localEulerAngles.y.ToString(CultureInfo.InvariantCulture));
		parameters.Add("diploTransformLocalEulerAnglesZ", diploTransform.localEulerAngles.z.ToString(CultureInfo.InvariantCulture));

		return parameters;
	}

	// -------------- Animation events

	static bool shouldAddEventToAnimationClip = true;

	/// <summary>
	/// A relay component is added so clip events reach the two sound methods.
	/// shouldAddEventToAnimationClip is static, so it is shared by every Diplodocus: only the first
	/// instance to run Init passes true for the regular clips, while the scaled list passes true on
	/// every call.
	/// </summary>
	void InitAnimationEvents() {
		Diplodocus_AnimationEventRelay animationEventRelay = animationDiplo.gameObject.AddComponent<Diplodocus_AnimationEventRelay>();
		animationEventRelay.onStepOnGround	+= PlaySound_OnStepOnGround;
		animationEventRelay.onPassage		+= PlaySound_Passage;

		// Classic
		for (int i = 0; i < eventsOnAnimation.Count; i++) {
			var eventOnAnim = eventsOnAnimation[i];
			EventOnAnimationClipHelper.AddEventOnAnimation(animationDiplo[eventOnAnim.clipName].clip, eventOnAnim, shouldAddEventToAnimationClip);
		}
		shouldAddEventToAnimationClip = false; // Don't add events twice on regular clips

		// Scaled
		for (int i = 0; i < eventsOnAnimationClipScaled.Count; i++) {
			var eventOnAnim = eventsOnAnimationClipScaled[i];
			EventOnAnimationClipHelper.AddEventOnAnimation(animationDiplo[eventOnAnim.clipName].clip, eventOnAnim, true);
		}
	}

	/// <summary>
	/// Each call picks a random clip from the shared sound library.
	/// </summary>
	void PlaySound_OnStepOnGround() {
		aSH_StepOnGround.PlayAudioClip(SoundLibraryForMainGame.manager.diplo_StepOnGround.GetRandomClip());
	}

	void PlaySound_Passage() {
		aSH_Passage.PlayAudioClip(SoundLibraryForMainGame.manager.diplo_Passage.GetRandomClip());
	}

	// -------------- Gameplay management

	void SetDiplodocusActive(bool shouldActivate) {

		// Renderers, colliders and projectors are switched together, so a hidden diplodocus is
		// neither drawn nor collides.
		foreach (Renderer r in diploRenderers) {
			r.enabled = shouldActivate;
		}

		foreach (Collider col in diploColliders) {
			col.enabled = shouldActivate;
		}
		
		foreach (Projector p in diploProjectors) {
			p.enabled = shouldActivate;
		}
	}

	/// <summary>
	/// Plays the scaled loop state for a single frame and then stops it, so the model takes that
	/// clip's pose without moving on.
	/// </summary>
	public IEnumerator SetInPosition() {
		animationDiplo.Play(loopAnimClipScaled.name);
		yield return null;
		animationDiplo.Stop ();
	}

	public void OnDiplodocusTriggerEnter(Collider other) {
		// Only the chicken's trigger collider counts, and only while triggered is false, so later
		// entries are ignored until Activate or Desactivate clears the flag.
		if (!triggered && other == GameManager.manager.chickenTriggerCollider) {
			triggered = true;
			SetDiplodocusActive(true);
			// useFirstStep chooses the full entrance through InitialMovement; otherwise StepLoop
			// starts at once, with the body already made visible above.
			if (useFirstStep) {
				StartMovement();
			} else {
				Debug.Log(name + " : Start with Step Loop for Diplo " + GetInstanceID());
				StartStepLoop();
			}
		}
	}

	// Movement Logic

	public void StartMovement() {
		// Started by name so Desactivate can stop it with StopCoroutine("InitialMovement").
		StartCoroutine("InitialMovement");
	}

	/// <summary>
	/// Runs the first-step entrance: up to two translation phases, then the fall, then StepLoop.
	/// Each phase waits the clip's real duration, length / speed, or the share of it that is
	/// played.
	/// </summary>
	public IEnumerator InitialMovement() {
		// Take care of zones with diplo between fake and real one
		if (fakeDistanceForDelay > 0) {
			float percentOfPlayedPartOfTheAnimation = fakeDistanceForDelay / distanceOfInitialTranslation;
			// Example: horizontalNormalSpeed 15, scale.x 1 and factor 1 give speed 15 / 7.488312 ≈
			// 2.003, so the clip's distance is covered at the chicken's pace.
			animationDiplo[translationAnimClip.name].speed = speedRelativeToChickenSpeedBeforeFirstStep * (ChickenParameters.manager.horizontalNormalSpeed / (translationSpeedX * diploTransform.localScale.x)); // Coefficient
			if (animationDiplo[translationAnimClip.name].speed == 0) {
				Debug.LogError("animationDiplo[translationAnimClip.name].speed should not be null");
				StopCoroutine("InitialMovement");
				yield return null;
			}
			
			// Waits only the share of the clip matching the delay distance: with length 3.333333,
			// speed 2.003 and fakeDistanceForDelay 12.48052 (share 0.5), that is about 0.832 s.
			float translationWaitingTime = (animationDiplo[translationAnimClip.name].length / animationDiplo[translationAnimClip.name].speed) * percentOfPlayedPartOfTheAnimation;

			animationDiplo.Play(translationAnimClip.name);
			yield return new WaitForSeconds (translationWaitingTime);
		}

		// Set visible at this point
		SetDiplodocusActive(true);

		// Take care of zones without diplo between fake and real one
		if (distanceBeforeFirstStep > 0) {
			
			// Play a portion of the animation first so lift animation can be faster.
			float percentOfPlayedPartOfTheAnimation = Mathf.Clamp(distanceBeforeFirstStep / distanceOfInitialTranslation, 0f, 1f);
			float normalizedTranslationTime = 1 - percentOfPlayedPartOfTheAnimation;
			animationDiplo[translationAnimClip.name].speed = speedRelativeToChickenSpeedBeforeFirstStep * (ChickenParameters.manager.horizontalNormalSpeed / (translationSpeedX * diploTransform.localScale.x)); // Coefficient
			if (animationDiplo[translationAnimClip.name].speed == 0) {
				Debug.LogError("animationDiplo[translationAnimClip.name].speed should not be null");
				StopCoroutine("InitialMovement");
				yield return null;
			}
			
			float translationWaitingTime = (animationDiplo[translationAnimClip.name].length / animationDiplo[translationAnimClip.name].speed) * percentOfPlayedPartOfTheAnimation;

			animationDiplo.Play(translationAnimClip.name);
			// Starting at 1 - share plays only the end of the clip: distanceBeforeFirstStep
			// 6.24026 gives share 0.25, a start at normalizedTime 0.75 and a wait of a quarter of
			// length / speed.
			animationDiplo[translationAnimClip.name].normalizedTime = normalizedTranslationTime;
			yield return new WaitForSeconds (translationWaitingTime);
		}

		// Same speed rule with fallSpeedX and fallAnimationSpeed; CrossFade blends in from the
		// translation pose, and the full fall is waited out before the camera shakes and StepLoop
		// begins.
		animationDiplo[fallAnimClip.name].speed = fallAnimationSpeed * (ChickenParameters.manager.horizontalNormalSpeed / (fallSpeedX * diploTransform.localScale.x));
		if (animationDiplo[fallAnimClip.name].speed == 0) {
			Debug.LogError("animationDiplo[fallAnimClip.name].speed should not be null");
			StopCoroutine("InitialMovement");
			yield return null;
		}
		
		float fallWaitingTime = (animationDiplo[fallAnimClip.name].length / animationDiplo[fallAnimClip.name].speed);
		animationDiplo.CrossFade(fallAnimClip.name);
		yield return new WaitForSeconds (fallWaitingTime);

		// Once landed, start shaking camera
		GameManager.manager.chickenCamera.StartDiploStepShaking();

		StartStepLoop();
	}

	void StartStepLoop() {
		StartCoroutine("StepLoop");
	}

	// Note : Play Diplodocus loop animation : translate transform accordingly and start again. Animation speeds calculed to make Diplo feet parallel with chicken speed speed.
	public IEnumerator StepLoop() {
		// Loop the animation for the desired distance.
		SetDiplodocusActive(true);

		// The first step is played here without moving the transform, which leaves
		// currentStepIndex at least 1 for the while loop, where steps[currentStepIndex-1] is read.
		if (currentStepIndex < steps.Count) {
			
			#region Play first step 
			DiploStep currentStep = steps[currentStepIndex];

			// With pauseTimeBeforeAnimation 10 and horizontalNormalSpeed 5, the wait is 2 s.
			yield return new WaitForSeconds (currentStep.pauseTimeBeforeAnimation / ChickenParameters.manager.horizontalNormalSpeed); // pauseTimeBeforeAnimation is animation speed adaptative

			// Scale loop animation if needed
			float scaleDueToDistanceOfStep = currentStep.distance / distanceBetweenTwoSteps;
			// A step distance of 38.48462 gives a factor of 2 for ScaleAnimationClipCurves.
			GameManager.manager.diplodocusStepLoopScale.ScaleAnimationClipCurves(loopAnimClip, loopAnimClipScaled, scaleDueToDistanceOfStep); // scaleDueToDistanceOfStep = 1 -> same scale

			// Start playing step 
			animationDiplo.Play(loopAnimClipScaled.name);
			// The factor divides the speed, so a longer step plays slower at the same foot pace:
			// horizontalNormalSpeed 5.772692, scale.x 1, animationSpeed 1 and factor 2 give speed
			// 0.5, so a clip of length 3.333334 lasts about 6.67 s.
			animationDiplo[loopAnimClipScaled.name].speed = currentStep.animationSpeed * (ChickenParameters.manager.horizontalNormalSpeed / (loopSpeedX * scaleDueToDistanceOfStep * diploTransform.localScale.x));

			if (animationDiplo[loopAnimClipScaled.name].speed == 0) {
				Debug.LogError("animationDiplo[loopAnimClipScaled.name].speed should not be null");
				StopCoroutine("StepLoop");
				yield return null;
			}


			// Wait for landing
			float timeBeforeNextStepOnGound = animationDiplo[loopAnimClipScaled.name].length / animationDiplo[loopAnimClipScaled.name].speed;
			// Waits for one full play of the scaled clip; the camera shake follows the landing.
			yield return new WaitForSeconds (timeBeforeNextStepOnGound);

			// Shake camera
			GameManager.manager.chickenCamera.StartDiploStepShaking();

			#endregion

			currentStepIndex += 1;
		}

		while (currentStepIndex < steps.Count) {
			#region Play combiation of step : move to landing spot is made while moving but before each animation properly
			DiploStep previousStep = steps[currentStepIndex-1];
			DiploStep currentStep = steps[currentStepIndex];
			
			yield return new WaitForSeconds (currentStep.pauseTimeBeforeAnimation / ChickenParameters.manager.horizontalNormalSpeed); // pauseTimeBeforeAnimation is animation speed adaptative
			// Moves the body along its local x by the distance the previous step covered, times
			// scale.x, so the next loop starts where the last one ended.
			_diploTransform.Translate (Vector3.right * previousStep.distance * diploTransform.localScale.x);

			// Scale loop animation if needed
			float scaleDueToDistanceOfStep = currentStep.distance / distanceBetweenTwoSteps;
			// Every step rescales the same clip, so its curves always match the step being played.
			GameManager.manager.diplodocusStepLoopScale.ScaleAnimationClipCurves(loopAnimClip, loopAnimClipScaled, scaleDueToDistanceOfStep); // scaleDueToDistanceOfStep = 1 -> same scale
			
			// Start playing step 
			animationDiplo.Play(loopAnimClipScaled.name);
			animationDiplo[loopAnimClipScaled.name].speed = currentStep.animationSpeed * (ChickenParameters.manager.horizontalNormalSpeed / (loopSpeedX * scaleDueToDistanceOfStep * diploTransform.localScale.x));
			
			if (animationDiplo[loopAnimClipScaled.name].speed == 0) {
				Debug.LogError("animationDiplo[loopAnimClipScaled.name].speed should not be null");
				StopCoroutine("StepLoop");
				yield return null;
			}
			
			
			// Wait for landing
			float timeBeforeNextStepOnGound = animationDiplo[loopAnimClipScaled.name].length / animationDiplo[loopAnimClipScaled.name].speed;
			yield return new WaitForSeconds (timeBeforeNextStepOnGound);
			
			// Shake camera
			GameManager.manager.chickenCamera.StartDiploStepShaking();
			
			#endregion

			currentStepIndex += 1;	
		}
		
	
		// After the last step: a pause, then one more move by the final step's distance before the
		// lift plays; with no steps the transform stays where it is.
		yield return new WaitForSeconds (pauseTimeBeforeLiftAnimation / ChickenParameters.manager.horizontalNormalSpeed);
		if (steps.Count > 0) {
			_diploTransform.Translate (Vector3.right * steps[steps.Count-1].distance * diploTransform.localScale.x);
		}
		animationDiplo.Play(liftAnimClip.name);
		// The coroutine ends right after setting the lift speed and does not wait for the lift to
		// finish.
		animationDiplo[liftAnimClip.name].speed = liftAnimationSpeed * (ChickenParameters.manager.horizontalNormalSpeed / (liftSpeedX * diploTransform.localScale.x));
	}

	/// <summary>
	/// Per-step settings shown in the Inspector and flattened into indexed keys by SaveParameters.
	/// </summary>
	[System.Serializable] // for UnityInspector
	public class DiploStep {
		public float 				pauseTimeBeforeAnimation;
		public float 				animationSpeed = 1;
		/// <summary>
		/// Matches distanceBetweenTwoSteps, so a new step plays the loop clip unscaled.
		/// </summary>
		public float 				distance = 19.24231f;
	}
}
