/*
 * Ad slot kept across scene loads; its OnGUI checks readiness and the scene but draws nothing.
 */
using UnityEngine;

public class AdInGame : Ad {
	
	private void Awake()
	{
		DontDestroyOnLoad( gameObject );
	}
	
	private void OnGUI()
	{
		if( currAdInfo.isOK && Application.loadedLevelName == "Main" )
		{
		}
	}
}
