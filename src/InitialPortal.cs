/*
 * Holds one claim on the shared camera-without-chicken counter for as long as the object is
 * active: Activate takes it and Desactivate releases it, and the flag makes each step count at
 * most once.
 */
using UnityEngine;

public class InitialPortal : PoolableObject
{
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
		// Reset in Init, so a new instance starts without a claim.
		doesItNeedEnabledCameraWithoutChicken = false;
	}

	public override void Activate()
	{
		base.Activate();
		AskEnableCameraWithoutChicken();
	}

	public override void Desactivate()
	{
		AskDisableCameraWithoutChicken();
		base.Desactivate();
	}
}
