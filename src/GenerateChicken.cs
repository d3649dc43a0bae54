/*
 * Shows two generated chickens playing a looping animation and rebuilds them on demand. Start
 * waits until CharacterGenerator is ready and makes two random generators. Update waits until both
 * configs are ready, then replaces both characters once per request. The RANDOM button asks for
 * new random chickens, and PLAIN asks for two built entirely from mutantName's parts.
 */
using UnityEngine;
using System.Collections;

public class GenerateChicken : MonoBehaviour {
	
	public string animName = "PouletAcceleration";
	public float animSpeed = 0.5f;

    public string mutantName = "abyss";
    /// <summary>
    /// Set by Start and by the buttons, and cleared once both characters are rebuilt, so generation
    /// runs once per request.
    /// </summary>
    private bool newCharacterRequested = true;
	private CharacterGenerator generator1;
	private GameObject character1;
	
	private CharacterGenerator generator2;
	private GameObject character2;
	
	private IEnumerator Start ()
	{
		while (!CharacterGenerator.ReadyToUse)
		{
			yield return null;
		}
		
		generator1 = CharacterGenerator.CreateWithRandomConfig ();
		generator2 = CharacterGenerator.CreateWithRandomConfig ();
        newCharacterRequested = true;
	}
	
	private void Update ()
	{
		if (generator1 == null ||
		    generator2 == null) {
			return;
		}
		
		// Generation is skipped until both generators report ready, so a request stays pending
		// across frames.
		if (!generator1.ConfigReady ||
		    !generator2.ConfigReady) {
			return;
		}
		
		if (newCharacterRequested) {
			Destroy(character1);
			character1 = generator1.Generate ();
			character1.animation.Play (animName);
			AnimationState state = character1.animation[animName];
			state.wrapMode = WrapMode.Loop;
			Debug.Log ("speed = "+state.speed);
			state.speed = animSpeed;
			// Keeps the skinned mesh bounds updated even when the chicken is off screen.
			character1.GetComponent<SkinnedMeshRenderer>().updateWhenOffscreen = true;
			
			Destroy(character2);
			character2 = generator2.Generate ();
			character2.animation.Play (animName);
			state = character2.animation[animName];
			state.wrapMode = WrapMode.Loop;
			Debug.Log ("speed = "+state.speed);
			state.speed = animSpeed;
			character2.GetComponent<SkinnedMeshRenderer>().updateWhenOffscreen = true;
			newCharacterRequested = false;
		}
	}
	
	
	void OnGUI ()
	{
		if(GUI.Button (new Rect (0, 0, 100, 50), "RANDOM")) {
			generator1 = CharacterGenerator.CreateWithRandomConfig ();
			generator2 = CharacterGenerator.CreateWithRandomConfig ();
			newCharacterRequested = true;
		}
		
		if (GUI.Button(new Rect(Screen.width - 100, 0, 100, 50), "PLAIN") && !string.IsNullOrEmpty(mutantName))
		{
			// Pairs every body part key with a mesh name ending in mutantName; the button does
			// nothing while mutantName is empty.
			generator1 = CharacterGenerator.CreateWithConfig ("pouletall|ailes|pouletall_ailes-"+mutantName+"|bec|pouletall_bec-"+mutantName+"|corps|pouletall_corps-"+mutantName+"|cou|pouletall_cou-"+mutantName+"|crete|pouletall_crete-"+mutantName+"|pattes|pouletall_pattes-"+mutantName+"|queue|pouletall_queue-"+mutantName+"|yeux|pouletall_yeux-"+mutantName);
			generator2 = CharacterGenerator.CreateWithConfig ("pouletall|ailes|pouletall_ailes-"+mutantName+"|bec|pouletall_bec-"+mutantName+"|corps|pouletall_corps-"+mutantName+"|cou|pouletall_cou-"+mutantName+"|crete|pouletall_crete-"+mutantName+"|pattes|pouletall_pattes-"+mutantName+"|queue|pouletall_queue-"+mutantName+"|yeux|pouletall_yeux-"+mutantName);
			newCharacterRequested = true;
		}
	}
}
