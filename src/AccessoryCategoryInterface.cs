/*
 * Logs the name of the accessory list's last clicked control when an item is hit.
 */
using UnityEngine;

public class AccessoryCategoryInterface : MonoBehaviour 
{
	public UIScrollList listAccessories;
	
	void ListItemHasBeenHit()
	{
		Debug.Log(listAccessories.LastClickedControl.name);
	}
	
}
