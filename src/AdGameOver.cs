/*
 * Ad slot kept across scene loads; it draws its ad only while the Main scene is loaded.
 */
using UnityEngine;

public class AdGameOver : Ad {
	
	private void Awake()
	{
		DontDestroyOnLoad( gameObject );
	}
	
	private void OnGUI()
	{
		if( currAdInfo.isOK && Application.loadedLevelName.Equals("Main") )
		{
			DisplayAd();
		}
	}
}
