/*
 * Pooled fault obstacle with three chained triggers the chicken must cross in order: lightning 01,
 * lightning 02, then the fault trigger. Each trigger is ignored until the one before it has fired,
 * and each fires once per activation. Both lightning triggers make the shared
 * FailleShooterFixeAnnonce follow this object, show its halo and flash lightnings. The fault
 * trigger flashes again and starts a coroutine moving the incoming object along its local -Z. Init
 * records original local positions, Activate restores them, and Desactivate reparents both
 * transforms back, stops tween and coroutine, resets the flags and releases the annonce.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FailleShooterFixe : PoolableObject
{
	public ColliderMessageDelegate	ligntning_01_Trigger;
	/// <summary>
	/// Backing field for the lazily filled transform property below.
	/// </summary>
	private Transform _ligntning_01_TriggerTransform;
	private bool ligntning_01_triggered;

	public ColliderMessageDelegate	ligntning_02_Trigger;
	private Transform _ligntning_02_TriggerTransform;
	private bool ligntning_02_triggered;

	public ColliderMessageDelegate	failleTrigger;
	private Transform _failleTriggerTransform;
	
	public GameObject				failleGameObject;
	public Transform				failleTransform;
	
	public GameObject incommingGameObject;
	public Transform incommingTransform;
	/// <summary>
	/// Distance per second along the incoming object's local -Z.
	/// </summary>
	public float incommingSpeed;

	public float lightningDuration = 0.3f;
	/// <summary>
	/// With an original local z of 10 and this at 30, the movement stops once z drops below -20.
	/// </summary>
	public float incommingMaxDistance = 30.0f;

	Vector3 incommingOriginalLocalPosition;
	Vector3 failleOriginalLocalPosition;

	bool failleTriggered;

	//////////////////////////////////////////////////

	Transform ligntning_01_TriggerTransform
	{
		get
		{
			// Filled on first access and reused afterwards.
			if (_ligntning_01_TriggerTransform == null)
			{
				_ligntning_01_TriggerTransform = ligntning_01_Trigger.transform;
			}
			
			return _ligntning_01_TriggerTransform;
		}
	}
	
	Transform ligntning_02_TriggerTransform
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
	
	Transform failleTriggerTransform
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

	//////////////////////////////////////////////////
	// Poolable Object interface
	//////////////////////////////////////////////////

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

		// Recorded in Init so every Activate puts the objects back where they started.
		incommingOriginalLocalPosition = incommingTransform.localPosition;
		failleOriginalLocalPosition = failleTransform.localPosition;
	}

	public override void Activate()
	{
		base.Activate();

		incommingTransform.localPosition = incommingOriginalLocalPosition;
		// Kept hidden until the fault trigger fires.
		incommingGameObject.SetActive(false);

		failleTransform.localPosition = failleOriginalLocalPosition;
		failleGameObject.SetActive(true);

		failleTriggered = false;

		ligntning_01_triggered = false;
		ligntning_02_triggered = false;
	}

	public override void Desactivate()
	{
		// Parents are set back to this object before it returns to the pool.
		failleTransform.parent = _transform;
		incommingTransform.parent = _transform;
		// Halts any iTween animation running on the fault object.
		iTween.Stop(failleGameObject);
		StopCoroutine("IncommingMovement");

		failleTriggered = false;

		ligntning_01_triggered = false;
		ligntning_02_triggered = false;

		// Has an effect only if the annonce is currently following this instance.
		FailleShooterFixeAnnonce.manager.StopFollow(this);

		base.Desactivate();
	}

	public override void LoadParameters(Dictionary<string, string> parameters)
	{
		base.LoadParameters(parameters);
	}
	
	public override Dictionary<string, string> SaveParameters()
	{
		Dictionary<string, string> parameters = base.SaveParameters();
		return parameters;
	}

	//////////////////////////////////////////////////
	// Local calls
	//////////////////////////////////////////////////

	void StartIncommingMovement()
	{
		incommingGameObject.SetActive(true);

		StartCoroutine("IncommingMovement");
	}
	
	public IEnumerator IncommingMovement()
	{
		// The flag is read again every frame; Desactivate also stops the coroutine by name.
		while (failleTriggered == true)
		{
			// Space.Self moves along the object's own backward axis.
			incommingTransform.Translate(-Vector3.forward * incommingSpeed * Time.deltaTime, Space.Self);

			if (incommingTransform.localPosition.z < incommingOriginalLocalPosition.z - incommingMaxDistance)
			{
				Debug.Log("Break FailleMovement");
				// Ends the coroutine and leaves the incoming object where it stopped.
				break;
			}

			yield return null;
		}
	}

	void OnFailleTriggerEnter(Collider other)
	{
		// Requires lightning 02 to have fired first, so the fault can't start out of order.
		if (ligntning_02_triggered == true && failleTriggered == false && other == GameManager.manager.chickenTriggerCollider)
		{
			failleTriggered = true;

			FailleShooterFixeAnnonce.manager.ShowLightningsForSecondes(lightningDuration);

			StartIncommingMovement();
		}
	}

	void OnLightning01TriggerEnter(Collider other)
	{
		if (ligntning_01_triggered == false && other == GameManager.manager.chickenTriggerCollider)
		{
			// Starts the chain; OnLightning02TriggerEnter waits for this flag.
			ligntning_01_triggered = true;

			FailleShooterFixeAnnonce.manager.Follow(this);
			FailleShooterFixeAnnonce.manager.ShowHalo(this);
			FailleShooterFixeAnnonce.manager.ShowLightningsForSecondes(lightningDuration);
		}
	}

	void OnLightning02TriggerEnter(Collider other)
	{
		if (ligntning_01_triggered == true && ligntning_02_triggered == false && other == GameManager.manager.chickenTriggerCollider)
		{
			ligntning_02_triggered = true;

			// Calls Follow and ShowHalo again; ShowHalo with the same caller doesn't restart the
			// halo pulse.
			FailleShooterFixeAnnonce.manager.Follow(this);
			FailleShooterFixeAnnonce.manager.ShowHalo(this);
			FailleShooterFixeAnnonce.manager.ShowLightningsForSecondes(lightningDuration);
		}
	}
}
