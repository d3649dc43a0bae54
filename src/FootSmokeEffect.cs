/*
 * Spawns the prefab at this object's position and rotation when a collider on a layer in
 * layerToDetect enters the trigger.
 */
using UnityEngine;

public class FootSmokeEffect : MonoBehaviour {
	public GameObject prefab;
	public LayerMask layerToDetect;
	
	private bool IsSameLayer(LayerMask layerTotest){
		// Layer 8 gives the bit 1<<8 = 256.
		if ( (1<<layerTotest.value & layerToDetect.value) > 0 ){
			return true;
		}
		return false;
	}
	
	public void OnTriggerEnter(Collider col) {
		if(IsSameLayer(col.gameObject.layer)){
			Instantiate(prefab,transform.position,transform.rotation);
		}
	}
}
