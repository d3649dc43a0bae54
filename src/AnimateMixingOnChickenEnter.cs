/*
 * Builds, once in Awake, an extra clip on the item's Animation from the inspector-chosen clip. The
 * clip is limited to the chosen transforms and placed one layer higher. It is then cross-faded in
 * whenever the chicken's trigger collider enters the item. Because the new clip drives only the
 * mixing transforms and sits on a higher layer, it blends over whatever the base clip plays
 * instead of replacing it. Awake must run before the first trigger so that the named clip exists.
 */
using UnityEngine;
using System.Collections.Generic;

/*
A Script that allow a chicken pickable game item to "animate itself" (by adding a new animation clip mixing with an existing one) when the chicken enters its trigger.
Simply attach this script to the root gameObject of your pickable game item: you will be able to specify in the inspector:
-the animation to play (who is supposed to contain AT LEAST two animation clips, one which we want to animate on top of, and one that act as a mixing one)
-the animation clip to mix with (eg: a dance clip)
-the transforms which will be affected partly by the mixing animation
Example use case: a poulet piment who will look forward when the chicken enters it.
*/
public class AnimateMixingOnChickenEnter : MonoBehaviour
{
	public Animation animationToPlay;
	public AnimationClip animationClipToMix;

	public List<Transform> transformsForMixing;

	public float animationSpeedRelativeToNormalChickenSpeed = 1f;

	/*
	Name of the new animation clip created at runtime
	*/
	public string newClipName = "NewAnimationClip";

	public float crossFadeTime = 0.3f;

	void Awake () 
	{
		//Generate mixing animation
		GenerateMixingAnimation();
	}

	void GenerateMixingAnimation()
	{
		//If the clip we want to create our animation from already exists: delete it:
		if (animationToPlay[newClipName] != null)
		{
			animationToPlay.RemoveClip(newClipName);
		}

		//We add a clip using the animationClipToMix defined in the inspector
		animationToPlay.AddClip(animationClipToMix, newClipName);

		//For each transform defined in the inspector, let's pass it to the clip created, so that it will be a "mixing transform".
		//All keys of other transform which will not be defined as "mixing transforms" will be discarded in the animation we will play at runtime
		foreach (Transform transformForMixing in transformsForMixing)
		{
			animationToPlay[newClipName].AddMixingTransform(transformForMixing);
		}

		//we set the animation to be Once
		animationToPlay[newClipName].wrapMode = WrapMode.Once;

		//we raise the layer of the new clip by one so that it plays on top
		animationToPlay[newClipName].layer = animationToPlay[newClipName].layer + 1;
	}

	public void OnTriggerEnter(Collider other)
	{
		// Only the chicken's own trigger collider starts the reaction. The speed is the relative
		// factor times the chicken's normal horizontal speed, e.g. 1.0 × 4 gives 4, so the clip
		// keeps pace with the run.
		if (other == GameManager.manager.chickenTriggerCollider)
		{
			//We play the animation:
			AnimationState chickenReactingAnimationState = animationToPlay.CrossFadeQueued(newClipName, crossFadeTime, QueueMode.PlayNow);
			
			//We set the speed :
			chickenReactingAnimationState.speed = this.animationSpeedRelativeToNormalChickenSpeed * ChickenParameters.manager.horizontalNormalSpeed;
		}
	}
}
