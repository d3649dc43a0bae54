/*
 * Forwards a button click to the configured script and method with this object's name, but only
 * when the single touch lies strictly inside the species-tree camera's viewport.
 */
using UnityEngine;

public class SpeciesTreeNodeButtonProxy : MonoBehaviour 
{
	public string method;
	public MonoBehaviour script;	
	
	private Camera cameraSpeciesTree;
	
	private void ButtonHasBeenClicked()
	{
		Vector3 mousePos = Vector3.zero;
		if(Input.touchCount == 1)
		{
			mousePos = Input.touches[0].position;
		}
		
		Vector2 viewportPos = cameraSpeciesTree.ScreenToViewportPoint(mousePos);
		Debug.Log("SpeciesTreeNodeButtonProxy ButtonHasBeenClicked viewportPos = " + viewportPos);
		
		if(viewportPos.x > 0f && viewportPos.x < 1f && viewportPos.y > 0f && viewportPos.y < 1f)
		{
			script.SendMessage(method, name);
		}
	}
	
	private void Start()
	{
		cameraSpeciesTree = GameObject.Find("CameraSpeciesTree").camera;
	}
}
