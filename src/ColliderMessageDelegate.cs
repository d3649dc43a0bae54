/*
 * Sits on a trigger collider and relays its OnTriggerEnter / OnTriggerStay / OnTriggerExit
 * messages to whoever registered on the three delegates (the pattern element that owns the
 * trigger). Handlers stay registered while the object is pooled.
 */
using UnityEngine;

public class ColliderMessageDelegate : MonoBehaviour
{
	public delegate void TriggerDelegate(Collider other);

	[System.NonSerialized]
	public TriggerDelegate onTriggerEnterDelegate;
	[System.NonSerialized]
	public TriggerDelegate onTriggerStayDelegate;
	[System.NonSerialized]
	public TriggerDelegate onTriggerExitDelegate;

	[HideInInspector]
	public Collider _collider;
	[HideInInspector]
	public Transform _transform;

	void Awake()
	{
		_collider = collider;
		_transform = transform;
	}

	void OnTriggerEnter(Collider other)
	{
		if (onTriggerEnterDelegate != null)
			onTriggerEnterDelegate(other);
	}

	void OnTriggerStay(Collider other)
	{
		if (onTriggerStayDelegate != null)
			onTriggerStayDelegate(other);
	}

	void OnTriggerExit(Collider other)
	{
		if (onTriggerExitDelegate != null)
			onTriggerExitDelegate(other);
	}
}
