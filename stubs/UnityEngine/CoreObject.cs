// Stand-in for UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject:
// Unity's null rules, hierarchy of components, lifecycle messages found by reflection, SendMessage, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum HideFlags { HideAndDontSave = 13 }
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	public enum PrimitiveType { Sphere = 0 }

	public class Object
	{
		static int s_NextId;
		internal bool m_Destroyed;
		int m_Id = ++s_NextId;
		string m_Name = "";

		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() { return m_Id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override int GetHashCode() { return m_Id; }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && m_Destroyed); }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!IsNull(obj) && !IsAsset(obj)) Engine.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj) && !IsAsset(obj)) Engine.DestroyNow(obj); }
		static bool IsAsset(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj is Component ? ((Component)obj).m_GameObject : null);
			if (go == null || go.isLive) return false;
			Debug.LogError("Destroying assets is not permitted to avoid data loss.");
			return true;
		}
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
		}

		public static Object Instantiate(Object original) { return Engine.Clone(original, false, default(Vector3), default(Quaternion)); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, true, position, rotation); }

		public static Object FindObjectOfType(Type type) { Object[] all = FindObjectsOfType(type); return all.Length > 0 ? all[0] : null; }
		/// <summary>
		/// Only components are collected here, so a GameObject or ScriptableObject type finds
		/// nothing, whereas Unity's FindObjectsOfType returns those objects too.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.AllLiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Array arr = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
			return (Object[])arr;
		}

		internal Object CloneShallow() { Object o = (Object)MemberwiseClone(); o.m_Id = ++s_NextId; return o; }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroy;
		internal bool m_IsPrefab;
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			Engine.RegisterGameObject(this);
		}

		public Transform transform { get { return m_Transform; } }
		/// <summary>
		/// Any string is accepted as a tag in this stub, unlike Unity, which raises an error for a
		/// tag that is not defined.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value; } }
		public int layer { get; set; }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get { return m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy); }
		}
		internal bool isLive { get { return !m_Destroyed && !m_Transform.root.m_GameObject.m_IsPrefab; } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool before = activeInHierarchy;
			m_ActiveSelf = value;
			Engine.ActivityChanged(this, before);
		}
		/// <summary>
		/// Matches the whole name only, so a path with slashes finds nothing here, whereas Unity's
		/// GameObject.Find also follows such a path down the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.AllLiveObjects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			go.AddComponent<SphereCollider>();
			return go;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			Engine.RegisterComponent(c);
			if (isLive && activeInHierarchy) Engine.Activate(c);
			return c;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>() { return Collect<T>(this, false, false, false); }
		public T GetComponentInChildren<T>() { T[] a = Collect<T>(this, true, false, true); return a.Length > 0 ? a[0] : default(T); }
		public T[] GetComponentsInChildren<T>() { return Collect<T>(this, true, false, false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect<T>(this, true, includeInactive, false); }
		static T[] Collect<T>(GameObject go, bool children, bool includeInactive, bool first)
		{
			List<Component> list = new List<Component>();
			Gather(go, typeof(T), children, includeInactive || !children, first, list);
			T[] arr = new T[list.Count];
			for (int i = 0; i < list.Count; i++) arr[i] = (T)(object)list[i];
			return arr;
		}
		static void Gather(GameObject go, Type type, bool children, bool includeInactive, bool first, List<Component> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.m_Components)
			{
				if (first && list.Count > 0) return;
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) list.Add(c);
			}
			if (!children) return;
			foreach (Transform t in go.m_Transform.m_Children) Gather(t.m_GameObject, type, true, includeInactive, first, list);
		}

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Send(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		// Messages go to the scripts of an active object (disabled scripts too), as in Unity.
		internal bool Send(string methodName, object value)
		{
			if (m_Destroyed || !activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in m_Components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
				MethodInfo m = Engine.FindMessage(c.GetType(), methodName, value);
				if (m == null) continue;
				any = true;
				Engine.Call(c, m, value, true);
			}
			return any;
		}

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_Awoken, m_EnabledState, m_Started;
		internal MessageTable m_Msgs;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.m_Transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		internal virtual bool isEnabled { get { return true; } }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set { if (m_Enabled == value) return; m_Enabled = value; Engine.EnabledChanged(this); }
		}
		internal override bool isEnabled { get { return m_Enabled; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMessage(GetType(), methodName, value);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator e = (IEnumerator)Engine.Call(this, m, value, false);
			return e == null ? null : Engine.StartCoroutine(this, e, methodName);
		}
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName, null); }
		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Engine.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			Engine.s_Others.Add(so);
			Engine.SendPlain(so, "Awake");
			Engine.SendPlain(so, "OnEnable");
			return so;
		}
	}
}
