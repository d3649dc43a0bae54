/*
 * Shrinks to zero over two seconds and then returns itself to the pool, starting each time the
 * object is enabled, without deriving from PoolableObject.
 */
using UnityEngine;
using System.Collections;

public class PrefabTestWithoutPoolableObjectComponent : MonoBehaviour {
	void OnEnable(){
		// Restores full size first, because a reused object was last left at zero scale.
		transform.localScale = Vector3.one; 
		Hashtable arguments = new Hashtable();
		arguments.Add("time",2.0f);
		arguments.Add("oncomplete", "DestroySelf");
		arguments.Add("oncompletetarget", gameObject);
		arguments.Add("scale", Vector3.zero);
		iTween.ScaleTo(gameObject,arguments);
	}
	public void DestroySelf(){
		GameObjectPoolManager.manager.DestroyGameObject(gameObject);
	}
}
