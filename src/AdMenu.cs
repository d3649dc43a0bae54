/*
 * Ad subclass that survives scene loads and draws its ad in the loading scene once the ad is
 * ready, or in any menu scene while none of the listed overlay screens is open.
 */
using UnityEngine;
using System;

public class AdMenu : Ad
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    void OnGUI()
    {
        if (( currAdInfo.isOK && Application.loadedLevelName.Equals("LoadingScene")) ||
            (Application.loadedLevelName.Contains("Menu") && MenuCharacterCustomization.manager == null && MenuSpeciesTree.manager == null && MarketManager.manager == null && (MissionsManager.manager == null 
			|| !MissionsManager.manager.isPopupActive) && MissionsPopup.manager == null && MenuOptions.manager == null && FacebookScoresWindow.manager == null && RewardScreen.manager == null))
        {
            DisplayAd();
        }        
    }

}
