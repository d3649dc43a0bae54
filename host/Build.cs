// Small helpers with which the host builds scene objects and prefabs in code, as Unity's scene and prefab files
// would hold them: named objects, EZ GUI texts and buttons, TextAssets from src/Resources, blank placeholder art.
using System;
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

	public static SpriteText Text(GameObject parent, string name, string text = "")
	{
		SpriteText t = Obj<SpriteText>(name, parent);
		t.gameObject.AddComponent<MeshRenderer>();
		t.Text = text;
		return t;
	}

	// An EZ GUI button calling method on target, with a collider and a label.
	public static UIButton Button(GameObject parent, string name, MonoBehaviour target, string method, string label = null)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<BoxCollider>();
		go.AddComponent<MeshRenderer>();
		UIButton button = go.AddComponent<UIButton>();
		button.scriptWithMethodToInvoke = target;
		button.methodToInvoke = method;
		if (label != null)
			Text(go, "label", label);
		return button;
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
