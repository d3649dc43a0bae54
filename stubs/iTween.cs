// Stand-in for iTween (tweening library): ScaleTo adds an iTween component to the target that moves its
// localScale to the given value over "time" seconds (scaled game time) with the given ease, then sends
// "oncomplete" to "oncompletetarget" (or the target). A new ScaleTo replaces a running tween (a scale: the only
// kind here) on the same object. Without "easetype" the ease is easeOutExpo. Stop(go) / Stop() end tweens,
// Pause() / Resume() hold and release all of them.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutExpo }

	public float time = 1f;
	public EaseType easeType = EaseType.easeOutExpo;
	public bool isPaused;
	public string onComplete;
	public GameObject onCompleteTarget;

	Vector3 from, to;
	bool started, stopped;
	float elapsed;

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		foreach (iTween old in target.GetComponents<iTween>()) old.Halt();

		iTween t = target.AddComponent<iTween>();
		t.to = (Vector3)args["scale"];
		if (args.Contains("time")) t.time = Convert.ToSingle(args["time"]);
		if (args.Contains("easetype")) t.easeType = (EaseType)args["easetype"];
		if (args.Contains("oncomplete")) t.onComplete = (string)args["oncomplete"];
		if (args.Contains("oncompletetarget")) t.onCompleteTarget = (GameObject)args["oncompletetarget"];
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) t.Halt();
	}

	public static void Stop()
	{
		foreach (iTween t in FindObjectsOfType(typeof(iTween))) t.Halt();
	}

	public static void Pause()
	{
		foreach (iTween t in FindObjectsOfType(typeof(iTween))) t.isPaused = true;
	}

	public static void Resume()
	{
		foreach (iTween t in FindObjectsOfType(typeof(iTween))) t.isPaused = false;
	}

	void Halt()
	{
		stopped = true;
		Destroy(this);
	}

	static float Ease(EaseType e, float t)
	{
		switch (e)
		{
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			default: return t;
		}
	}

	void Update()
	{
		if (stopped || isPaused) return;
		if (!started)
		{
			started = true;
			from = transform.localScale;
		}
		elapsed += Time.deltaTime;

		float k = time <= 0f ? 1f : Mathf.Clamp01(elapsed / time);
		transform.localScale = from + (to - from) * Ease(easeType, k);
		if (k >= 1f)
		{
			stopped = true;
			Destroy(this);
			if (!string.IsNullOrEmpty(onComplete))
			{
				GameObject receiver = onCompleteTarget != null ? onCompleteTarget : gameObject;
				receiver.SendMessage(onComplete, null, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
