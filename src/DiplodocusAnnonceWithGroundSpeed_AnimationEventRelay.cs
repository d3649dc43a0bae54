/*
 * Receives the Shout animation event on its GameObject and forwards it to onShout when something
 * has subscribed.
 */
using UnityEngine;

public class DiplodocusAnnonceWithGroundSpeed_AnimationEventRelay : MonoBehaviour 
{
	public System.Action onShout;

	//////////////////////////////////////////////////
	// Animation evnets
	//////////////////////////////////////////////////

	public void Shout()
	{
		if (onShout != null)
		{
			onShout();
		}
	}
}
