/*
 * Registry of the prefabs that the scene's code instantiates by code (menus, popups, list items,
 * ...). The prefabs are registered in the inspector under their codes.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabsManager : MonoBehaviour
{
	public static PrefabsManager manager;

	[System.Serializable]
	public class PrefabEntry
	{
		public string code;
		public GameObject prefab;
	}

	public List<PrefabEntry> prefabs = new List<PrefabEntry>();

	private Dictionary<string, GameObject> prefabsByCode;

	void Awake()
	{
		manager = this;

		prefabsByCode = new Dictionary<string, GameObject>();
		foreach (PrefabEntry entry in prefabs)
		{
			if (prefabsByCode.ContainsKey(entry.code))
				Debug.LogWarning("PrefabsManager : code " + entry.code + " is registered twice, the first one is used");
			else
				prefabsByCode.Add(entry.code, entry.prefab);
		}
	}

	public GameObject GetPrefab(string code)
	{
		GameObject prefab;
		if (code == null || !prefabsByCode.TryGetValue(code, out prefab))
		{
			Debug.LogError("PrefabsManager : no prefab registered under code " + code);
			return null;
		}
		return prefab;
	}
}
