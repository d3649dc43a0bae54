/*
 * Runs a hazard in three stages, driven by the chicken's trigger collider: lightning 01, then
 * lightning 02, then the faille trigger, each stage accepted only after the previous one. The two
 * lightning stages drive the shared announcement manager. The faille stage chains timed Invoke
 * calls: scale-up, then the incoming object moving in a coroutine, then scale-down. Activate
 * places the three triggers at negative local x, at distances scaled from the normal horizontal
 * speed, and resets the positions and flags left by the previous use. Desactivate cancels the
 * pending steps by name and releases the manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FailleShooterFixeWithFixedTime : PoolableObject
{
	public ColliderMessageDelegate ligntning_01_Trigger;

	/// <summary>
	/// Cached on first read by the property below; Activate reads the property, so
	/// ligntning_01_Trigger must be assigned before the pool activates this object.
	/// </summary>
	private Transform _ligntning_01_TriggerTransform;

	private Transform ligntning_01_TriggerTransform
	{
		get
		{
			if (_ligntning_01_TriggerTransform == null)
			{
				_ligntning_01_TriggerTransform = ligntning_01_Trigger.transform;
			}
			return _ligntning_01_TriggerTransform;
		}
	}

	private bool ligntning_01_triggered;

	public ColliderMessageDelegate ligntning_02_Trigger;

	private Transform _ligntning_02_TriggerTransform;

	private Transform ligntning_02_TriggerTransform
	{
		get
		{
			if (_ligntning_02_TriggerTransform == null)
			{
				_ligntning_02_TriggerTransform = ligntning_02_Trigger.transform;
			}
			return _ligntning_02_TriggerTransform;
		}
	}

	private bool ligntning_02_triggered;

	public ColliderMessageDelegate failleTrigger;

	private Transform _failleTriggerTransform;

	private Transform failleTriggerTransform
	{
		get
		{
			if (_failleTriggerTransform == null)
			{
				_failleTriggerTransform = failleTrigger.transform;
			}
			return _failleTriggerTransform;
		}
	}

	public GameObject failleGameObject;

	public Transform failleTransform;

	public GameObject incommingGameObject;

	public Transform incommingTransform;

	public float incommingSpeed;

	/// <summary>
	/// Captured in Init and written back in Activate, because IncommingMovement moves the incoming
	/// object away from it.
	/// </summary>
	private Vector3 incommingOriginalLocalPosition;

	private Vector3 failleOriginalLocalPosition;

	public float timeBetweenAnnonce = 1f;

	public float multipleOfNormalSpeedUsedForDistance = 1f;

	/// <summary>
	/// Share of timeBetweenAnnonce used for three things: the faille trigger's distance, the length
	/// of each faille scale tween, and the delay before the incoming movement.
	/// </summary>
	public float fractionOfTimeBetweenAnnonceBeforeFailleTimer = 0.3f;

	public float lightningDuration = 0.3f;

	public float incommingMaxDistance = 30f;

	public float waitingTimeBeforeCloseFaille = 0.3f;

	private bool failleTriggered;

	public override void Init(string __gameObjectReferencedName)
	{
		base.Init(__gameObjectReferencedName);
		if (ligntning_01_Trigger == null)
		{
			Debug.LogError("FailleShooterFixe has no ligntning_01_Trigger");
		}
		else
		{
			ligntning_01_Trigger.onTriggerEnterDelegate += OnLightning01TriggerEnter;
		}
		if (ligntning_02_Trigger == null)
		{
			Debug.LogError("FailleShooterFixe has no ligntning_02_Trigger");
		}
		else
		{
			ligntning_02_Trigger.onTriggerEnterDelegate += OnLightning02TriggerEnter;
		}
		if (failleTrigger == null)
		{
			Debug.LogError("FailleShooterFixe has no failleTrigger");
		}
		else
		{
			failleTrigger.onTriggerEnterDelegate += OnFailleTriggerEnter;
		}
		incommingOriginalLocalPosition = incommingTransform.localPosition;
		failleOriginalLocalPosition = failleTransform.localPosition;
	}

	public override void Activate()
	{
		base.Activate();
		incommingTransform.localPosition = incommingOriginalLocalPosition;
		incommingGameObject.SetActive(false);
		failleTransform.localPosition = failleOriginalLocalPosition;
		failleGameObject.SetActive(false);
		failleTriggered = false;
		ligntning_01_triggered = false;
		ligntning_02_triggered = false;
		// The distance covered in timeBetweenAnnonce at the multiplied normal speed. For example,
		// 1 s, multiplier 1 and speed 10 give 10, which puts lightning 02 at x = -10, lightning 01
		// at x = -20 and, with the default fraction 0.3, the faille trigger at x = -3.
		float annonceDistance = timeBetweenAnnonce * multipleOfNormalSpeedUsedForDistance * ChickenParameters.manager.horizontalNormalSpeed;
		ligntning_02_TriggerTransform.localPosition = -Vector3.right * annonceDistance;
		ligntning_01_TriggerTransform.localPosition = -Vector3.right * annonceDistance * 2f;
		failleTriggerTransform.localPosition = -Vector3.right * (annonceDistance * fractionOfTimeBetweenAnnonceBeforeFailleTimer);
	}

	public override void Desactivate()
	{
		// Puts both moving parts back under this object's root before it is pooled; the cancels
		// below use the same string names the calls were started with.
		failleTransform.parent = _transform;
		incommingTransform.parent = _transform;
		iTween.Stop(failleGameObject);
		CancelInvoke("StartIncommingMovement");
		CancelInvoke("StartFailleAnimationReverse");
		StopCoroutine("IncommingMovement");
		failleTriggered = false;
		ligntning_01_triggered = false;
		ligntning_02_triggered = false;
		// The manager only releases itself if this object is still its current target, so another
		// shooter's announcement is left alone.
		FailleShooterFixeWithFixedTimeAnnonce.manager.StopFollowWithFixedTime(this);
		base.Desactivate();
	}

	private void StartFailleAnimation()
	{
		failleGameObject.SetActive(true);
		// Starts almost invisible at 0.01 and grows linearly to full size over timeBetweenAnnonce
		// × fraction (0.3 s with the defaults).
		failleTransform.localScale = Vector3.one * 0.01f;
		Hashtable itweenHash = new Hashtable();
		itweenHash.Add("name", "scaleUp" + failleGameObject.GetInstanceID());
		itweenHash.Add("scale", Vector3.one);
		itweenHash.Add("easetype", iTween.EaseType.linear);
		itweenHash.Add("time", timeBetweenAnnonce * fractionOfTimeBetweenAnnonceBeforeFailleTimer);
		iTween.ScaleTo(failleGameObject, itweenHash);
		// Scheduled with the same duration, so the incoming object appears as the scale-up ends.
		Invoke("StartIncommingMovement", timeBetweenAnnonce * fractionOfTimeBetweenAnnonceBeforeFailleTimer);
	}

	private void StartIncommingMovement()
	{
		incommingGameObject.SetActive(true);
		FailleShooterFixeWithFixedTimeAnnonce.manager.ShowLightningsForSecondes(lightningDuration);
		StartCoroutine("IncommingMovement");
		// The close is timed from when the incoming object appears, not from when it reaches the
		// distance limit.
		Invoke("StartFailleAnimationReverse", waitingTimeBeforeCloseFaille);
	}

	public IEnumerator IncommingMovement()
	{
		// Ends when Desactivate clears failleTriggered, or once the local z falls more than
		// incommingMaxDistance below the recorded start. With start 0 and limit 30, it stops past
		// -30.
		while (failleTriggered)
		{
			incommingTransform.Translate(-Vector3.forward * incommingSpeed * Time.deltaTime, Space.Self);
			if (incommingTransform.localPosition.z < incommingOriginalLocalPosition.z - incommingMaxDistance)
			{
				break;
			}
			yield return null;
		}
	}

	private void StartFailleAnimationReverse()
	{
		Hashtable itweenHash = new Hashtable();
		itweenHash.Add("name", "scaleDown" + failleGameObject.GetInstanceID());
		itweenHash.Add("scale", Vector3.one * 0.01f);
		itweenHash.Add("easetype", iTween.EaseType.linear);
		itweenHash.Add("time", timeBetweenAnnonce * fractionOfTimeBetweenAnnonceBeforeFailleTimer);
		iTween.ScaleTo(failleGameObject, itweenHash);
	}

	private void OnFailleTriggerEnter(Collider other)
	{
		if (ligntning_02_triggered && !failleTriggered && other == GameManager.manager.chickenTriggerCollider)
		{
			failleTriggered = true;
			StartFailleAnimation();
		}
	}

	private void OnLightning01TriggerEnter(Collider other)
	{
		if (!ligntning_01_triggered && other == GameManager.manager.chickenTriggerCollider)
		{
			ligntning_01_triggered = true;
			// Both lightning stages do the same three things: make the manager follow this
			// shooter, pulse its halo and flash the lightnings for lightningDuration.
			FailleShooterFixeWithFixedTimeAnnonce.manager.FollowWithFixedTime(this);
			FailleShooterFixeWithFixedTimeAnnonce.manager.ShowHaloWithFixedTime(this);
			FailleShooterFixeWithFixedTimeAnnonce.manager.ShowLightningsForSecondes(lightningDuration);
		}
	}

	private void OnLightning02TriggerEnter(Collider other)
	{
		if (ligntning_01_triggered && !ligntning_02_triggered && other == GameManager.manager.chickenTriggerCollider)
		{
			ligntning_02_triggered = true;
			FailleShooterFixeWithFixedTimeAnnonce.manager.FollowWithFixedTime(this);
			FailleShooterFixeWithFixedTimeAnnonce.manager.ShowHaloWithFixedTime(this);
			FailleShooterFixeWithFixedTimeAnnonce.manager.ShowLightningsForSecondes(lightningDuration);
		}
	}
}
