/*
 * Builds an AnimationEvent that calls the method named by the entry at its trigger time without
 * requiring a receiver, and attaches it to the clip only when addEventToAnimationClip is true.
 */
using UnityEngine;
using System;

public class EventOnAnimationClipHelper : MonoBehaviour {

	[Serializable]
	public class EventOnAnimClip
	{
		public string	name;	
		public string	clipName;
		public float	timeOfTrigger;
	}

	public static void AddEventOnAnimation(AnimationClip animationClip, EventOnAnimClip eoac, bool addEventToAnimationClip)
    {
        AnimationEvent animationEvent = new AnimationEvent();

        animationEvent.time = eoac.timeOfTrigger;
        animationEvent.functionName = eoac.name;
		
		animationEvent.messageOptions = SendMessageOptions.DontRequireReceiver;

		if(addEventToAnimationClip)
        	animationClip.AddEvent(animationEvent);
    }
	

}
