/*
 * Drives the entrance portal of the headstart. Activate opens the portal from nearly zero to full
 * size. The chicken entering from the left widens it and shows a hiding object over the chicken.
 * The no-jump trigger then locks the chicken into straight horizontal motion, leaving the entry
 * trigger closes the portal, and the inside trigger starts the headstart in GameManager. While the
 * hiding object is shown, this object holds one claim on the shared camera-without-chicken
 * counter.
 */
using System.Collections;
using UnityEngine;

public class Headstart_EnterPortal : PoolableObject
{
	public GraphicalOnlyGameObject hidingChickenGraphicalOnlyObject;

	public Transform hidingChickenTransform;

	public Transform enterPortalTransform;

	public ColliderMessageDelegate noJumpTrigger;

	public ColliderMessageDelegate enterPortalTrigger;

	public ColliderMessageDelegate insidePortalTrigger;

	public float timeOpenEnterPortal = 0.5f;

	public float scaleOpenEnterPortal = 3f;

	public float timeCloseEnterPortal = 0.5f;

	private bool enterPortalTriggered;

	/// <summary>
	/// True while this object holds its claim. The guards in both helpers keep its share of
	/// cameraWithoutChicken_numberOfClaimer at zero or one, so repeated calls cannot unbalance the
	/// count.
	/// </summary>
	private bool doesItNeedEnabledCameraWithoutChicken;

	private void AskEnableCameraWithoutChicken()
	{
		if (!doesItNeedEnabledCameraWithoutChicken)
		{
			doesItNeedEnabledCameraWithoutChicken = true;
			GameManager.manager.cameraWithoutChicken_numberOfClaimer++;
		}
	}

	private void AskDisableCameraWithoutChicken()
	{
		if (doesItNeedEnabledCameraWithoutChicken)
		{
			doesItNeedEnabledCameraWithoutChicken = false;
			GameManager.manager.cameraWithoutChicken_numberOfClaimer--;
		}
	}

	public override void Init(string __gameObjectReferencedName)
	{
		base.Init(__gameObjectReferencedName);
		if (noJumpTrigger == null)
		{
			Debug.LogError("Headstart_EnterPortal has no noJumpTrigger");
		}
		else
		{
			noJumpTrigger.onTriggerEnterDelegate += OnNoJumpTriggerEnter;
		}
		if (enterPortalTrigger == null)
		{
			Debug.LogError("Headstart_EnterPortal has no enterPortalTrigger");
		}
		else
		{
			enterPortalTrigger.onTriggerEnterDelegate += OnEnterPortalTriggerEnter;
			enterPortalTrigger.onTriggerExitDelegate += OnEnterPortalTriggerExit;
		}
		if (insidePortalTrigger == null)
		{
			Debug.LogError("Headstart_EnterPortal has no insidePortalTrigger");
		}
		else
		{
			insidePortalTrigger.onTriggerEnterDelegate += OnInsidePortalTriggerEnter;
		}
		doesItNeedEnabledCameraWithoutChicken = false;
	}

	public override void Activate()
	{
		base.Activate();
		enterPortalTriggered = false;
		hidingChickenGraphicalOnlyObject.Hide();
		AskDisableCameraWithoutChicken();
		enterPortalTransform.gameObject.SetActive(true);
		enterPortalTransform.localScale = Vector3.one;
		// Copies the full scale of 1 to the hiding object before the next line shrinks the portal;
		// swapping these two lines would give the hiding object the 0.001 scale.
		hidingChickenTransform.localScale = enterPortalTransform.localScale;
		enterPortalTransform.localScale = Vector3.one * 0.001f;
		Hashtable itweenHash = new Hashtable();
		itweenHash.Add("scale", Vector3.one);
		itweenHash.Add("easetype", iTween.EaseType.linear);
		itweenHash.Add("time", timeOpenEnterPortal);
		iTween.ScaleTo(enterPortalTransform.gameObject, itweenHash);
	}

	public override void Desactivate()
	{
		hidingChickenGraphicalOnlyObject.Hide();
		AskDisableCameraWithoutChicken();
		iTween.Stop(enterPortalTransform.gameObject);
		iTween.Stop(hidingChickenTransform.gameObject);
		base.Desactivate();
	}

	public void OnNoJumpTriggerEnter(Collider other)
	{
		if (other == GameManager.manager.chickenTriggerCollider && enterPortalTriggered)
		{
			// Runs only after the portal has been entered. It turns off jumping, crouching and
			// gravity and sets a purely horizontal velocity at the current speed. In the shown
			// code, these are turned back on by the exit portal's no-jump exit handler.
			GameManager.manager.chickenMotor.jumping.enabled = false;
			GameManager.manager.chickenMotor.crouching.enabled = false;
			GameManager.manager.chickenMotor.movement.useGravity = false;
			GameManager.manager.chickenMotor.SetVelocity(new Vector3(GameManager.manager.chickenController.GetCurrentSpeedForChicken(), 0f, 0f));
		}
	}

	public void OnEnterPortalTriggerEnter(Collider other)
	{
		if (other != GameManager.manager.chickenTriggerCollider)
		{
			return;
		}
		// Only an entry from the left of the trigger, and only the first one per activation, opens
		// the portal.
		if (GameManager.manager.pouletTransform.position.x < enterPortalTrigger._transform.position.x && !enterPortalTriggered)
		{
			enterPortalTriggered = true;
			hidingChickenGraphicalOnlyObject.Show();
			AskEnableCameraWithoutChicken();
			Hashtable itweenHash = new Hashtable();
			itweenHash.Add("scale", Vector3.one * scaleOpenEnterPortal);
			itweenHash.Add("easetype", iTween.EaseType.linear);
			itweenHash.Add("time", timeOpenEnterPortal);
			iTween.ScaleTo(enterPortalTransform.gameObject, itweenHash);
			// The same table is reused with only the scale changed: the hiding object keeps x at 1
			// while y and z grow to scaleOpenEnterPortal, 3 by default.
			itweenHash["scale"] = new Vector3(1f, 1f * scaleOpenEnterPortal, 1f * scaleOpenEnterPortal);
			iTween.ScaleTo(hidingChickenTransform.gameObject, itweenHash);
		}
	}

	public void OnEnterPortalTriggerExit(Collider other)
	{
		if (other == GameManager.manager.chickenTriggerCollider && enterPortalTriggered)
		{
			Hashtable itweenHash = new Hashtable();
			itweenHash.Add("scale", Vector3.one * 0.001f);
			itweenHash.Add("easetype", iTween.EaseType.linear);
			itweenHash.Add("time", timeCloseEnterPortal);
			iTween.ScaleTo(enterPortalTransform.gameObject, itweenHash);
		}
	}

	public void OnInsidePortalTriggerEnter(Collider other)
	{
		if (other == GameManager.manager.chickenTriggerCollider && enterPortalTriggered)
		{
			Debug.Log("Lancer l'animation Headstart");
			GameManager.manager.HeadstartStarted();
		}
	}
}
