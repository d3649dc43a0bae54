/*
 * A pooled object that, once activated, shrinks to zero scale over two seconds with iTween and
 * then hands itself back to GameObjectPoolManager.
 */
using UnityEngine;
using System.Collections;

public class PrefabTest : PoolableObject {

	// Use this for initialization
	public override void Init(string __gameObjectReferencedName){
		base.Init(__gameObjectReferencedName);
	}
	
	public override void Activate(){
		base.Activate();
		Hashtable arguments = new Hashtable();
		arguments.Add("time",2.0f);
		// iTween calls this method by name on oncompletetarget, so the string must match
		// DestroySelf exactly.
		arguments.Add("oncomplete", "DestroySelf");
		arguments.Add("oncompletetarget", gameObject);
		arguments.Add("scale", Vector3.zero);
		iTween.ScaleTo(gameObject,arguments);
	}
	
	public void DestroySelf(){
		GameObjectPoolManager.manager.DestroyGameObject(gameObject);
	}
}
