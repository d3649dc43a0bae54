/*
 * Ad slot kept across scene loads; its OnGUI checks readiness but draws nothing.
 */
using UnityEngine;

public class AdLoadingMain : Ad {
	
	private void Awake()
	{
		DontDestroyOnLoad( gameObject );
	}
	
	private void OnGUI()
	{
		if( currAdInfo.isOK )
		{
		}
	}
}
