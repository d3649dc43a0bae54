// Small helpers with which the host builds scene objects and prefabs in code, as Unity's scene and prefab files
// would hold them: named objects, EZ GUI texts, sprites and controls, TextAssets from src/Resources, blank
// placeholder art.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Build
{
	// A scene object, or a child of parent.
	public static GameObject Obj(string name, Transform parent = null, Vector3 localPosition = default(Vector3))
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		return go;
	}

	public static GameObject Obj(string name, GameObject parent, Vector3 localPosition = default(Vector3))
	{
		return Obj(name, parent != null ? parent.transform : null, localPosition);
	}

	// A component on a new object.
	public static T Obj<T>(string name, GameObject parent = null, Vector3 localPosition = default(Vector3)) where T : Component
	{
		return Obj(name, parent, localPosition).AddComponent<T>();
	}

	// A template object that is an asset: no lifecycle until it is instantiated.
	public static GameObject Prefab(string name)
	{
		return Engine.CreatePrefab(name);
	}

	static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

	// A prefab built once and kept across scene loads; built again after Engine.Reset destroyed it.
	public static GameObject Cached(string code, Func<GameObject> build)
	{
		GameObject prefab;
		if (!prefabs.TryGetValue(code, out prefab) || prefab == null)
			prefabs[code] = prefab = build();
		return prefab;
	}

	public static SpriteText Text(GameObject parent, string name, string text = "")
	{
		SpriteText t = Obj<SpriteText>(name, parent);
		t.gameObject.AddComponent<MeshRenderer>();
		t.Text = text;
		return t;
	}

	// Blank art: a renderer with a blank material.
	public static MeshRenderer Art(GameObject go)
	{
		MeshRenderer r = go.AddComponent<MeshRenderer>();
		r.sharedMaterial = Material(go.name);
		return r;
	}

	public static GameObject ArtObj(string name, GameObject parent, Vector3 localPosition = default(Vector3))
	{
		GameObject go = Obj(name, parent, localPosition);
		Art(go);
		return go;
	}

	// An EZ GUI sprite with blank art.
	public static PackedSprite Sprite(GameObject parent, string name, Vector3 localPosition = default(Vector3))
	{
		GameObject go = ArtObj(name, parent, localPosition);
		return go.AddComponent<PackedSprite>();
	}

	// An EZ GUI control on go calling method on target, with the collider that a tap meets.
	public static T Control<T>(GameObject go, MonoBehaviour target, string method) where T : AutoSpriteControlBase
	{
		if (go.GetComponent<BoxCollider>() == null)
			go.AddComponent<BoxCollider>();
		T control = go.AddComponent<T>();
		control.scriptWithMethodToInvoke = target;
		control.methodToInvoke = method;
		return control;
	}

	public static UIButton Button(GameObject parent, string name, MonoBehaviour target, string method)
	{
		return Control<UIButton>(Obj(name, parent), target, method);
	}

	// A data file of src/Resources, as the TextAsset the inspector would hold.
	public static TextAsset Resource(string fileName)
	{
		string path = Path.Combine(AppContext.BaseDirectory, "Resources", fileName);
		return new TextAsset(Path.GetFileNameWithoutExtension(fileName), File.ReadAllText(path));
	}

	// Blank placeholder art and media.
	public static AudioClip Clip(string name, float length = 1f) { return new AudioClip(name, length); }

	public static AnimationClip AnimClip(string name, float length = 1f) { return new AnimationClip(name, length); }

	public static Texture2D Picture(int width = 4, int height = 4) { return new Texture2D(width, height); }

	public static Material Material(string name = "blank") { Material m = new Material((Shader)null); m.name = name; return m; }
}
