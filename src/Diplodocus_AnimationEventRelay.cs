/*
 * Forwards the Passage and StepOnGround animation events on its GameObject to onPassage and
 * onStepOnGround, ignoring either event while its action is null.
 */
using UnityEngine;

public class Diplodocus_AnimationEventRelay : MonoBehaviour 
{
	public System.Action onPassage;
	public System.Action onStepOnGround;

	//////////////////////////////////////////////////
	// Animation evnets
	//////////////////////////////////////////////////

	public void Passage()
	{
		if (onPassage != null)
		{
			onPassage();
		}
	}

	public void StepOnGround()
	{
		if (onStepOnGround != null)
		{
			onStepOnGround();
		}
	}
}
