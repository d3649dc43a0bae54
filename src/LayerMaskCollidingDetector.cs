/*
 * Trigger probe : isDetecting is true while this object's trigger collider overlaps at least one
 * collider whose layer is in layerMask (the mud for the chicken's slowerDownDetector, the ceiling
 * for the motor's standUpCheckCollider).
 */
using UnityEngine;
using System.Collections.Generic;

public class LayerMaskCollidingDetector : MonoBehaviour
{
	public LayerMask layerMask;

	private List<Collider> collidersDetected = new List<Collider>();

	public bool isDetecting
	{
		get
		{
			// a collider that was destroyed, disabled or sent back to the pool sends no exit message
			collidersDetected.RemoveAll(c => c == null || !c.enabled || !c.gameObject.activeInHierarchy);
			return collidersDetected.Count > 0;
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if ((layerMask.value & (1 << other.gameObject.layer)) != 0 && !collidersDetected.Contains(other))
		{
			collidersDetected.Add(other);
		}
	}

	void OnTriggerExit(Collider other)
	{
		collidersDetected.Remove(other);
	}

	void OnDisable()
	{
		collidersDetected.Clear();
	}
}
