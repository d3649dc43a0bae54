/*
 * The professor of the home menu. He idles from the start, stops when a sub-screen opens, and plays
 * the three egg animations of the species-unlock cinematic. The clips are on profAnimation, under
 * the names set in the inspector.
 */
using UnityEngine;

public class ProfManager : MonoBehaviour
{
	public static ProfManager manager;

	public Animation profAnimation;

	public string idleAnimName;
	public string eggFrontAnimName;
	public string eggBackAnimName;
	public string eggSideAnimName;

	void Awake()
	{
		manager = this;

		ResumeIdleAnim();
	}

	/// <summary>
	/// Returns the clip's duration, which the cinematic waits before the next animation.
	/// </summary>
	public float PlayEggFrontAnim()
	{
		return PlayAnim(eggFrontAnimName, WrapMode.ClampForever);
	}

	public void PlayEggBackAnim()
	{
		PlayAnim(eggBackAnimName, WrapMode.Loop);
	}

	public void PlayEggSideAnim()
	{
		PlayAnim(eggSideAnimName, WrapMode.ClampForever);
	}

	public void StopAnim()
	{
		profAnimation.Stop();
	}

	public void ResumeIdleAnim()
	{
		PlayAnim(idleAnimName, WrapMode.Loop);
	}

	private float PlayAnim(string animName, WrapMode wrapMode)
	{
		AnimationState state = profAnimation[animName];
		state.wrapMode = wrapMode;
		profAnimation.Play(animName);

		return state.length / state.speed;
	}
}
