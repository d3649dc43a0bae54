// Stand-in for UnityEngine.ParticleSystem (Shuriken): emission and particle lifetimes are kept as plain numbers, nothing
// is drawn or moved. Playing ends after duration unless loop; IsAlive while playing or while particles live.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position;
			public float lifetime;
			public Color32 color;
		}

		/// <summary>
		/// The cap is fixed at 1000 here. In Unity it is the system's maxParticles setting, which
		/// also defaults to 1000.
		/// </summary>
		const int MaxParticles = 1000;
		public float duration = 5f;
		public bool loop = true;
		public bool playOnAwake = true;
		public bool enableEmission = true;
		public float emissionRate = 10f;
		public float startLifetime = 5f;

		// play state is not copied by Instantiate
		[NonSerialized] List<Particle> particles = new List<Particle>();
		[NonSerialized] bool playing, paused;
		[NonSerialized] float m_time, emitAcc;
		[NonSerialized] int lastSeen = -1, playedAt = -1;
		static int stepCount;

		public float time { get { return m_time; } set { m_time = value; } }
		public bool isPlaying { get { return playing; } }

		IEnumerable<ParticleSystem> All(bool withChildren)
		{
			if (!withChildren) return new[] { this };
			return GetComponentsInChildren<ParticleSystem>(true);
		}
		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			foreach (ParticleSystem p in All(withChildren))
			{
				if (!p.playing && !p.paused) { p.m_time = 0; p.emitAcc = 0; }
				p.playing = true; p.paused = false; p.playedAt = stepCount;
			}
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { foreach (ParticleSystem p in All(withChildren)) { p.playing = false; p.paused = false; p.m_time = 0; } }
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { foreach (ParticleSystem p in All(withChildren)) p.particles.Clear(); }
		public bool IsAlive(bool withChildren)
		{
			foreach (ParticleSystem p in All(withChildren)) if (p.playing || p.particles.Count > 0) return true;
			return false;
		}
		// fast-forwards by t seconds, then pauses (as Unity does)
		public void Simulate(float t, bool withChildren, bool restart)
		{
			foreach (ParticleSystem p in All(withChildren))
			{
				if (restart) { p.particles.Clear(); p.m_time = 0; p.emitAcc = 0; }
				p.playing = true;
				p.Advance(t);
				if (p.playing) { p.playing = false; p.paused = true; }
				p.playedAt = stepCount;
			}
		}
		public void Emit(int count)
		{
			// Emitted particles keep a zero position and color here. Unity gives them a start
			// position, velocity, color and size from the system's modules.
			for (int i = 0; i < count && particles.Count < MaxParticles; i++)
				particles.Add(new Particle { lifetime = startLifetime });
		}
		public int GetParticles(Particle[] into)
		{
			int n = Math.Min(into.Length, particles.Count);
			for (int i = 0; i < n; i++) into[i] = particles[i];
			return n;
		}
		public void SetParticles(Particle[] from, int size)
		{
			particles.Clear();
			for (int i = 0; i < size && i < from.Length; i++) if (from[i].lifetime > 0) particles.Add(from[i]);
		}

		void Advance(float dt)
		{
			for (int i = particles.Count - 1; i >= 0; i--)
			{
				Particle p = particles[i];
				p.lifetime -= dt;
				if (p.lifetime <= 0) particles.RemoveAt(i); else particles[i] = p;
			}
			if (!playing) return;
			float t0 = m_time;
			m_time += dt;
			float active = Math.Max(0, (loop ? m_time : Math.Min(m_time, duration)) - t0);
			if (enableEmission && active > 0)
			{
				emitAcc += emissionRate * active;
				int n = (int)emitAcc;
				emitAcc -= n;
				Emit(n);
			}
			if (loop && duration > 0 && m_time >= duration) m_time = Mathf.Repeat(m_time, duration);
			if (!loop && m_time >= duration) { m_time = duration; if (particles.Count == 0) { playing = false; m_time = 0; } }
		}

		void Step(float dt)
		{
			if (lastSeen != stepCount - 1)
			{
				// first seen, or active again: a deactivated system stopped; playOnAwake starts it
				if (lastSeen >= 0 && playedAt <= lastSeen) { playing = paused = false; particles.Clear(); m_time = 0; }
				if (playOnAwake && !playing && !paused) Play(false);
			}
			lastSeen = stepCount;
			if (!paused) Advance(dt);
		}

		public static void Internal_StepAll(float dt)
		{
			stepCount++;
			foreach (Object o in Object.FindObjectsOfType(typeof(ParticleSystem)))
			{
				ParticleSystem p = o as ParticleSystem;
				if (p != null && p.gameObject.activeInHierarchy) p.Step(dt);
			}
		}
	}
}
