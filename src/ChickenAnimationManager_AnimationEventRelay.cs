/*
 * Receives animation events, which Unity calls by method name on the animated object, and forwards
 * each one to a delegate; an event with no subscriber does nothing.
 */
using UnityEngine;

public class ChickenAnimationManager_AnimationEventRelay : MonoBehaviour {
	public System.Action onStepOnGround, onStepOnGroundRunning, onShout, onTalk;

	#region Soundz callbacks
	public void StepOnGround()
    {
        if(onStepOnGround != null)
        {
            onStepOnGround();
        }
	}

    public void StepOnGroundRunning()
    {
        if (onStepOnGroundRunning != null)
        {
            onStepOnGroundRunning();
        }
    }

	public void Shout(){
		if(onShout!=null) onShout();
	}
	public void Talk(){
		if(onTalk!=null) onTalk();
	}
	#endregion
}
