/*
 * Hides bones and all their descendants by forcing their local scale to zero in every LateUpdate,
 * after animation has written it. The scales recorded at Init are restored on re-initialisation
 * and on destroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChickenBonesScaleToZero : MonoBehaviour {

	public List<Transform> bones = new List<Transform>() ;
    	public  Dictionary <Transform, Vector3>  localScales = new  Dictionary <Transform, Vector3> () ;
	
	void ResetLocalScales () {
		foreach(Transform child in bones) {
			Vector3 scale;
			if(child && localScales.TryGetValue (child, out scale) ) {
        		child.localScale = scale;
			}
		}
	}
	
	public void Init (List<string> bonesNames) {
		// Restores the previous set before clearing, so bones from an earlier Init are not left at
		// zero.
		if( localScales.Count > 0) {
			ResetLocalScales ();
		}
		localScales.Clear ();
		bones.Clear ();
		foreach(string boneName in bonesNames) {
			Transform child = Tools.FindChildRecursive (transform, boneName);
			// Skips transforms already listed, so a bone named twice or nested under another
			// listed bone keeps its first recorded scale and the dictionary gets no duplicate key.
			if(!bones.Contains(child)) {
				bones.Add (child);
				localScales.Add (child, child.localScale);
			}
			
			List<Transform> descendants = new List<Transform>();
			Tools.FindAllChildrenRecursive (child, ref descendants);
			foreach(Transform descendant in descendants) {
				if(!bones.Contains(descendant)) {
					bones.Add(descendant);
					localScales.Add (descendant, descendant.localScale);
				}
			}
		}
	}
	
	void LateUpdate () {
		foreach(Transform child in bones) {
			child.localScale = Vector3.zero;
		}
	}
	
	void OnDestroy () {

		ResetLocalScales ();
	}
}
