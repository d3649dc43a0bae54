/*
 * Drives the exit portal of the headstart. From activation until the chicken leaves the portal
 * trigger, a hiding object is shown and this object holds one claim on the camera-without-chicken
 * counter. Meanwhile, the no-jump trigger keeps the chicken's jumping, crouching and gravity off,
 * and restores them when the chicken leaves it. Desactivate releases the claim and stops any
 * tweens on both transforms.
 */
using UnityEngine;

public class Headstart_ExitPortal : PoolableObject
{
	public GraphicalOnlyGameObject hidingChickenGraphicalOnlyObject;

	public Transform hidingChickenTransform;

	public Transform exitPortalTransform;

	public ColliderMessageDelegate noJumpTrigger;

	public ColliderMessageDelegate exitPortalTrigger;

	public float scaleOpenExitPortal = 1f;

	public float timeCloseExitPortal = 0.5f;

	/// <summary>
	/// Guards the claim, so the exit trigger and Desactivate together decrement the shared counter
	/// at most once.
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
			Debug.LogError("Headstart_ExitPortal has no noJumpTrigger");
		}
		else
		{
			noJumpTrigger.onTriggerStayDelegate += OnNoJumpTriggerStay;
			noJumpTrigger.onTriggerExitDelegate += OnNoJumpTriggerExit;
		}
		if (exitPortalTrigger == null)
		{
			Debug.LogError("Headstart_ExitPortal has no exitPortalTrigger");
		}
		else
		{
			exitPortalTrigger.onTriggerExitDelegate += OnExitPortalTriggerExit;
		}
		doesItNeedEnabledCameraWithoutChicken = false;
	}

	public override void Activate()
	{
		base.Activate();
		hidingChickenGraphicalOnlyObject.Show();
		AskEnableCameraWithoutChicken();
		exitPortalTransform.localScale = Vector3.one * scaleOpenExitPortal;
		// The hiding object copies the portal's y and z scale but keeps x at 1; with
		// scaleOpenExitPortal 2 it gets (1, 2, 2).
		hidingChickenTransform.localScale = new Vector3(1f, exitPortalTransform.localScale.y, exitPortalTransform.localScale.z);
	}

	public override void Desactivate()
	{
		hidingChickenGraphicalOnlyObject.Hide();
		AskDisableCameraWithoutChicken();
		iTween.Stop(hidingChickenTransform.gameObject);
		iTween.Stop(exitPortalTransform.gameObject);
		base.Desactivate();
	}

	public void OnNoJumpTriggerStay(Collider other)
	{
		if (other == GameManager.manager.chickenTriggerCollider)
		{
			// Reapplied on every stay callback while the chicken is inside, not just once on
			// entry.
			GameManager.manager.chickenMotor.jumping.enabled = false;
			GameManager.manager.chickenMotor.crouching.enabled = false;
			GameManager.manager.chickenMotor.movement.useGravity = false;
			GameManager.manager.chickenMotor.SetVelocity(new Vector3(GameManager.manager.chickenController.GetCurrentSpeedForChicken(), 0f, 0f));
		}
	}

	public void OnNoJumpTriggerExit(Collider other)
	{
		if (other == GameManager.manager.chickenTriggerCollider)
		{
			// Restores the three switches that the no-jump handlers of both portals turn off.
			GameManager.manager.chickenMotor.jumping.enabled = true;
			GameManager.manager.chickenMotor.crouching.enabled = true;
			GameManager.manager.chickenMotor.movement.useGravity = true;
		}
	}

	public void OnExitPortalTriggerExit(Collider other)
	{
		if (other == GameManager.manager.chickenTriggerCollider)
		{
			hidingChickenGraphicalOnlyObject.Hide();
			AskDisableCameraWithoutChicken();
		}
	}
}
