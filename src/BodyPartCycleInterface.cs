/*
 * Forwards left and right arrow hits to the customization menu, passing this component so the menu
 * receives its bodyPartName, label and icon settings.
 */
using UnityEngine;

public class BodyPartCycleInterface : MonoBehaviour 
{
	public string bodyPartName ;
	

	public SpriteText	sprTxtLabel ;
	public Transform iconePosition ;
	public float coefSizeIcone ;
	
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	
	void LeftArrowHasBeenHit()
	{
		MenuCharacterCustomization.manager.gameObject.SendMessage("LeftArrowHasBeenHit", this);
	}
	void RightArrowHasBeenHit()
	{
		MenuCharacterCustomization.manager.gameObject.SendMessage("RightArrowHasBeenHit", this);
	}
	
	
}
