/*
 * Plays one legacy Animation clip on demand at a given speed from initialTime, and puts it back on
 * its first frame when stopped. Awake adds the clip to the Animation when no state exists for it
 * yet, so the cached state is ready for the other methods.
 */
using UnityEngine;

public class DiplodocusAnimatedHead : MonoBehaviour {

	public float initialTime;
	public Animation diplodocusAnimation;
	public AnimationClip diplodocusAnimationClip;

	private AnimationState diplodocusAnimationState;

	void Awake() {
		diplodocusAnimationState = diplodocusAnimation[diplodocusAnimationClip.name];
		if (diplodocusAnimationState == null) {
			diplodocusAnimation.AddClip (diplodocusAnimationClip, diplodocusAnimationClip.name);
			diplodocusAnimationState = diplodocusAnimation [diplodocusAnimationClip.name];
		}
	}

	public void PlayAnimationAtSpeed(float desiredSpeed) {
		if (diplodocusAnimation.isPlaying) {
			Debug.LogWarning("Trying to play DiplodocusAnnonceAnimatedHead but already playing : cancelling the new play.");
			return;
		}

		diplodocusAnimationState.speed = desiredSpeed;
		diplodocusAnimation.Play(diplodocusAnimationClip.name);

		// Set after Play so each play starts from initialTime rather than from 0.
		diplodocusAnimationState.time = initialTime;
	}

	/// <summary>
	/// Samples the pose with the state enabled at full weight, then disables the state so the
	/// sampled pose does not keep playing.
	/// </summary>
	void SetAnimationClipToNormalizedTime(float normalizedTime) {
		diplodocusAnimationState.enabled = true;
		diplodocusAnimationState.weight = 1f;
		diplodocusAnimationState.normalizedTime = normalizedTime;
		diplodocusAnimation.Sample();
		diplodocusAnimationState.enabled = false;
	}

	public void StopAnimation() {
		SetAnimationClipToNormalizedTime(0f);
		diplodocusAnimation.Stop();
	}
}
