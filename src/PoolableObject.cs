/*
 * Base of every object handed out by GameObjectPoolManager. The pool calls Init once when it creates
 * the instance (with the pool id it was made from), Activate each time it hands the instance out
 * (the object is already active and placed), and Desactivate each time the instance comes back
 * (before the object is deactivated and stored). LoadParameters / SaveParameters carry the
 * per-instance string parameters of a level pattern element.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolableObject : MonoBehaviour
{
	[HideInInspector]
	public Transform _transform;
	[HideInInspector]
	public GameObject _gameObject;
	[HideInInspector]
	public string gameObjectIDForPool;

	void Awake()
	{
		CacheComponents();
	}

	void CacheComponents()
	{
		_transform = transform;
		_gameObject = gameObject;
	}

	/// <summary>
	/// Called once per created instance, with the id of the pool template it was made from.
	/// </summary>
	public virtual void Init(string __gameObjectReferencedName)
	{
		CacheComponents();
		gameObjectIDForPool = __gameObjectReferencedName;
	}

	/// <summary>
	/// Called each time the pool hands the instance out; subclasses start their behaviour here.
	/// </summary>
	public virtual void Activate()
	{
	}

	/// <summary>
	/// Called each time the instance goes back to the pool; subclasses stop their behaviour here.
	/// </summary>
	public virtual void Desactivate()
	{
	}

	/// <summary>
	/// Receives the per-instance parameters of a pattern element; subclasses read their keys.
	/// </summary>
	public virtual void LoadParameters(Dictionary<string, string> parameters)
	{
	}

	/// <summary>
	/// Returns a new writable dictionary that overrides fill with their own keys.
	/// </summary>
	public virtual Dictionary<string, string> SaveParameters()
	{
		return new Dictionary<string, string>();
	}

	public static PoolableObject GetComponentIn(GameObject go)
	{
		return go.GetComponent<PoolableObject>();
	}
}
