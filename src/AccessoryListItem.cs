/*
 * List entry that sends its category and accessory name to the customization menu when its button
 * is hit.
 */
using UnityEngine;

public class AccessoryListItem : MonoBehaviour 
{
	public SpriteBase quadSprite;

	[HideInInspector]
	public string accessoryName;
	[HideInInspector]
	public string accessoryCategory;
	
	void Start()
	{
		// Shows the whole texture on the quad.
		quadSprite.SetUVs(new Rect(0f, 0f, 1f, 1f));
	}

	void ButtonHasBeenHit()
	{
		MenuCharacterCustomization.manager.SendMessage(
			"AccessoryHasBeenChosenInList", 
			new object[] {
				accessoryCategory, 
				accessoryName 
			});
			
	}

}
