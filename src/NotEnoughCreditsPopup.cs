/*
 * Removes itself after destroyDelay seconds, or at once when its back button is hit.
 */
using UnityEngine;

public class NotEnoughCreditsPopup : MonoBehaviour {
	public float destroyDelay = 3;

	void Start ()
	{
		Destroy(gameObject, destroyDelay);
	}

	public void BackButtonHasBeenHit ()
	{
		Destroy(gameObject);
	}
}
