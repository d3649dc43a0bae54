/*
 * Pool of game objects made from templates (prefabs) registered by id in the inspector, e.g.
 * "LEVEL_PATTERN_TEMPLATE", "COLLIDER_DELEGATE" and the ids named by the pattern configurations.
 * A new instance is named after its id and its PoolableObject (if any) gets Init(id) once. Each
 * hand-out parents and places the instance, activates it, then calls Activate. DestroyGameObject
 * calls Desactivate, deactivates the object and keeps it under the pool's own transform (so that
 * destroying a former parent does not destroy it) for the next request of the same id. Objects
 * that the pool did not create are destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectPoolManager : MonoBehaviour
{
	public static GameObjectPoolManager manager;

	[System.Serializable]
	public class PoolTemplate
	{
		public string id;
		public GameObject prefab;
		// number of instances created and stored by Init
		public int preloadCount;
	}

	public List<PoolTemplate> templates = new List<PoolTemplate>();

	private Transform _transform;
	private Dictionary<string, PoolTemplate> templatesByID;
	private Dictionary<string, Queue<GameObject>> storedInstances;
	private HashSet<GameObject> storedSet;
	// pool id of every instance the pool created, even renamed ones
	private Dictionary<GameObject, string> instancesIDs;

	void Awake()
	{
		manager = this;
		_transform = transform;

		templatesByID = new Dictionary<string, PoolTemplate>();
		foreach (PoolTemplate template in templates)
			templatesByID[template.id] = template;
		storedInstances = new Dictionary<string, Queue<GameObject>>();
		storedSet = new HashSet<GameObject>();
		instancesIDs = new Dictionary<GameObject, string>();
	}

	/// <summary>
	/// Creates and stores the preloaded instances of each template.
	/// </summary>
	public void Init()
	{
		foreach (PoolTemplate template in templates)
		{
			Queue<GameObject> stored = GetStoredQueue(template.id);
			while (stored.Count < template.preloadCount)
				Store(CreateInstance(template.id), template.id);
		}
	}

	public GameObject CreateNewInstanceOf(string id)
	{
		return HandOut(GetInstance(id, null));
	}

	public GameObject CreateNewInstanceOf(string id, Vector3 position)
	{
		GameObject go = GetInstance(id, null);
		go.transform.position = position;
		return HandOut(go);
	}

	public GameObject CreateNewInstanceOf(string id, Vector3 localPosition, Transform parent)
	{
		GameObject go = GetInstance(id, parent);
		go.transform.localPosition = localPosition;
		return HandOut(go);
	}

	public GameObject CreateNewInstanceOf(string id, Vector3 localPosition, Vector3 localEulerAngles, Vector3 localScale, Transform parent)
	{
		GameObject go = GetInstance(id, parent);
		Transform t = go.transform;
		t.localPosition = localPosition;
		t.localEulerAngles = localEulerAngles;
		t.localScale = localScale;
		return HandOut(go);
	}

	public void DestroyGameObject(GameObject go)
	{
		if (go == null)
			return;

		string id;
		if (!instancesIDs.TryGetValue(go, out id))
		{
			// not made by the pool
			Destroy(go);
			return;
		}

		// already back in the pool (returned twice)
		if (!storedSet.Add(go))
			return;

		PoolableObject po = PoolableObject.GetComponentIn(go);
		if (po != null)
			po.Desactivate();

		Store(go, id);
	}

	// a stored instance of id, or a new one, under parent (still inactive if it was stored)
	private GameObject GetInstance(string id, Transform parent)
	{
		Queue<GameObject> stored = GetStoredQueue(id);
		GameObject go;
		if (stored.Count == 0)
		{
			go = CreateInstance(id);
		}
		else
		{
			go = stored.Dequeue();
			storedSet.Remove(go);
		}
		go.transform.parent = parent;
		return go;
	}

	private GameObject CreateInstance(string id)
	{
		GameObject go = Instantiate(templatesByID[id].prefab) as GameObject;
		go.name = id;
		instancesIDs.Add(go, id);

		PoolableObject po = PoolableObject.GetComponentIn(go);
		if (po != null)
			po.Init(id);
		return go;
	}

	private GameObject HandOut(GameObject go)
	{
		go.SetActive(true);

		PoolableObject po = PoolableObject.GetComponentIn(go);
		if (po != null)
			po.Activate();
		return go;
	}

	private void Store(GameObject go, string id)
	{
		storedSet.Add(go);
		go.SetActive(false);
		go.transform.parent = _transform;
		GetStoredQueue(id).Enqueue(go);
	}

	private Queue<GameObject> GetStoredQueue(string id)
	{
		Queue<GameObject> stored;
		if (!storedInstances.TryGetValue(id, out stored))
		{
			stored = new Queue<GameObject>();
			storedInstances.Add(id, stored);
		}
		return stored;
	}
}
