// Stand-in for UnityEngine.AnimationCurve and Keyframe: key list evaluated with Hermite tangents, clamped outside
// (the wrap modes are kept for copying; every curve of the game keeps the default ClampForever).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		List<Keyframe> m_keys = new List<Keyframe>();
		public WrapMode preWrapMode = WrapMode.ClampForever;
		public WrapMode postWrapMode = WrapMode.ClampForever;

		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public Keyframe[] keys
		{
			get { return m_keys.ToArray(); }
			set { m_keys = new List<Keyframe>(value ?? new Keyframe[0]); m_keys.Sort((a, b) => a.time.CompareTo(b.time)); }
		}

		/// <summary>
		/// Evaluate ignores preWrapMode and postWrapMode and always holds the end values outside
		/// the keys, whereas Unity loops or ping-pongs when those modes ask for it.
		/// </summary>
		public float Evaluate(float t)
		{
			int n = m_keys.Count;
			if (n == 0) return 0f;
			Keyframe first = m_keys[0], last = m_keys[n - 1];
			if (n == 1) return first.value;
			if (t > last.time) return last.value;
			if (t < first.time) return first.value;
			for (int i = 0; i < n - 1; i++)
			{
				Keyframe a = m_keys[i], b = m_keys[i + 1];
				if (t > b.time) continue;
				float dt = b.time - a.time;
				if (dt <= 0) return b.value;
				float s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
				if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
				float h00 = 2 * s3 - 3 * s2 + 1, h10 = s3 - 2 * s2 + s, h01 = -2 * s3 + 3 * s2, h11 = s3 - s2;
				return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
			}
			return last.value;
		}
	}
}
