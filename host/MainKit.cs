// Small helpers of the "Main" scene builder. A component added here gets what Unity's serializer gives a
// component of a scene or prefab file: its serialized lists and arrays empty, its strings "", its [Serializable]
// class values created (Unity never leaves them null), before the inspector values are set.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class MainKit
{
	// Layer numbers of the run: the detectors' masks, LayerLibraryForMainGame's sets and the ground the feet smoke on.
	public const int LayerObstacle = 21, LayerMud = 22, LayerPoussins = 23, LayerDestructible = 24, LayerGround = 25;

	public static T Add<T>(GameObject go) where T : Component
	{
		T c = go.AddComponent<T>();
		Defaults(c, 0);
		return c;
	}

	public static T Add<T>(string name, GameObject parent, Vector3 localPosition = default(Vector3)) where T : Component
	{
		return Add<T>(Build.Obj(name, parent, localPosition));
	}

	static void Defaults(object o, int depth)
	{
		if (depth > 7)
			return;
		for (Type t = o.GetType(); t != null && t.Assembly != typeof(Component).Assembly && t != typeof(object); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
					continue;
				if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
					continue;
				Type ft = f.FieldType;
				object v = f.GetValue(o);
				if (v == null)
				{
					if (ft == typeof(string)) v = "";
					else if (ft.IsArray && ft.GetArrayRank() == 1) v = Array.CreateInstance(ft.GetElementType(), 0);
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
					else if (ft == typeof(AnimationCurve)) v = new AnimationCurve();
					else if (SerializableClass(ft)) v = Activator.CreateInstance(ft);
					else continue;
					f.SetValue(o, v);
				}
				if (SerializableClass(ft))
					Defaults(v, depth + 1);
			}
		}
	}

	static bool SerializableClass(Type t)
	{
		return t.IsClass && !t.IsAbstract && !typeof(UnityEngine.Object).IsAssignableFrom(t) && t.Assembly == typeof(GameManager).Assembly
			&& t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null;
	}

	// ---------------------------------------------------------------- colliders, sounds, effects, animation

	public static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger = false)
	{
		BoxCollider box = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	// A child trigger whose enter / stay / exit go to the pattern element that registers on it.
	public static ColliderMessageDelegate Trigger(GameObject parent, string name, Vector3 localPosition, Vector3 size)
	{
		GameObject go = Build.Obj(name, parent, localPosition);
		Box(go, Vector3.zero, size, true);
		return Add<ColliderMessageDelegate>(go);
	}

	public static AudioSourceHelper Ash(GameObject go)
	{
		AudioSourceHelper helper = Add<AudioSourceHelper>(go);
		helper._audioSource = Audio(go);
		return helper;
	}

	public static AudioSourceHelper Ash(string name, GameObject parent)
	{
		return Ash(Build.Obj(name, parent));
	}

	public static AudioSource Audio(GameObject go)
	{
		AudioSource source = go.AddComponent<AudioSource>();
		source.playOnAwake = false;
		return source;
	}

	// A particle system that plays half a second once, or loops, as the effect prefabs hold it.
	public static ParticleSystem Particles(GameObject go, bool loop = false)
	{
		ParticleSystem ps = go.AddComponent<ParticleSystem>();
		ps.loop = loop;
		ps.duration = 0.5f;
		ps.startLifetime = 0.5f;
		ps.playOnAwake = false;
		return ps;
	}

	public static ParticleSystem Particles(string name, GameObject parent, bool loop = false)
	{
		return Particles(Build.Obj(name, parent), loop);
	}

	public static AnimationClip Clip(string name, float length, WrapMode wrap = WrapMode.Once)
	{
		AnimationClip clip = Build.AnimClip(name, length);
		clip.wrapMode = wrap;
		return clip;
	}

	// A clip moving one child's local position along y (path relative to the Animation's object).
	public static AnimationClip ClipMovingY(string name, float length, string path, params float[] timeValuePairs)
	{
		AnimationClip clip = Clip(name, length);
		clip.SetCurve(path, typeof(Transform), "localPosition.y", Curve(timeValuePairs));
		return clip;
	}

	public static Animation Anim(GameObject go, params AnimationClip[] clips)
	{
		Animation anim = go.AddComponent<Animation>();
		anim.playAutomatically = false;
		foreach (AnimationClip clip in clips)
			anim.AddClip(clip, clip.name);
		anim.clip = clips.Length > 0 ? clips[0] : null;
		return anim;
	}

	public static AnimationCurve Curve(params float[] timeValuePairs)
	{
		Keyframe[] keys = new Keyframe[timeValuePairs.Length / 2];
		for (int i = 0; i < keys.Length; i++)
			keys[i] = new Keyframe(timeValuePairs[2 * i], timeValuePairs[2 * i + 1], 0f, 0f);
		return new AnimationCurve(keys);
	}

	// An animation event of EventOnAnimationClipHelper: name fired at time in clipName.
	public static EventOnAnimationClipHelper.EventOnAnimClip Event(string name, string clipName, float time)
	{
		EventOnAnimationClipHelper.EventOnAnimClip e = new EventOnAnimationClipHelper.EventOnAnimClip();
		e.name = name;
		e.clipName = clipName;
		e.timeOfTrigger = time;
		return e;
	}
}
