/*
 * Each frame, after all Update calls, eases this object's x toward the target's, copies the
 * target's y and keeps its own z; with no target set it does nothing.
 */
using UnityEngine;

public class Smooth3DFollow : MonoBehaviour {
	/** The target object. */
	public Transform target;
	/** The transform component of this object. */
	private Transform _transform;
	/** The position damping factor. */
	public float positionDamping  = 2.0f;
	/** The rotation damping factor. */
	public float rotationDamping = 3.0f;
	
	void  Awake () {
		_transform = transform;
	}
	
	void  LateUpdate () {
		if (!target)
			return;
		
		float wantedRotationAngle = target.eulerAngles.y;
		float currentRotationAngle = _transform.eulerAngles.y;
		
		currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
		
		// Damping times deltaTime is the fraction of the x gap closed this frame: at 2 and 0.02 s,
		// x moves 4% of the way.
		_transform.position = new Vector3(Mathf.Lerp(_transform.position.x, target.position.x, positionDamping * Time.deltaTime),
			target.position.y, _transform.position.z);
	}
}
