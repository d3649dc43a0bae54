/*
 * Moves the object around its starting position each frame: each local axis adds a sine wave with
 * its own amplitude, speed and phase.
 */
using UnityEngine;

public class Foetus : MonoBehaviour
{
 	public Vector3 amplitude;
 	public Vector3 phase;
 	public Vector3 speed;
 
	private Transform _transform;
	private Vector3 startPosition;
	
	private void Start()
	{
		_transform = transform;
		startPosition = _transform.position;
	}
	
	private void Update()
	{
		// Uses the current right, up and forward, so rotating the object turns the motion too.
		_transform.position = startPosition
							+ _transform.right * amplitude.x*Mathf.Sin(speed.x*Time.time + phase.x)
							+ _transform.up * amplitude.y*Mathf.Sin(speed.y*Time.time + phase.y)
							+ _transform.forward * amplitude.z*Mathf.Sin(speed.z*Time.time + phase.z);
	}
}
