/*
 * Moves the attached Rigidbody by a constant velocity each physics step through MovePosition; if
 * no Rigidbody is found, the component removes itself.
 */
using UnityEngine;

[RequireComponent (typeof (Rigidbody))]
public class PermaForce : MonoBehaviour {

	public Vector3 forceApplied;
	public ForceMode forceMode;
	
	private Rigidbody _rigidbody;
	private Transform _transform;
	
	// Use this for initialization
	void Awake () {
		_transform = transform;
		_rigidbody = rigidbody;
		
		if(_rigidbody==null)
		{
			Debug.LogWarning("_rigibody is null");
	    	Destroy(this);
			return;
		}
	}
	
	void FixedUpdate () {
		// Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so forceApplied acts as
		// units per second.
		_rigidbody.MovePosition(_transform.position + forceApplied * Time.deltaTime);
	}
}
