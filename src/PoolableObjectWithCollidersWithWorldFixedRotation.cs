/*
 * After activation, resets each listed collider transform to zero world rotation, whatever the
 * rotation of the pooled parent.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolableObjectWithCollidersWithWorldFixedRotation : PoolableObject {

	public List<Transform> collidersToRotate;

	public override void Activate () {
		
		base.Activate();
		
		for(int i = 0; i < collidersToRotate.Count; i++)
		{
			collidersToRotate[i].eulerAngles = Vector3.zero;
		}
	}
}
