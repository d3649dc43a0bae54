// Stand-in for UnityEngine's audio: AudioSource, AudioClip. Nothing is heard: a source keeps its clip,
// settings and play position, and stops playing when the clip's length runs out unless it loops.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		float m_length;
		// host-made placeholder clip of a given length (no sound files on this machine)
		public AudioClip(string name, float length) { this.name = name; m_length = length; }
		public float length { get { return m_length; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;

		// play state is not copied by Instantiate
		[NonSerialized] bool playing;
		[NonSerialized] float m_time;
		[NonSerialized] List<float> oneShots = new List<float>();
		[NonSerialized] int lastSeen = -1, playedAt = -1;
		static int stepCount;

		public bool isPlaying { get { return playing || oneShots.Count > 0; } }

		public void Play()
		{
			if (clip == null) return;
			m_time = 0;
			playing = true; playedAt = stepCount;
		}
		public void PlayOneShot(AudioClip c) { if (c != null) { oneShots.Add(c.length); playedAt = stepCount; } }
		public void Stop() { playing = false; m_time = 0; oneShots.Clear(); }

		void Step(float dt)
		{
			if (lastSeen != stepCount - 1)
			{
				// first seen or re-enabled: a disabled source stopped; playOnAwake starts it (again)
				if (lastSeen >= 0 && playedAt <= lastSeen) { playing = false; m_time = 0; oneShots.Clear(); }
				if (playOnAwake && clip != null && !playing) Play();
			}
			lastSeen = stepCount;
			for (int i = oneShots.Count - 1; i >= 0; i--) { oneShots[i] -= dt * Math.Abs(pitch); if (oneShots[i] <= 0) oneShots.RemoveAt(i); }
			if (!playing) return;
			if (clip == null) { playing = false; return; }
			m_time += dt * Math.Abs(pitch);
			float len = clip.length;
			if (m_time >= len)
			{
				if (loop && len > 0) m_time = Mathf.Repeat(m_time, len);
				else { playing = false; m_time = 0; }
			}
		}

		public static void Internal_StepAll(float dt)
		{
			stepCount++;
			foreach (Object o in Object.FindObjectsOfType(typeof(AudioSource)))
			{
				AudioSource s = o as AudioSource;
				if (s != null && s.enabled && s.gameObject.activeInHierarchy) s.Step(dt);
			}
		}
	}
}
