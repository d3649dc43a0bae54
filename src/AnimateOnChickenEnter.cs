/*
 * Plays a chosen clip on the item's Animation when the chicken's trigger collider enters it. On
 * first use it adds the clip under the clip's own name, and it scales playback speed by the
 * chicken's normal horizontal speed.
 */
using UnityEngine;

/*
A Script that allow a chicken pickable game item to "jump (by playing a defined animation clip)" when the chicken enters its trigger.
Simply attach this script to the root gameObject of your chicken pickable game item: you will be able to specify in the inspector:
-the animation and the animation clip that we want to play (the clip is added to the animation if needed)
-the speed at which we want to play the animation
*/
public class AnimateOnChickenEnter : MonoBehaviour
{
	public Animation animationToPlay;
	public AnimationClip animationClipToPlay;
	public float animationSpeedRelativeToNormalChickenSpeed = 1f;

	public void OnTriggerEnter(Collider other)
	{
		if (other == GameManager.manager.chickenTriggerCollider)
		{
			//On verifie que l animation clip est bien ajoutee a l animation:
			AnimationState chickenJumpAnimationState = animationToPlay[animationClipToPlay.name];
			// The clip is registered lazily, so later entries find the state by name and skip the
			// add. Speed is set before Play, e.g. 0.5 × 6 gives 3.
			if (chickenJumpAnimationState == null)
			{
				animationToPlay.AddClip(animationClipToPlay, animationClipToPlay.name);
				chickenJumpAnimationState = animationToPlay[animationClipToPlay.name];
			}
			
			//We set the speed :
			chickenJumpAnimationState.speed = this.animationSpeedRelativeToNormalChickenSpeed * ChickenParameters.manager.horizontalNormalSpeed;
			
			//On joue l animation
			animationToPlay.Play(animationClipToPlay.name);
		}
	}
}
