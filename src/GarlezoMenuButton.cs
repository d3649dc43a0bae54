/*
 * Registers each instance statically, so GarlezoManager.Update creates no second button.
 */
using UnityEngine;

public class GarlezoMenuButton : MonoBehaviour
{
	public static GarlezoMenuButton	manager;
	
	private void Awake()
	{
		GarlezoMenuButton.manager=this;
	}
}
