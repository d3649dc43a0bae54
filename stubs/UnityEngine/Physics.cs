// Stand-in for UnityEngine's physics, plainly: colliders as axis-aligned world bounds (position and lossyScale,
// rotation ignored), trigger enter/stay/exit messages, Collider.Raycast against bounds, CharacterController.Move that
// stops against solid colliders, LayerMask with a name table, Rigidbody.MovePosition placing the object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Empty here, while Unity's ForceMode names Force, Acceleration, Impulse and VelocityChange.
	/// </summary>
	public enum ForceMode { }
	[Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	// the game only asks whether a ray hits: the hit carries nothing more
	public struct RaycastHit { }

	public struct LayerMask
	{
		static readonly string[] names = new string[32];
		static LayerMask() { names[0] = "Default"; }
		int m_Mask;
		public int value { get { return m_Mask; } }
		public static implicit operator LayerMask(int i) { LayerMask m = new LayerMask(); m.m_Mask = i; return m; }
		// host API: the project's layer names (Unity reads them from the project settings)
		public static void SetLayerName(int layer, string name) { names[layer] = name; }
		public static int NameToLayer(string name) { for (int i = 0; i < 32; i++) if (names[i] == name && name != null) return i; return -1; }
	}

	public class Rigidbody : Component
	{
		/// <summary>
		/// Unity applies the move during the next physics step; here the transform jumps to the
		/// position at once.
		/// </summary>
		public void MovePosition(Vector3 p) { transform.position = p; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		internal virtual Bounds LocalBounds() { return new Bounds(Vector3.zero, Vector3.zero); }
		internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
		public Bounds bounds { get { return WorldBounds(); } }
		internal virtual Bounds WorldBounds()
		{
			Bounds l = LocalBounds();
			Vector3 s = transform.lossyScale;
			return new Bounds(transform.position + Vector3.Scale(l.center, s), Vector3.Scale(l.size, Abs(s)));
		}
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; }
				return null;
			}
		}
		internal bool live { get { return this != null && enabled && gameObject.activeInHierarchy; } }

		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			Bounds b = bounds;
			float d;
			return !b.Contains(ray.origin) && b.IntersectRay(ray, out d) && d <= maxDistance;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero, size = Vector3.one;
		internal override Bounds LocalBounds() { return new Bounds(center, size); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		internal override Bounds LocalBounds() { return new Bounds(center, Vector3.one * radius * 2f); }
		internal override Bounds WorldBounds()
		{
			Vector3 s = Abs(transform.lossyScale);
			float r = radius * Math.Max(s.x, Math.Max(s.y, s.z));
			return new Bounds(transform.position + Vector3.Scale(center, transform.lossyScale), Vector3.one * r * 2f);
		}
	}

	public class CharacterController : Collider
	{
		const float Skin = 0.001f;
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f, height = 2f, stepOffset = 0.3f;
		public CollisionFlags collisionFlags { get; private set; }
		public bool isGrounded { get { return (collisionFlags & CollisionFlags.Below) != 0; } }

		internal override Bounds LocalBounds() { return new Bounds(center, new Vector3(radius * 2f, Math.Max(height, radius * 2f), radius * 2f)); }

		public CollisionFlags Move(Vector3 motion)
		{
			List<Bounds> solids = new List<Bounds>();
			foreach (Collider c in Physics.AllLive())
			{
				if (c == this || c.isTrigger || Physics.Related(c.transform, transform)) continue;
				solids.Add(c.bounds);
			}
			CollisionFlags flags = CollisionFlags.None;
			// a solid that has moved into the controller from above (a moving collider) presses on it from above
			Bounds b0 = bounds;
			foreach (Bounds s in solids)
				if (s.center.y > b0.center.y && s.min.y < b0.max.y - Skin && s.max.y > b0.min.y + Skin
					&& s.min.x < b0.max.x - Skin && s.max.x > b0.min.x + Skin && s.min.z < b0.max.z - Skin && s.max.z > b0.min.z + Skin)
					flags |= CollisionFlags.Above;
			// Motion is resolved one axis at a time, vertical first, against boxes; Unity sweeps a
			// capsule along the whole motion and slides along slopes, so diagonal moves and ramps
			// can end at other places than in Unity.
			int[] order = { 1, 0, 2 };
			foreach (int axis in order)
			{
				float d = motion[axis];
				if (d == 0) continue;
				Bounds b = bounds;
				int hitIdx = Sweep(b, solids, axis, ref d);
				if (hitIdx >= 0 && axis != 1 && stepOffset > 0 && (flags & CollisionFlags.Below) != 0)
				{
					// step up onto a low obstacle
					float rise = solids[hitIdx].max.y - b.min.y;
					if (rise > 0 && rise <= stepOffset)
					{
						float up = rise + Skin;
						if (Sweep(b, solids, 1, ref up) < 0)
						{
							Bounds raised = new Bounds(b.center + Vector3.up * up, b.size);
							float d2 = motion[axis];
							if (Sweep(raised, solids, axis, ref d2) < 0) { transform.position += Vector3.up * up; d = d2; hitIdx = -1; }
						}
					}
				}
				Vector3 delta = Vector3.zero; delta[axis] = d;
				transform.position += delta;
				if (hitIdx >= 0) flags |= axis == 1 ? (motion.y < 0 ? CollisionFlags.Below : CollisionFlags.Above) : CollisionFlags.Sides;
			}
			collisionFlags = flags;
			return flags;
		}

		// shortens d so that b moved along axis does not enter a solid; returns the index of the blocking solid
		static int Sweep(Bounds b, List<Bounds> solids, int axis, ref float d)
		{
			int hit = -1;
			Vector3 bmin = b.min, bmax = b.max;
			for (int i = 0; i < solids.Count; i++)
			{
				Vector3 cmin = solids[i].min, cmax = solids[i].max;
				bool overlapOthers = true;
				for (int k = 0; k < 3; k++)
					if (k != axis && (bmax[k] <= cmin[k] + Skin || bmin[k] >= cmax[k] - Skin)) overlapOthers = false;
				if (!overlapOthers) continue;
				if (d > 0 && bmax[axis] <= cmin[axis] + Skin && bmax[axis] + d > cmin[axis])
				{ d = Math.Max(0, cmin[axis] - bmax[axis]); hit = i; }
				else if (d < 0 && bmin[axis] >= cmax[axis] - Skin && bmin[axis] + d < cmax[axis])
				{ d = Math.Min(0, cmax[axis] - bmin[axis]); hit = i; }
			}
			return hit;
		}
	}

	public static class Physics
	{
		internal static List<Collider> AllLive()
		{
			List<Collider> r = new List<Collider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = o as Collider;
				if (c != null && c.live) r.Add(c);
			}
			return r;
		}
		// one is the other or an ancestor of it (one body in Unity's sense: they never touch each other)
		internal static bool Related(Transform a, Transform b)
		{
			for (Transform t = a; t != null; t = t.parent) if (t == b) return true;
			for (Transform t = b; t != null; t = t.parent) if (t == a) return true;
			return false;
		}

		struct Pair : IEquatable<Pair>
		{
			public Collider a, b;
			public bool Equals(Pair o) { return ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b); }
			public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(a) * 31 + System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(b); }
		}
		static HashSet<Pair> touching = new HashSet<Pair>();

		// trigger enter / stay / exit, each frame before Update (CONTRACT hook)
		public static void Internal_Step()
		{
			// Unity sends trigger messages from the fixed-timestep physics step, which can run
			// zero or several times in a frame; here each call makes exactly one pass.
			List<Collider> cols = AllLive();
			int n = cols.Count;
			Bounds[] bs = new Bounds[n];
			for (int i = 0; i < n; i++) bs[i] = cols[i].bounds;
			int[] idx = new int[n];
			for (int i = 0; i < n; i++) idx[i] = i;
			Array.Sort(idx, (p, q) => bs[p].min.x.CompareTo(bs[q].min.x));
			HashSet<Pair> now = new HashSet<Pair>();
			List<Pair> ordered = new List<Pair>();
			for (int i = 0; i < n; i++)
			{
				int a = idx[i];
				float maxX = bs[a].max.x;
				for (int j = i + 1; j < n; j++)
				{
					int b = idx[j];
					if (bs[b].min.x > maxX) break;
					// Unity sends trigger messages only when one collider of the pair has a
					// Rigidbody or is a CharacterController; here any live pair counts as long as
					// one of the two is a trigger.
					if (!cols[a].isTrigger && !cols[b].isTrigger) continue;
					if (!bs[a].Intersects(bs[b]) || Related(cols[a].transform, cols[b].transform)) continue;
					int lo = Math.Min(a, b), hi = Math.Max(a, b);
					Pair p = new Pair { a = cols[lo], b = cols[hi] };
					if (now.Add(p)) ordered.Add(p);
				}
			}
			HashSet<Pair> before = touching;
			touching = now;
			foreach (Pair p in before)
				if (!now.Contains(p)) Send(p, "OnTriggerExit");
			foreach (Pair p in ordered)
				Send(p, before.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
		}

		static void Send(Pair p, string msg)
		{
			Deliver(p.a, p.b, msg);
			Deliver(p.b, p.a, msg);
		}
		static void Deliver(Collider to, Collider other, string msg)
		{
			if (to == null || to.gameObject == null) return;
			GameObject go = to.gameObject;
			if (!go.activeInHierarchy && msg != "OnTriggerExit") return;
			go.SendMessage(msg, other, SendMessageOptions.DontRequireReceiver);
			Rigidbody rb = to != null ? to.attachedRigidbody : null;
			if (rb != null && rb.gameObject != go && rb.gameObject.activeInHierarchy)
				rb.gameObject.SendMessage(msg, other, SendMessageOptions.DontRequireReceiver);
		}
	}
}
