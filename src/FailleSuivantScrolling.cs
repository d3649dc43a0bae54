/*
 * Opens a faille once the chicken enters its trigger, then sends an incoming object out of it;
 * both parts are reparented to the chicken camera so they move with it. The trigger handler starts
 * the scale-up tween and schedules StartIncommingMovement after incommingDelay. That method
 * reparents the incoming object and starts a coroutine that moves it along its local negative z.
 * Activate restores the positions and hides both parts; Desactivate puts them back under the root
 * and stops the tween, the pending invoke and the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FailleSuivantScrolling : PoolableObject
{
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

	public float incommingDelay;

	public float incommingSpeed;

	public float failleAnimationSpeed = 1f;

	public float incommingMaxDistance = 30f;

	private Vector3 incommingOriginalLocalPosition;

	/// <summary>
	/// Recorded in Init relative to the root. Activate relies on Desactivate having reparented the
	/// parts back to the root before these positions are restored.
	/// </summary>
	private Vector3 failleOriginalLocalPosition;

	private bool failleTriggered;

	public override void Init(string __gameObjectReferencedName)
	{
		base.Init(__gameObjectReferencedName);
		if (failleTrigger == null)
		{
			Debug.LogError("FailleSuivantScrolling has no failleTrigger");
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
	}

	public override void Desactivate()
	{
		// Both parts may still be children of the camera; returning them here lets the next
		// Activate restore positions relative to the root.
		failleTransform.parent = _transform;
		incommingTransform.parent = _transform;
		iTween.Stop(failleGameObject);
		CancelInvoke("StartIncommingMovement");
		StopCoroutine("IncommingMovement");
		base.Desactivate();
	}

	public override void LoadParameters(Dictionary<string, string> parameters)
	{
		base.LoadParameters(parameters);
	}

	public override Dictionary<string, string> SaveParameters()
	{
		return base.SaveParameters();
	}

	private void StartFailleAnimation()
	{
		failleGameObject.SetActive(true);
		Vector3 localPosition = failleTransform.localPosition;
		// Only z is shifted, by the camera's local z. For example, a faille at local z 5 under a
		// camera at local z -10 ends up at local z 15 under the camera, with x and y kept.
		localPosition.z -= GameManager.manager.chickenCamera._transform.localPosition.z;
		failleTransform.parent = GameManager.manager.chickenCamera._transform;
		failleTransform.localPosition = localPosition;
		failleTransform.localScale = Vector3.one * 0.01f;
		Hashtable itweenHash = new Hashtable();
		itweenHash.Add("name", "scaleUp" + failleGameObject.GetInstanceID());
		itweenHash.Add("scale", Vector3.one);
		itweenHash.Add("easetype", iTween.EaseType.linear);
		// The duration is the inverse of failleAnimationSpeed; a speed of 2 gives 0.5 s.
		itweenHash.Add("time", 1f / failleAnimationSpeed);
		iTween.ScaleTo(failleGameObject, itweenHash);
		Invoke("StartIncommingMovement", incommingDelay);
	}

	private void StartIncommingMovement()
	{
		incommingGameObject.SetActive(true);
		Vector3 localPosition = incommingTransform.localPosition;
		localPosition.z -= GameManager.manager.chickenCamera._transform.localPosition.z;
		incommingTransform.parent = GameManager.manager.chickenCamera._transform;
		incommingTransform.localPosition = localPosition;
		StartCoroutine("IncommingMovement");
	}

	public IEnumerator IncommingMovement()
	{
		// Runs until Desactivate stops it, or until the local z, now measured under the camera,
		// falls more than incommingMaxDistance below the z recorded in Init.
		while (failleTriggered)
		{
			incommingTransform.Translate(-Vector3.forward * incommingSpeed * Time.deltaTime, Space.Self);
			if (incommingTransform.localPosition.z < incommingOriginalLocalPosition.z - incommingMaxDistance)
			{
				Debug.Log("Break FailleMovement");
				break;
			}
			yield return null;
		}
	}

	private void OnFailleTriggerEnter(Collider other)
	{
		if (!failleTriggered && other == GameManager.manager.chickenTriggerCollider)
		{
			failleTriggered = true;
			StartFailleAnimation();
			Debug.Log("Chicken enter Trigger of faille for FailleSuivantScrolling");
		}
	}
}
