/*
 * Shows its text and, on its button, opens its url through GarlezoManager; text must be set before
 * Start copies it into the sprite.
 */
using UnityEngine;

public class GarlezoMenuPopup : MonoBehaviour 
{
	public static GarlezoMenuPopup	manager;
	
	public SpriteText sprTxtGarlezo;
	
	[HideInInspector]
	public string text;
	[HideInInspector]
	public string url;
	
	private void Awake()
	{
		GarlezoMenuPopup.manager=this;
	}
	
	private void Start()
	{
		this.sprTxtGarlezo.Text=this.text;	
	}
	
	private void HomeButtonHasBeenHit()
	{
		if(Menu.manager)
		{
			Menu.manager.SendMessage("HomeButtonHasBeenHit");
		}
	}
	
	private void GarlezoButtonHasBeenHit()
	{
		GarlezoManager.manager.OpenWebGarlezo(this.url);
	}
}
