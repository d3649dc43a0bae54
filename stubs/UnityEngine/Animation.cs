// Stand-in for UnityEngine's legacy animation: Animation (component), AnimationState, AnimationClip, AnimationEvent,
// WrapMode, QueueMode. State only: clip times advance, playing flags end when a clip
// runs out, events are sent to the object's scripts at their times, and Transform curves set with SetCurve are applied.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, ClampForever = 8 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public SendMessageOptions messageOptions = SendMessageOptions.RequireReceiver;
	}

	public class AnimationClip : Object
	{
		internal class Curve { public string path, property; public Type type; public AnimationCurve curve; }
		internal List<Curve> curves = new List<Curve>();
		List<AnimationEvent> m_events = new List<AnimationEvent>();
		float m_length;

		// host-made placeholder clip of a given length (no art on this machine)
		public AnimationClip(string name, float length) { this.name = name; m_length = length; }

		public float length
		{
			get
			{
				float l = m_length;
				foreach (Curve c in curves) { Keyframe[] k = c.curve.keys; if (k.Length > 0) l = Math.Max(l, k[k.Length - 1].time); }
				return l;
			}
		}
		public WrapMode wrapMode = WrapMode.Default;
		public void AddEvent(AnimationEvent evt) { m_events.Add(evt); }
		internal List<AnimationEvent> eventList { get { return m_events; } }
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			curves.RemoveAll(c => c.path == relativePath && c.type == type && c.property == propertyName);
			if (curve != null) curves.Add(new Curve { path = relativePath ?? "", type = type, property = propertyName, curve = curve });
		}
	}

	public class AnimationState
	{
		internal Animation owner;
		internal bool justStarted;
		internal float fadeSpeed, targetWeight = 1f;
		internal bool stopWhenFaded, queuedClone;
		internal float queuedFade;
		internal string source;
		internal List<Transform> mixing = new List<Transform>();
		bool m_enabled;

		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public float speed = 1f;
		public float time;
		public float weight;
		public int layer;
		WrapMode m_wrap;
		public WrapMode wrapMode { get { return m_wrap; } set { m_wrap = value; } }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float normalizedTime
		{
			get { float l = length; return l > 0 ? time / l : 0f; }
			set { time = value * length; }
		}
		public bool enabled
		{
			get { return m_enabled; }
			set { if (value && !m_enabled) justStarted = true; m_enabled = value; }
		}
		/// <summary>
		/// Mixing transforms are only recorded here and copied to queued clones, and ApplyCurves
		/// still writes every curve to the whole object. In Unity, a state with mixing transforms
		/// animates only those transforms and their children.
		/// </summary>
		public void AddMixingTransform(Transform mix) { if (!mixing.Contains(mix)) mixing.Add(mix); }

		internal WrapMode effectiveWrap
		{
			get
			{
				WrapMode w = m_wrap;
				if (w == WrapMode.Default && owner != null) w = owner.wrapMode;
				return w;
			}
		}
	}

	public class Animation : Behaviour
	{
		// the clips and their names are what Instantiate copies; states are rebuilt from them, as Unity does
		class Entry { public AnimationClip clip; public string name; }
		List<Entry> entries = new List<Entry>();
		[NonSerialized] List<AnimationState> m_states = new List<AnimationState>();
		[NonSerialized] List<AnimationState> queue = new List<AnimationState>();
		[NonSerialized] bool autoPlayed;
		List<AnimationState> states
		{
			get
			{
				if (m_states.Count == 0)
					foreach (Entry e in entries) m_states.Add(new AnimationState { owner = this, name = e.name, clip = e.clip, wrapMode = e.clip.wrapMode });
				return m_states;
			}
		}

		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode = WrapMode.Default;

		public AnimationState this[string name]
		{
			get { foreach (AnimationState s in states) if (s.name == name) return s; return null; }
		}

		public void AddClip(AnimationClip c, string newName)
		{
			if (c == null) return;
			AnimationState s = this[newName];
			if (s == null) { s = new AnimationState { owner = this, name = newName }; states.Add(s); entries.Add(new Entry { name = newName }); }
			entries.Find(e => e.name == newName).clip = c;
			s.clip = c;
			s.wrapMode = c.wrapMode;
			if (clip == null) clip = c;
		}
		public void RemoveClip(string name)
		{
			AnimationState s = this[name];
			if (s != null) { states.Remove(s); queue.Remove(s); entries.RemoveAll(e => e.name == name); }
		}

		public bool isPlaying { get { foreach (AnimationState s in states) if (s.enabled) return true; return false; } }
		public bool IsPlaying(string name)
		{
			foreach (AnimationState s in states) if (s.enabled && (s.name == name || (s.queuedClone && s.source == name))) return true;
			return false;
		}

		AnimationState DefaultState()
		{
			if (clip == null) return null;
			foreach (AnimationState s in states) if (s.clip == clip) return s;
			AddClip(clip, clip.name);
			return this[clip.name];
		}

		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null) return false;
			autoPlayed = true;
			StopOthers(s, 0f);
			Start(s);
			s.weight = 1f; s.targetWeight = 1f; s.fadeSpeed = 0;
			return true;
		}
		void Start(AnimationState s)
		{
			if (!s.enabled) { s.time = s.speed < 0 ? s.length : 0f; s.enabled = true; }
			s.stopWhenFaded = false;
		}
		void StopOthers(AnimationState keep, float fade)
		{
			foreach (AnimationState o in states)
			{
				if (o == keep || !o.enabled || o.layer != keep.layer) continue;
				if (fade <= 0) Stop(o);
				else { o.targetWeight = 0; o.fadeSpeed = o.weight / fade; o.stopWhenFaded = true; }
			}
		}
		public void CrossFade(string name) { CrossFade(name, 0.3f); }
		public void CrossFade(string name, float fadeLength)
		{
			AnimationState s = this[name];
			if (s == null) return;
			autoPlayed = true;
			StopOthers(s, fadeLength);
			FadeIn(s, 1f, fadeLength);
		}
		void FadeIn(AnimationState s, float target, float fadeLength)
		{
			Start(s);
			s.targetWeight = target;
			if (fadeLength <= 0) { s.weight = target; s.fadeSpeed = 0; }
			else s.fadeSpeed = Math.Abs(target - s.weight) / fadeLength;
		}

		// plays a copy of the state (removed when it ends) now or once the others of its layer have finished
		public AnimationState CrossFadeQueued(string name, float fadeLength, QueueMode q)
		{
			AnimationState src = this[name];
			if (src == null) return null;
			AnimationState c = new AnimationState
			{
				owner = this, name = name + " - Queued Clone", clip = src.clip, wrapMode = src.wrapMode, speed = src.speed,
				layer = src.layer, queuedClone = true, queuedFade = fadeLength, source = name
			};
			c.mixing.AddRange(src.mixing);
			states.Add(c);
			autoPlayed = true;
			if (q == QueueMode.PlayNow) { StopOthers(c, fadeLength); FadeIn(c, 1f, fadeLength); }
			else queue.Add(c);
			return c;
		}

		public void Stop() { foreach (AnimationState s in states.ToArray()) Stop(s); queue.Clear(); }
		void Stop(AnimationState s)
		{
			s.enabled = false; s.time = 0f; s.weight = 0f; s.fadeSpeed = 0; s.stopWhenFaded = false;
			if (s.queuedClone) states.Remove(s);
		}
		public void Sample() { foreach (AnimationState s in states) if (s.enabled) ApplyCurves(s); }
		public void SyncLayer(int layer)
		{
			float nt = -1;
			foreach (AnimationState s in states) if (s.enabled && s.layer == layer) { if (nt < 0) nt = s.normalizedTime; else s.normalizedTime = nt; }
		}

		static float LocalTime(AnimationState s, WrapMode w)
		{
			float len = s.length;
			if (len <= 0) return 0;
			if (w == WrapMode.Loop) return Mathf.Repeat(s.time, len);
			return Mathf.Clamp(s.time, 0, len);
		}

		void ApplyCurves(AnimationState s)
		{
			// Each enabled state writes its curve values outright, in list order, so a later state
			// overwrites an earlier one. Here weight only drives fades and stops, while Unity
			// blends the states by their weights.
			if (s.clip == null || s.clip.curves.Count == 0) return;
			float t = LocalTime(s, s.effectiveWrap);
			foreach (AnimationClip.Curve c in s.clip.curves)
			{
				// Only Transform curves on localPosition, localScale and localEulerAngles are
				// applied, and curves for other types or properties are skipped. Unity also
				// animates the properties of other components.
				if (c.type != typeof(Transform) || string.IsNullOrEmpty(c.property)) continue;
				Transform tr = string.IsNullOrEmpty(c.path) ? transform : transform.Find(c.path);
				if (tr == null) continue;
				float v = c.curve.Evaluate(t);
				string p = c.property.Replace("m_", "");
				int dot = p.LastIndexOf('.');
				if (dot < 0) continue;
				int axis = "xyz".IndexOf(p[dot + 1]);
				string prop = p.Substring(0, dot).ToLowerInvariant();
				if (axis < 0) continue;
				if (prop == "localposition") { Vector3 lp = tr.localPosition; lp[axis] = v; tr.localPosition = lp; }
				else if (prop == "localscale") { Vector3 ls = tr.localScale; ls[axis] = v; tr.localScale = ls; }
				else if (prop.StartsWith("localeulerangles")) { Vector3 le = tr.localEulerAngles; le[axis] = v; tr.localEulerAngles = le; }
			}
		}

		void Step(float dt)
		{
			if (!autoPlayed) { autoPlayed = true; AnimationState d = playAutomatically ? DefaultState() : null; if (d != null) Play(d.name); }
			foreach (AnimationState s in states.ToArray())
			{
				if (!s.enabled) continue;
				if (s.fadeSpeed > 0)
				{
					s.weight = Mathf.MoveTowards(s.weight, s.targetWeight, s.fadeSpeed * dt);
					if (s.weight == s.targetWeight) { s.fadeSpeed = 0; if (s.stopWhenFaded && s.weight <= 0) { Stop(s); continue; } }
				}
				float prev = s.time, len = s.length;
				bool first = s.justStarted;
				s.justStarted = false;
				s.time += dt * s.speed;
				WrapMode w = s.effectiveWrap;
				bool once = w != WrapMode.Loop && w != WrapMode.ClampForever;
				FireEvents(s, prev, s.time, first, len, w != WrapMode.Loop);
				if (!s.enabled || this == null) continue;
				ApplyCurves(s);
				if (once && (s.time >= len || s.time < 0)) Stop(s);
			}
			if (queue.Count > 0)
			{
				AnimationState next = queue[0];
				bool busy = false;
				foreach (AnimationState s in states) if (s.enabled && s.layer == next.layer && !queue.Contains(s)) busy = true;
				if (!busy) { queue.RemoveAt(0); StopOthers(next, next.queuedFade); FadeIn(next, 1f, next.queuedFade); }
			}
		}

		void FireEvents(AnimationState s, float prev, float now, bool first, float len, bool clamp)
		{
			if (s.clip == null || s.clip.eventList.Count == 0 || now == prev && !first) return;
			float lo = Math.Min(prev, now), hi = Math.Max(prev, now);
			if (clamp) { lo = Mathf.Clamp(lo, 0, len); hi = Mathf.Clamp(hi, 0, len); }
			int k0 = 0, k1 = 0;
			if (!clamp && len > 0) { k0 = Mathf.FloorToInt(lo / len); k1 = Mathf.FloorToInt(hi / len); }
			foreach (AnimationEvent e in s.clip.eventList.ToArray())
			{
				for (int k = k0; k <= k1; k++)
				{
					float t = e.time + k * len;
					if ((t > lo && t <= hi) || (first && t == prev)) Send(s, e);
				}
			}
		}

		void Send(AnimationState s, AnimationEvent e)
		{
			if (this == null || string.IsNullOrEmpty(e.functionName)) return;
			bool found = false;
			foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
			{
				for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					MethodInfo m = null;
					foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (mi.Name == e.functionName && mi.GetParameters().Length <= 1) { m = mi; break; }
					if (m == null) continue;
					ParameterInfo[] ps = m.GetParameters();
					object arg = null;
					if (ps.Length == 1)
					{
						Type pt = ps[0].ParameterType;
						// Any parameter that is not an AnimationEvent gets its type's default
						// value or null, because this AnimationEvent has no parameter fields.
						// Unity passes the event's float, int, string or object parameter instead.
						arg = pt == typeof(AnimationEvent) ? e : pt.IsValueType ? Activator.CreateInstance(pt) : null;
					}
					found = true;
					try { m.Invoke(mb, ps.Length == 1 ? new[] { arg } : null); }
					catch (TargetInvocationException x) { Debug.LogError(x.InnerException.ToString()); }
					break;
				}
			}
			if (!found && e.messageOptions == SendMessageOptions.RequireReceiver)
				Debug.LogError("AnimationEvent '" + e.functionName + "' on animation '" + s.name + "' has no receiver!");
		}

		public static void Internal_StepAll(float dt)
		{
			foreach (Object o in Object.FindObjectsOfType(typeof(Animation)))
			{
				Animation a = o as Animation;
				if (a != null && a.enabled && a.gameObject.activeInHierarchy) a.Step(dt);
			}
		}
	}
}
