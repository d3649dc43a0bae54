/*
 * Plays a looping base clip and lets a button layer a one-shot copy of another clip over chosen
 * bones only. RegenerateMixingAnimation rebuilds that copy under a fixed name. A flag set from the
 * GUI is consumed in Update to start it.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestTRexMixingAnimation : MonoBehaviour {
	public Animation animationTRex;
	public bool shouldPlayNormalAnimation =true ;
	
	public AnimationClip animationClipToMix;
	public AnimationClip animationClipToPlay;
	
	public List<Transform> transformsForMixing;
	
	private string newClipName = "TRexScream";
	private bool shouldPlayMixingAnimation = false;
	
	// Use this for initialization
	void Start () {
		animationTRex.wrapMode = WrapMode.Loop;
		RegenerateMixingAnimation();
		animationTRex.Stop();
	}
	
	void RegenerateMixingAnimation()
	{
		// Removing the old state first keeps mixing transforms from accumulating across
		// regenerations.
		if(animationTRex[newClipName] != null)
			animationTRex.RemoveClip(newClipName);
		
		animationTRex.AddClip(animationClipToMix, newClipName);	
	
		foreach(Transform transformForMixing in transformsForMixing)
		{
			// Restricts the clip to these transforms and, by default, their children, so other
			// bones keep the base animation.
			animationTRex[newClipName].AddMixingTransform(transformForMixing);
		}
		
		animationTRex[newClipName].wrapMode = WrapMode.Once;
		// Layer 1 plays above the base clip on layer 0, so the two blend.
		animationTRex[newClipName].layer = 1;
	}
	
	// Update is called once per frame
	void Update () {
		if(shouldPlayNormalAnimation){
			// Repeated every frame while enabled, keeping the base clip faded in.
			animationTRex.CrossFade(animationClipToPlay.name);
		}
		
		if(shouldPlayMixingAnimation){
			// Cleared at once so one button press starts the clip only once.
			shouldPlayMixingAnimation = false;
			Debug.Log("Start Playing Mixing Animation");
			if(shouldPlayNormalAnimation){
				// PlayNow starts a queued copy right away with a 0.3 s fade rather than waiting
				// for other clips to finish.
				animationTRex.CrossFadeQueued(newClipName, 0.3f,QueueMode.PlayNow);
			}else{
				animationTRex.CrossFade(newClipName,0.3f);
			}
		}
	}
	
	void OnGUI()
	{		
		GUILayout.BeginArea(new Rect(400,Screen.height - 300, 400, 300));
	    GUILayout.BeginVertical("box");
		if(GUILayout.Button("Regenerate Mixing Animation"))
		{
			RegenerateMixingAnimation();
		}
		
		if(GUILayout.Button("Play Mixing Animation"))
		{
			shouldPlayMixingAnimation = true;
		}
	    GUILayout.EndVertical();
	    GUILayout.EndArea();
	}
}
