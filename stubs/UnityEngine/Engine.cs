// Stand-in for Unity's player loop (not a Unity class): the host-facing Engine with the scene list, the frame order,
// lifecycle messages, coroutines, Invoke, Destroy at the end of the frame and Instantiate's hierarchy cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal sealed class MessageTable
	{
		public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnGUI, OnDisable, OnDestroy, OnPostRender;
	}

	public static class Engine
	{
		/// <summary>
		/// Each Step advances Time by this fixed amount, so every frame lasts exactly this long in
		/// game time; in Unity the frame time comes from the real clock and varies from frame to
		/// frame.
		/// </summary>
		public static float frameStep = 1f / 30f;
		public static bool quitRequested;

		internal static List<GameObject> s_Objects = new List<GameObject>();
		internal static List<Object> s_Others = new List<Object>();
		static List<Component> s_Scripts = new List<Component>();
		static int s_Defer;
		static List<Component> s_Pending = new List<Component>();
		static List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
		static HashSet<Object> s_Dying = new HashSet<Object>();
		static List<Coroutine> s_Coroutines = new List<Coroutine>();
		static List<Invocation> s_Invokes = new List<Invocation>();
		static List<string> s_SceneNames = new List<string>();
		static List<Action> s_SceneBuilds = new List<Action>();
		static int s_PendingLoad = -1, s_StepIndex;
		static bool s_SceneCleared, s_QuitSent;
		static AsyncOperation s_PendingOp;

		sealed class Invocation { public MonoBehaviour target; public string name; public float due, rate; public bool dead; }

		// ---------------------------------------------------------------- host API
		public static void RegisterScene(string name, Action build) { s_SceneNames.Add(name); s_SceneBuilds.Add(build); }
		public static void LoadFirstScene(string name = null)
		{
			int index = name == null ? 0 : s_SceneNames.IndexOf(name);
			if (index < 0 || index >= s_SceneBuilds.Count) throw new ArgumentException("No scene " + (name ?? "0"));
			BuildScene(index);
		}
		// the phone suspends the application or brings it back: every live script gets OnApplicationPause
		public static void ApplicationPause(bool paused) { SendToAll("OnApplicationPause", paused); }
		// the application has quit: the loaded objects are destroyed (OnDisable, OnDestroy)
		public static void DestroyAll()
		{
			foreach (GameObject go in s_Objects.ToArray()) if (go.isLive && go.m_Transform.m_Parent == null) DestroyNow(go);
		}
		public static void Run(int frames) { for (int i = 0; i < frames && !quitRequested; i++) Step(); }
		public static void SetDataPath(string persistentDataPath, string temporaryCachePath)
		{
			Application.s_PersistentDataPath = persistentDataPath;
			Application.s_TemporaryCachePath = temporaryCachePath;
			PlayerPrefs.Load();
		}
		public static void Seed(int seed) { Random.seed = seed; }
		public static GameObject CreatePrefab(string name)
		{
			GameObject go = new GameObject(name);
			go.m_IsPrefab = true;
			return go;
		}
		public static IEnumerable<GameObject> AllLiveObjects()
		{
			for (int i = 0; i < s_Objects.Count; i++)
			{
				GameObject go = s_Objects[i];
				if (go.isLive) yield return go;
			}
		}
		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray()) if (!go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyNow(go);
			foreach (GameObject go in s_Objects) { go.m_Destroyed = true; foreach (Component c in go.m_Components) c.m_Destroyed = true; }
			foreach (Object o in s_Others) o.m_Destroyed = true;
			s_Objects.Clear(); s_Others.Clear(); s_Scripts.Clear(); s_Pending.Clear(); s_DestroyQueue.Clear(); s_Dying.Clear();
			s_Coroutines.Clear(); s_Invokes.Clear(); s_SceneNames.Clear(); s_SceneBuilds.Clear();
			s_Defer = 0; s_PendingLoad = -1; s_PendingOp = null; s_SceneCleared = s_QuitSent = quitRequested = false;
			Time.Reset(); Input.ClearTouches(); Input.Reset();
			Application.s_LoadedLevel = -1; Application.s_LoadedLevelName = "";
			AssetBundle.Reset();
			PlayerPrefs.Load();
		}

		// ---------------------------------------------------------------- the frame
		public static void Step()
		{
			s_StepIndex++;
			if (s_PendingLoad >= 0) DoLoad();
			// Start before the first Update
			for (int i = 0; i < s_Scripts.Count; i++)
			{
				Component c = s_Scripts[i];
				if (c.m_Started || !c.m_EnabledState || c.m_Destroyed) continue;
				c.m_Started = true;
				if (c.m_Msgs.Start != null) Call(c, c.m_Msgs.Start, null, true);
			}
			// FixedUpdate and the physics step run exactly once per frame while timeScale is above
			// zero; in Unity they run zero or more times per frame, as many as fixed time steps
			// fit into the time that has passed.
			if (Time.timeScale > 0f)
			{
				CallAll(t => t.FixedUpdate);
				Physics.Internal_Step();
			}
			CallAll(t => t.Update);
			RunCoroutines(false);
			RunInvokes();
			float dt = Time.deltaTime;
			Animation.Internal_StepAll(dt);
			AudioSource.Internal_StepAll(dt);
			ParticleSystem.Internal_StepAll(dt);
			CallAll(t => t.LateUpdate);
			// the cameras render after LateUpdate (nothing is drawn): the scripts on an enabled camera's object get OnPostRender
			CallAll(t => t.OnPostRender, true);
			GUI.Internal_BeginFrame();
			CallAll(t => t.OnGUI);
			GUI.Internal_EndFrame();
			RunCoroutines(true);
			ProcessDestroys();
			if (s_PendingLoad >= 0 && !s_SceneCleared) { ClearScene(); s_SceneCleared = true; }
			if (quitRequested && !s_QuitSent) { s_QuitSent = true; SendToAll("OnApplicationQuit", null); }
			Input.EndFrame();
			Time.Advance(frameStep);
			s_Objects.RemoveAll(g => g.m_Destroyed);
			s_Scripts.RemoveAll(c => c.m_Destroyed);
			s_Coroutines.RemoveAll(co => co.m_Done);
			s_Invokes.RemoveAll(v => v.dead);
		}

		static void CallAll(Func<MessageTable, MethodInfo> pick, bool onEnabledCamera = false)
		{
			int n = s_Scripts.Count;
			for (int i = 0; i < n; i++)
			{
				Component c = s_Scripts[i];
				if (!c.m_Started || !c.m_EnabledState || c.m_Destroyed) continue;
				MethodInfo m = pick(c.m_Msgs);
				if (m == null) continue;
				Camera camera = onEnabledCamera ? c.m_GameObject.GetComponent<Camera>() : null;
				if (!onEnabledCamera || camera != null && camera.enabled) Call(c, m, null, false);
			}
		}
		internal static void SendToAll(string message, object value)
		{
			int n = s_Scripts.Count;
			for (int i = 0; i < n; i++)
			{
				Component c = s_Scripts[i];
				if (c.m_Destroyed || !c.m_Awoken || !c.m_GameObject.isLive || !c.m_GameObject.activeInHierarchy) continue;
				MethodInfo m = FindMessage(c.GetType(), message, value);
				if (m != null) Call(c, m, value, true);
			}
		}

		// ---------------------------------------------------------------- scenes
		internal static int SceneIndex(string name) { return s_SceneNames.IndexOf(name); }
		internal static AsyncOperation RequestLoad(int index, bool async)
		{
			if (index < 0 || index >= s_SceneBuilds.Count)
			{
				Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			s_PendingLoad = index;
			s_SceneCleared = false;
			s_PendingOp = async ? new AsyncOperation() : null;
			return s_PendingOp;
		}
		static void DoLoad()
		{
			int index = s_PendingLoad;
			AsyncOperation op = s_PendingOp;
			if (!s_SceneCleared) ClearScene();
			s_PendingLoad = -1; s_PendingOp = null; s_SceneCleared = false;
			BuildScene(index);
			if (op != null) op.m_Done = true;
			SendToAll("OnLevelWasLoaded", index);
		}
		static void ClearScene()
		{
			foreach (GameObject go in s_Objects.ToArray())
				if (go.isLive && go.m_Transform.m_Parent == null && !go.m_DontDestroy) DestroyNow(go);
		}
		static void BuildScene(int index)
		{
			Application.s_LoadedLevel = index;
			Application.s_LoadedLevelName = s_SceneNames[index];
			BeginDefer();
			try { s_SceneBuilds[index](); }
			finally { EndDefer(); }
		}

		// ---------------------------------------------------------------- lifecycle
		static Dictionary<Type, MessageTable> s_Tables = new Dictionary<Type, MessageTable>();
		static Dictionary<(Type, string), MethodInfo[]> s_MethodCache = new Dictionary<(Type, string), MethodInfo[]>();

		internal static void RegisterGameObject(GameObject go) { s_Objects.Add(go); }
		internal static void RegisterComponent(Component c)
		{
			if (!(c is MonoBehaviour)) return;
			MessageTable t;
			if (!s_Tables.TryGetValue(c.GetType(), out t))
			{
				Type ty = c.GetType();
				t = new MessageTable
				{
					Awake = Plain(ty, "Awake"), OnEnable = Plain(ty, "OnEnable"), Start = Plain(ty, "Start"), Update = Plain(ty, "Update"),
					LateUpdate = Plain(ty, "LateUpdate"), FixedUpdate = Plain(ty, "FixedUpdate"), OnGUI = Plain(ty, "OnGUI"),
					OnDisable = Plain(ty, "OnDisable"), OnDestroy = Plain(ty, "OnDestroy"), OnPostRender = Plain(ty, "OnPostRender")
				};
				s_Tables[ty] = t;
			}
			c.m_Msgs = t;
			s_Scripts.Add(c);
		}
		static MethodInfo Plain(Type t, string name)
		{
			foreach (MethodInfo m in Methods(t, name)) if (m.GetParameters().Length == 0) return m;
			return null;
		}

		internal static void BeginDefer() { s_Defer++; }
		internal static void EndDefer()
		{
			if (--s_Defer > 0) return;
			while (s_Pending.Count > 0)
			{
				Component[] list = s_Pending.ToArray();
				s_Pending.Clear();
				foreach (Component c in list) DoActivate(c);
			}
		}
		internal static void Activate(Component c)
		{
			if (s_Defer > 0) s_Pending.Add(c);
			else DoActivate(c);
		}
		static void DoActivate(Component c)
		{
			GameObject go = c.m_GameObject;
			if (c.m_Destroyed || !go.isLive || !go.activeInHierarchy) return;
			if (!c.m_Awoken)
			{
				c.m_Awoken = true;
				if (c.m_Msgs != null && c.m_Msgs.Awake != null) Call(c, c.m_Msgs.Awake, null, true);
				if (c.m_Destroyed || !go.activeInHierarchy) return;
			}
			if (c.isEnabled && !c.m_EnabledState)
			{
				c.m_EnabledState = true;
				if (c.m_Msgs != null && c.m_Msgs.OnEnable != null) Call(c, c.m_Msgs.OnEnable, null, true);
			}
		}
		internal static void ActivateTree(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray()) Activate(c);
			foreach (Transform t in go.m_Transform.m_Children.ToArray()) if (t.m_GameObject.m_ActiveSelf) ActivateTree(t.m_GameObject);
		}
		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c.m_EnabledState)
				{
					c.m_EnabledState = false;
					if (c.m_Msgs != null && c.m_Msgs.OnDisable != null) Call(c, c.m_Msgs.OnDisable, null, false);
				}
				if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, null, null);
			}
			foreach (Transform t in go.m_Transform.m_Children.ToArray()) Deactivate(t.m_GameObject);
		}
		internal static void ActivityChanged(GameObject go, bool wasActive)
		{
			if (!go.isLive) return;
			bool now = go.activeInHierarchy;
			if (now == wasActive) return;
			if (now) ActivateTree(go); else Deactivate(go);
		}
		internal static void EnabledChanged(Behaviour b)
		{
			GameObject go = b.m_GameObject;
			if (go == null || !b.m_Awoken || !go.isLive || !go.activeInHierarchy) return;
			if (b.m_Enabled && !b.m_EnabledState)
			{
				b.m_EnabledState = true;
				if (b.m_Msgs != null && b.m_Msgs.OnEnable != null) Call(b, b.m_Msgs.OnEnable, null, true);
			}
			else if (!b.m_Enabled && b.m_EnabledState)
			{
				b.m_EnabledState = false;
				if (b.m_Msgs != null && b.m_Msgs.OnDisable != null) Call(b, b.m_Msgs.OnDisable, null, false);
			}
		}

		// ---------------------------------------------------------------- messages by reflection
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static MethodInfo[] Methods(Type t, string name)
		{
			var key = (t, name);
			MethodInfo[] r;
			if (s_MethodCache.TryGetValue(key, out r)) return r;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type b = t; b != null && b != typeof(MonoBehaviour) && b != typeof(ScriptableObject); b = b.BaseType)
				foreach (MethodInfo m in b.GetMethods(Declared))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1
						&& !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
			r = list.ToArray();
			s_MethodCache[key] = r;
			return r;
		}
		internal static MethodInfo FindMessage(Type t, string name, object value)
		{
			MethodInfo[] ms = Methods(t, name);
			if (value != null)
				foreach (MethodInfo m in ms)
				{
					ParameterInfo[] p = m.GetParameters();
					if (p.Length == 1 && p[0].ParameterType.IsInstanceOfType(value)) return m;
				}
			foreach (MethodInfo m in ms) if (m.GetParameters().Length == 0) return m;
			foreach (MethodInfo m in ms) if (value == null && m.GetParameters().Length == 1) return m;
			return null;
		}
		internal static object Call(object target, MethodInfo m, object value, bool runCoroutine)
		{
			object[] args = null;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				args = new object[] { value == null && pt.IsValueType ? Activator.CreateInstance(pt) : value };
			}
			object r = null;
			try { r = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
			catch (Exception e) { Debug.LogException(e); return null; }
			if (runCoroutine && r is IEnumerator && target is MonoBehaviour) StartCoroutine((MonoBehaviour)target, (IEnumerator)r, null);
			return r;
		}
		internal static void SendPlain(object target, string name)
		{
			MethodInfo m = Plain(target.GetType(), name);
			if (m != null) Call(target, m, null, false);
		}

		// ---------------------------------------------------------------- coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!owner.m_GameObject.isLive || !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { m_Owner = owner, m_Routine = routine, m_Name = name };
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}
		static void Advance(Coroutine co)
		{
			if (co.m_Done) return;
			if (co.m_Owner.m_Destroyed) { co.m_Done = true; return; }
			co.m_LastFrame = s_StepIndex;
			bool more;
			try { more = co.m_Routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (co.m_Done) return;
			if (!more)
			{
				co.m_Done = true;
				foreach (Coroutine w in co.m_Waiters.ToArray()) Advance(w);
				co.m_Waiters.Clear();
				return;
			}
			object cur = co.m_Routine.Current;
			co.m_Current = cur;
			if (cur is WaitForSeconds) co.m_ResumeAt = Time.time + ((WaitForSeconds)cur).m_Seconds;
			else if (cur is Coroutine && !((Coroutine)cur).m_Done) ((Coroutine)cur).m_Waiters.Add(co);
		}
		static void RunCoroutines(bool endOfFrame)
		{
			int n = s_Coroutines.Count;
			for (int i = 0; i < n; i++)
			{
				Coroutine co = s_Coroutines[i];
				if (co.m_Done) continue;
				if (co.m_Owner.m_Destroyed) { co.m_Done = true; continue; }
				object cur = co.m_Current;
				bool ready;
				if (cur is WaitForEndOfFrame) ready = endOfFrame;
				else if (endOfFrame || co.m_LastFrame == s_StepIndex) ready = false;
				else if (cur is WaitForSeconds) ready = Time.time >= co.m_ResumeAt;
				else if (cur is Coroutine) ready = ((Coroutine)cur).m_Done && !((Coroutine)cur).m_Waiters.Contains(co);
				else if (cur is WWW) ready = ((WWW)cur).isDone;
				else if (cur is AsyncOperation) ready = ((AsyncOperation)cur).isDone;
				else ready = true;
				if (ready) Advance(co);
			}
		}
		internal static void StopCoroutines(MonoBehaviour owner, string name, IEnumerator routine)
		{
			foreach (Coroutine co in s_Coroutines)
			{
				if (co.m_Done || co.m_Owner != (object)owner) continue;
				if (name != null && co.m_Name != name) continue;
				if (routine != null && co.m_Routine != routine) continue;
				co.m_Done = true;
			}
		}

		// ---------------------------------------------------------------- Invoke
		internal static void AddInvoke(MonoBehaviour target, string name, float time, float rate)
		{
			s_Invokes.Add(new Invocation { target = target, name = name, due = Time.time + time, rate = rate });
		}
		internal static void CancelInvoke(MonoBehaviour target, string name)
		{
			foreach (Invocation v in s_Invokes) if (v.target == (object)target && (name == null || v.name == name)) v.dead = true;
		}
		static void RunInvokes()
		{
			int n = s_Invokes.Count;
			for (int i = 0; i < n; i++)
			{
				Invocation v = s_Invokes[i];
				if (v.dead) continue;
				if (v.target.m_Destroyed) { v.dead = true; continue; }
				if (v.due > Time.time) continue;
				if (v.rate >= 0f) v.due += v.rate > 0f ? v.rate : frameStep;
				else v.dead = true;
				MethodInfo m = FindMessage(v.target.GetType(), v.name, null);
				if (m == null || m.GetParameters().Length != 0)
					Debug.LogError("Trying to Invoke method: " + v.target.GetType().Name + "." + v.name + " couldn't be called.");
				else Call(v.target, m, null, true);
			}
		}

		// ---------------------------------------------------------------- Destroy
		internal static void ScheduleDestroy(Object obj, float t)
		{
			s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, t > 0f ? Time.time + t : float.NegativeInfinity));
		}
		static void ProcessDestroys()
		{
			List<KeyValuePair<Object, float>> due = s_DestroyQueue.FindAll(p => p.Value <= Time.time);
			s_DestroyQueue.RemoveAll(p => p.Value <= Time.time);
			foreach (KeyValuePair<Object, float> p in due) if (!p.Key.m_Destroyed) DestroyNow(p.Key);
		}
		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed || !s_Dying.Add(obj)) return;
			try
			{
				if (obj is GameObject)
				{
					GameObject go = (GameObject)obj;
					List<GameObject> tree = new List<GameObject>();
					Collect(go, tree);
					foreach (GameObject g in tree) foreach (Component c in g.m_Components.ToArray()) DisableForDestroy(c);
					foreach (GameObject g in tree) foreach (Component c in g.m_Components.ToArray()) DestroyMessage(c);
					Transform p = go.m_Transform.m_Parent;
					if (p != null) p.m_Children.Remove(go.m_Transform);
					foreach (GameObject g in tree)
					{
						foreach (Component c in g.m_Components) c.m_Destroyed = true;
						g.m_Destroyed = true;
					}
				}
				else if (obj is Transform)
				{
					Debug.LogError("Can't destroy Transform component of '" + ((Transform)obj).name + "'.");
				}
				else if (obj is Component)
				{
					Component c = (Component)obj;
					DisableForDestroy(c);
					DestroyMessage(c);
					c.m_GameObject.m_Components.Remove(c);
					c.m_Destroyed = true;
				}
				else
				{
					obj.m_Destroyed = true;
					s_Others.Remove(obj);
				}
			}
			finally { s_Dying.Remove(obj); }
		}
		static void Collect(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform t in go.m_Transform.m_Children) Collect(t.m_GameObject, list);
		}
		static void DisableForDestroy(Component c)
		{
			if (!c.m_EnabledState) return;
			c.m_EnabledState = false;
			if (c.m_Msgs != null && c.m_Msgs.OnDisable != null) Call(c, c.m_Msgs.OnDisable, null, false);
		}
		static void DestroyMessage(Component c)
		{
			if (c is MonoBehaviour) { StopCoroutines((MonoBehaviour)c, null, null); CancelInvoke((MonoBehaviour)c, null); }
			if (c.m_Awoken && c.m_Msgs != null && c.m_Msgs.OnDestroy != null) Call(c, c.m_Msgs.OnDestroy, null, false);
		}

		// ---------------------------------------------------------------- Instantiate
		internal static Object Clone(Object original, bool placed, Vector3 pos, Quaternion rot)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original).m_GameObject : null);
			if (src == null)
			{
				Object copy = NewInstance(original);
				copy.name = original.name + "(Clone)";
				map[original] = copy;
				CopyFields(original, copy, map);
				if (copy is ScriptableObject)
				{
					s_Others.Add(copy);
					SendPlain(copy, "Awake");
					SendPlain(copy, "OnEnable");
				}
				return copy;
			}
			BeginDefer();
			GameObject root;
			try
			{
				List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
				root = CloneTree(src, null, map, pairs);
				root.name = src.name + "(Clone)";
				root.m_Transform.localPosition = placed ? pos : src.m_Transform.position;
				root.m_Transform.localRotation = placed ? rot : src.m_Transform.rotation;
				foreach (KeyValuePair<Component, Component> p in pairs)
				{
					CopyFields(p.Key, p.Value, map);
					if (p.Key is Behaviour) ((Behaviour)p.Value).m_Enabled = ((Behaviour)p.Key).m_Enabled;
				}
				if (root.activeInHierarchy) ActivateTree(root);
			}
			finally { EndDefer(); }
			return (Object)map[original];
		}
		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(src.name);
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.tag = src.tag;
			go.layer = src.layer;
			go.hideFlags = src.hideFlags;
			Transform t = go.m_Transform, st = src.m_Transform;
			if (parent != null) { t.m_Parent = parent; parent.m_Children.Add(t); }
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			map[src] = go;
			map[st] = t;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component d = (Component)NewInstance(c);
				d.m_GameObject = go;
				go.m_Components.Add(d);
				RegisterComponent(d);
				map[c] = d;
				pairs.Add(new KeyValuePair<Component, Component>(c, d));
			}
			foreach (Transform child in st.m_Children)
				if (!child.m_Destroyed) CloneTree(child.m_GameObject, t, map, pairs);
			return go;
		}
		static Object NewInstance(Object original)
		{
			Type ty = original.GetType();
			Object o = ty.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? (Object)Activator.CreateInstance(ty, true) : original.CloneShallow();
			o.m_Destroyed = false;
			if (o is Component)
			{
				Component c = (Component)o;
				c.m_Awoken = c.m_EnabledState = c.m_Started = false;
			}
			return o;
		}

		// Field copy: the engine's own types copy every field not [NonSerialized]; game types copy what Unity serializes.
		static bool NotSer(FieldInfo f) { return f.IsDefined(typeof(NonSerializedAttribute), false); }
		static bool IsStub(Type t) { return t.Assembly == typeof(Engine).Assembly; }
		static bool IsBase(Type t)
		{
			return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
		}
		static Dictionary<Type, KeyValuePair<FieldInfo, bool>[]> s_FieldCache = new Dictionary<Type, KeyValuePair<FieldInfo, bool>[]>();
		static KeyValuePair<FieldInfo, bool>[] FieldsToCopy(Type type)
		{
			KeyValuePair<FieldInfo, bool>[] r;
			if (s_FieldCache.TryGetValue(type, out r)) return r;
			List<KeyValuePair<FieldInfo, bool>> list = new List<KeyValuePair<FieldInfo, bool>>();
			for (Type t = type; t != null && !IsBase(t); t = t.BaseType)
			{
				bool stub = IsStub(t);
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					if (f.IsLiteral || NotSer(f)) continue;
					if (!stub && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serializable(f.FieldType))) continue;
					list.Add(new KeyValuePair<FieldInfo, bool>(f, stub));
				}
			}
			r = list.ToArray();
			s_FieldCache[type] = r;
			return r;
		}
		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
		{
			foreach (KeyValuePair<FieldInfo, bool> p in FieldsToCopy(src.GetType()))
				p.Key.SetValue(dst, CopyValue(p.Key.GetValue(src), map, p.Value ? depth : Math.Max(depth, 1)));
		}
		static bool Serializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (IsStub(t)) return !typeof(Delegate).IsAssignableFrom(t) && !t.IsInterface;
			return !t.IsAbstract && !t.IsInterface && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
		}
		// depth 0 = inside engine types (identity kept through map); depth >= 1 = game [Serializable] values (copied per field)
		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			Type t = v.GetType();
			if (v is Object)
			{
				object m;
				return map.TryGetValue(v, out m) ? m : v;
			}
			if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || v is Type) return v;
			if (depth > 8) return null;
			object done;
			if (depth == 0 && !t.IsValueType && map.TryGetValue(v, out done)) return done;
			int next = depth == 0 ? 0 : depth + 1;
			if (v is Array)
			{
				Array a = (Array)v;
				if (a.Rank != 1) return a.Clone();
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				if (depth == 0) map[v] = r;
				for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, next), i);
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				object r = Activator.CreateInstance(t);
				if (depth == 0) map[v] = r;
				MethodInfo add = t.GetMethod("Add");
				foreach (object e in (IEnumerable)v) add.Invoke(r, new object[] { CopyValue(e, map, next) });
				return r;
			}
			if (v is IDictionary)
			{
				IDictionary r = (IDictionary)Activator.CreateInstance(t);
				if (depth == 0) map[v] = r;
				foreach (DictionaryEntry e in (IDictionary)v) r[CopyValue(e.Key, map, next)] = CopyValue(e.Value, map, next);
				return r;
			}
			if (t.IsValueType && (IsStub(t) || t.Assembly == typeof(object).Assembly)) return v;
			if (t.Assembly == typeof(object).Assembly || t.Namespace != null && t.Namespace.StartsWith("System")) return v;
			object copy = !IsStub(t) && !t.IsValueType && t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : s_MemberwiseClone.Invoke(v, null);
			if (depth == 0 && !t.IsValueType) map[v] = copy;
			CopyFields(v, copy, map, next);
			return copy;
		}
		static MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
	}
}
