/*
 * A saved custom chicken in a list (prefab EZGUI_CUSTOM_CONFIG_ITEM): it shows the chicken's photo,
 * read from pictureFilePath, on the picture renderer. Its button calls ButtonHasBeenClicked, which
 * sends method to script with the chicken's config string (part|species|...).
 */
using UnityEngine;
using System.Collections;

public class CustomConfigListItem : MonoBehaviour
{
	public Renderer picture;

	[HideInInspector]
	public MonoBehaviour script;
	[HideInInspector]
	public string method;
	[HideInInspector]
	public string strConfig;
	[HideInInspector]
	public string pictureFilePath;

	IEnumerator Start()
	{
		// Right after a save the photo is not written yet: the read fails and the list is built again
		// once TakeChickenPhoto has written it.
		WWW www = new WWW("file://" + pictureFilePath);
		yield return www;

		if (string.IsNullOrEmpty(www.error))
		{
			Material materialPicture = new Material(picture.material);
			materialPicture.mainTexture = www.texture;
			picture.material = materialPicture;
		}
	}

	void ButtonHasBeenClicked()
	{
		script.SendMessage(method, strConfig);
	}
}
