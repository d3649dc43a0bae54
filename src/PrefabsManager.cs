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

	void Awake()
	{
		manager = this;
	}

	public GameObject GetPrefab(string code)
	{
		return prefabs.Find(entry => entry.code == code).prefab;
	}
}
