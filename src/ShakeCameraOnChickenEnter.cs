/*
 * Starts the chicken camera shake when the chicken's trigger collider enters this trigger.
 */
using UnityEngine;

public class ShakeCameraOnChickenEnter : MonoBehaviour {

	public void OnTriggerEnter(Collider other)
	{
		if (other == GameManager.manager.chickenTriggerCollider)
		{
			GameManager.manager.chickenCamera.StartShaking();
		}
	}

}
