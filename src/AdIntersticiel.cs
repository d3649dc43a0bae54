/*
 * Draws its ad whenever the current entry is ready, logging the Flurry display event only once per
 * component.
 */
using UnityEngine;

public class AdIntersticiel : Ad {
	
	bool flurryEventLogged = false;
	
	private void Awake()
	{
	}
	
	private void OnGUI()
	{
		if( currAdInfo.isOK )
		{
			if( !flurryEventLogged )
			{
				FlurryCustomManager.manager.LogEvent( "AD_SPLASHSCREEN_DISPLAYED" );
				flurryEventLogged = true;
			}
			DisplayAd();
		}
	}
}
