using UnityEngine;
using System.Collections.Generic;

/*
 * Trigger probe : isDetecting is true while this object's trigger collider overlaps at least one
 * collider whose layer is in layerMask (the mud for the chicken's slowerDownDetector, the ceiling
 * for the motor's standUpCheckCollider).
 */
[RequireComponent(typeof(Collider))]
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

	private bool IsInLayerMask(Collider other)
	{
		return (layerMask.value & (1 << other.gameObject.layer)) != 0;
	}

	void OnTriggerEnter(Collider other)
	{
		if (IsInLayerMask(other) && !collidersDetected.Contains(other))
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
