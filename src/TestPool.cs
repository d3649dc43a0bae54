/*
 * Spawns pooled objects where the mouse points. A left click requests an instance of
 * gameObjectToInstantiateID1 and a right click one of gameObjectToInstantiateID2 from
 * GameObjectPoolManager. Each instance is placed where the camera ray meets the horizontal plane
 * through the world origin.
 */
using UnityEngine;

public class TestPool : MonoBehaviour {
	
	public string gameObjectToInstantiateID1;
	public string gameObjectToInstantiateID2;
	
	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonDown(0)){
			Plane playerPlane = new Plane(Vector3.up, Vector3.zero);
			float hitRange = 0;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			
			// Raycast returns false when the ray is parallel to the plane or points away from it,
			// and then nothing is spawned; hitRange is the distance along the ray.
			if(playerPlane.Raycast(ray, out hitRange)){
				Vector3 targetPoint = ray.origin + (ray.direction * hitRange);
			
				GameObject go = GameObjectPoolManager.manager.CreateNewInstanceOf(gameObjectToInstantiateID1);
				go.transform.localPosition = targetPoint;
			}
		}
		
		if(Input.GetMouseButtonDown(1)){
			Plane playerPlane = new Plane(Vector3.up, Vector3.zero);
			float hitRange = 0;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			
			if(playerPlane.Raycast(ray, out hitRange)){
				Vector3 targetPoint = ray.origin + (ray.direction * hitRange);
			
				GameObject go = GameObjectPoolManager.manager.CreateNewInstanceOf(gameObjectToInstantiateID2);
				go.transform.localPosition = targetPoint;
			}
		}
	}
}
