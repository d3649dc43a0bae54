/*
 * Listens to a UIScrollList and passes the name of each item it snaps to on to the customization
 * menu's manager.
 */
using UnityEngine;

public class BodyPartCycleInterface2 : MonoBehaviour
{
    public string bodyPartName;
	public SpriteText sprTxtLabel;
	public Transform iconePosition;
	public float coefSizeIcone;
	
	public UIScrollList listMutants;

    void Start()
    {
        listMutants.AddItemSnappedDelegate(ItemSnapped);
    }

    // this method will be called for EVERY SNAPPING ITEM
    void ItemSnapped(IUIListObject item)
    {
		Debug.Log("SNAPPED " + item.name);
		// The item's name reaches MenuCharacterCustomization.manager as the argument of a
		// BodyPartHasBeenChanged message.
		MenuCharacterCustomization.manager.SendMessage("BodyPartHasBeenChanged",item.name);
    }
}
