// Helper of the plugin stand-ins (Prime31 Facebook, Google IAB, push notifications): runs plugin callbacks on the next frame,
// the way the native plugins answer asynchronously. A hidden object that survives scene loads.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	internal class NextFrame : MonoBehaviour
	{
		static NextFrame runner;
		List<Action> pending = new List<Action>();

		public static void Run(Action action)
		{
			if (runner == null)
			{
				GameObject go = new GameObject("Prime31NextFrame");
				DontDestroyOnLoad(go);
				runner = go.AddComponent<NextFrame>();
			}
			runner.pending.Add(action);
		}

		void Update()
		{
			if (pending.Count == 0) return;
			List<Action> now = pending;
			pending = new List<Action>();
			foreach (Action a in now) a();
		}
	}
}
