/*
 * Runs the app's ad flow. Awake indexes the configured Ad components by name. Start then either
 * destroys every ad when the stored opt-out flag is set, or subscribes to each ad's load events
 * and fetches the interstitial first. The interstitial's success, its failure or the timeout check
 * purges stale cached pictures, fetches the other ads and advances to the next scene; other ads
 * are rescheduled through delayed messages on themselves. OnGUI draws a wait screen and an
 * optional debug overlay, and the cache helpers store downloaded pictures as PNG files and record
 * when each was saved.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;

public class AdManager : MonoBehaviour
{
    /// <summary>
    /// An ad whose placeID is SplashScreen gets the scene-advancing handling in the load callbacks;
    /// every value's name is sent as the placeId request parameter.
    /// </summary>
    public enum PLACEID
    {
        SplashScreen,
        GameOver,
        Menu,
        InGame,
        MenuToGame
    }

    public enum SUPPORTCATEGORY
    {
        App,
    }

    /// <summary>
    /// Set by the first instance's Awake; later instances do not replace it.
    /// </summary>
    public static AdManager manager;

    public string baseURL;
    /// <summary>
    /// Composite format string filled by stringParametersAdRequest with indexes 0 to 15, in the
    /// argument order listed there.
    /// </summary>
    public string formatStringParametersAdRequest;
    public string key;
    public string applicationID;
    public string version;
    public SUPPORTCATEGORY supportCategory;
    public string adFormat;
    public bool debug;
	public bool displayDebugInfo;
	public GUIStyle guistyleDebugInfo;
    
	[HideInInspector]
	private string debugString = string.Empty;
	
	private Vector2 scrollDebug;

    /// <summary>
    /// Cached pictures whose recorded saving day is more than this many whole days old are deleted.
    /// </summary>
    public int nDaysPixFileIsObsolete;

    /// <summary>
    /// Retry delay in seconds, also used whenever a load callback passes -1 as its next time.
    /// </summary>
    public float timeNextAttemptWhenError;
    /// <summary>
    /// Seconds the interstitial may stay at its loadXML step before PassIntersticielIfTimeOut moves
    /// on without it.
    /// </summary>
    public float limitTimeForIntersticielXMLRetrieval;

    public Ad adIntersticiel;
    public Ad[] ads;

    public string DebugString
    {
        get { return debugString; }
        // Writes are silently dropped while the debug overlay is off.
        set { if (displayDebugInfo) debugString = value; }
    }

    /// <summary>
    /// Filled once in Awake from ads, keyed by each ad's GameObject name.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, Ad> dicoAds = new System.Collections.Generic.Dictionary<string, Ad>();
    /// <summary>
    /// Returns null for a name that no entry in ads carries.
    /// </summary>
    public Ad GetAd(string name)
    {
        if (debug) Debug.Log("GetAd: " + name);
        Ad ad = null;
        dicoAds.TryGetValue(name, out ad);
        return ad;
    }

    // ad request URL
    public string URL(PLACEID placeID, int preferredAdWidth, int preferredAdHeight)
    {
        return baseURL + stringParametersAdRequest(placeID, preferredAdWidth, preferredAdHeight);
    }

    // parameter string appended to baseURL
    private string stringParametersAdRequest(PLACEID placeID, int preferredAdWidth, int preferredAdHeight)
    {
        string connectionType = string.Empty;

        // No reachability leaves the connection parameter empty; carrier data sends c and a local
        // network sends w.
        switch (Application.internetReachability)
        {
            case NetworkReachability.NotReachable:
                break;
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                connectionType = "c";
                break;
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                connectionType = "w";
                break;
        }

        // Argument order fixes the placeholder indexes: {6} and {7} are the real screen size,
        // while {8} and {9} are the preferred ad size, where -1 falls back to the screen, e.g.
        // width -1 on a 1024-pixel-wide screen sends 1024.
        return string.Format(formatStringParametersAdRequest,
                             applicationID,                                             // appId
                             placeID.ToString(),                                        // placeId
                             version,                                                   // v
                             supportCategory,                                           // supportCategory
                             string.Empty,                                              // subBucket
                             AppSettings.manager.UDID,                                  // udid
                             Screen.width, Screen.height,                               // width   height
                             preferredAdWidth == -1 ? Screen.width : preferredAdWidth,
                             preferredAdHeight == -1 ? Screen.height : preferredAdHeight,
                             string.Empty, string.Empty,                                // latitude longitude
                             LANG.manager.lang.ToString(),                              // language
                             key,                                                       // k
                             adFormat,                                                  // adFormat
                             connectionType
                );
    }

    void Awake()
    {
        // Only the first instance becomes manager, but every instance still survives scene loads
        // and builds its own index.
        if (!manager)
        	manager = this;

        DontDestroyOnLoad(gameObject);

        // Dictionary.Add throws when two ads share a name, so ad names must be unique.
        foreach (Ad ad in ads)
            dicoAds.Add(ad.name, ad);

        // Each wait texture is loaded from Resources only when its name is set; otherwise the
        // inspector value stays.
        if (!string.IsNullOrEmpty(waitTextureNameIPhone))
            waitTextureIPhone = Resources.Load(waitTextureNameIPhone) as Texture2D;
        if (!string.IsNullOrEmpty(waitTextureNameIPad))
            waitTextureIPad = Resources.Load(waitTextureNameIPad) as Texture2D;
        if (!string.IsNullOrEmpty(waitTextureNameIPhone5))
            waitTextureIPhone5 = Resources.Load(waitTextureNameIPhone5) as Texture2D;
        if (!string.IsNullOrEmpty(waitTextureNameAndroid))
            waitTextureAndroid = Resources.Load(waitTextureNameAndroid) as Texture2D;

        // Writes the opt-out flag as 0 on first run, so the key exists from then on.
        if (!PlayerPrefs.HasKey("NO_MORE_PUBS"))
            noMorePubs = false;
    }

    /// <summary>
    /// Ads waiting for their next fetch, drained by Update once each ad reports it can be
    /// refreshed.
    /// </summary>
    System.Collections.Generic.List<Ad> adsToRefresh = new System.Collections.Generic.List<Ad>();
    System.Collections.Generic.List<Ad> adsToRefreshError = new System.Collections.Generic.List<Ad>();
    private void AddADToRefreshERROR(Ad ad) { adsToRefreshError.Add(ad); }
    private void AddADToRefresh(Ad ad) { adsToRefresh.Add(ad); }

    /// <summary>
    /// Failure handler for every subscribed ad. For the splash-screen ad the game does not wait:
    /// stale pictures are purged, the other ads start fetching and the next scene loads at once
    /// unless the debug overlay is shown.
    /// </summary>
    public void AdFailedToLoadAD(Ad ad, float timeNext, string param)
    {
        if (ad.placeID == PLACEID.SplashScreen)
        {
            /* can happen if btw 2 impressions, the server can't be reach
             * activity on server API is too big
             * probable temporary error */
            ErasePictureFileIfOldEnough( nDaysPixFileIsObsolete );
            LoadAds();
            // LAUNCH AUTOMATIC SPLASHSCREEN
            if (!displayDebugInfo) LoadNextLevel();
        }
        else
            ad.Invoke( "AddRefreshERROR", timeNext == -1f ? timeNextAttemptWhenError : timeNext );
    }

    /// <summary>
    /// Success handler. A splash-screen ad keeps the scene for its adDisplayTime seconds before
    /// LoadNextLevel, while any other ad schedules its AddRefresh message after timeNext seconds,
    /// with -1 mapped to timeNextAttemptWhenError.
    /// </summary>
    public void AdSucceededToLoadAD(Ad ad, float timeNext, string param)
    {
        if ( ad.placeID == PLACEID.SplashScreen ) {    
            ErasePictureFileIfOldEnough( nDaysPixFileIsObsolete );
            LoadAds();
            Debug.Log ("INTERSTICIEL ad.currAdInfo.adDisplayTime = " + ad.currAdInfo.adDisplayTime );
            // LAUNCH AUTOMATIC SPLASHSCREEN
            if (!displayDebugInfo) Invoke ( "LoadNextLevel", ad.currAdInfo.adDisplayTime );
        }
        else {
            if ( debug ) Debug.Log( "NEXT TIME AD REFRESH: " + timeNext );
        	ad.Invoke( "AddRefresh", timeNext == -1f ? timeNextAttemptWhenError : timeNext );
        }
    }

    void Start()
    {
        // With ads turned off, every ad object is destroyed and the game skips straight to the
        // next scene.
        if ( noMorePubs ) {
            // destroy ads
            Destroy( adIntersticiel.gameObject );
            foreach (Ad ad in ads ) {
                Destroy( ad.gameObject );
            }
            
            LoadNextLevel();
        }
        else {
            // Subscribing in Start rather than Awake means every ad's Awake has already run.
            adIntersticiel.onAdSucceededToLoadAD += AdSucceededToLoadAD;
            adIntersticiel.onAdFailedToLoadAD    += AdFailedToLoadAD;
            
            foreach (Ad ad in ads)
            {
                ad.onAdSucceededToLoadAD += AdSucceededToLoadAD;
                ad.onAdFailedToLoadAD    += AdFailedToLoadAD;
            }
            
            // Only the interstitial is fetched here; the other ads start from LoadAds once the
            // interstitial succeeds, fails or times out.
            adIntersticiel.SendMessage("FetchNextAD", 0f, SendMessageOptions.DontRequireReceiver);
            
            // Timeout guard, cancelled by LoadNextLevel.
            Invoke( "PassIntersticielIfTimeOut", limitTimeForIntersticielXMLRetrieval );
        }

        // Halves the spinner on 480-pixel-wide screens.
        if (Screen.width == 480)
            loadingIconSize *= 0.5f;
    }

    void Update()
    {
        // Refreshes are held back until a Menu manager exists, so queued ads wait while no menu is
        // loaded.
        if ( Menu.manager )
        {
            if (adsToRefresh.Count > 0)
            {
                // Iterates over a copy because removing from the list inside its own foreach would
                // throw; ads not yet refreshable stay queued for a later frame.
                System.Collections.Generic.List<Ad> l = new System.Collections.Generic.List<Ad>(adsToRefresh);
                foreach (Ad ad in l)
                    if (ad.currAddCanBeRefreshed)
                    {
                        ad.SendMessage("FetchNextAD", 0f, SendMessageOptions.DontRequireReceiver);
                        adsToRefresh.Remove(ad);
                    }
            }
            if (adsToRefreshError.Count > 0)
            {
                System.Collections.Generic.List<Ad> l = new System.Collections.Generic.List<Ad>(adsToRefreshError);
                foreach (Ad ad in l)
                    if (ad.currAddCanBeRefreshed)
                    {
                        ad.SendMessage("FetchNextAD", 0f, SendMessageOptions.DontRequireReceiver);
                        adsToRefreshError.Remove(ad);
                    }
            }
        }
    }

    public Texture2D waitTextureIPhone;
    public Texture2D waitTextureIPad;
    public Texture2D waitTextureIPhone5;
    public Texture2D waitTextureAndroid;

    public string waitTextureNameIPhone;
    public string waitTextureNameIPhone5;
    public string waitTextureNameIPad;
    public string waitTextureNameAndroid;

    public Texture2D[] texturesLoadingIcon;
    public float loadingIconSize;

    /* waiting spin gear view from the moment of imminent refresh to the moment of avaibility of the ad */
    void OnGUI()
    {      
        // Wait screen appears only in scenes whose name contains either word, and only until the
        // interstitial's current ad is ready; a destroyed interstitial also counts as not ready.
        if ( Application.loadedLevelName.Contains("Intersticiel") || Application.loadedLevelName.Contains("Garlezo") )
        {
            if ( !adIntersticiel || !adIntersticiel.currAdInfo.isOK )
            {
                GUI.DrawTexture(
                new Rect(0, 0,  Screen.width, Screen.height),
                waitTextureAndroid, ScaleMode.ScaleToFit, false
                );

                // Spinner frame advances every third frame and wraps: with 8 icons, frame 25 gives
                // 25/3 = 8, and 8 % 8 = 0, the first icon.
                GUI.DrawTexture( 
                	new Rect((Screen.width - loadingIconSize) / 2, (Screen.height - loadingIconSize) / 2, loadingIconSize, loadingIconSize),
                    texturesLoadingIcon[(Time.frameCount / 3) % texturesLoadingIcon.Length]
                    );
            }
        }
        
        /* debug informations */
        if (displayDebugInfo)
        {
			// Debug log fills the top half of the screen in a scroll view.
			GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height/2));
			scrollDebug = GUILayout.BeginScrollView(scrollDebug);
        	GUILayout.Box(new GUIContent(DebugString), guistyleDebugInfo);
        	GUILayout.EndScrollView();
			GUILayout.EndArea();

			float fontsize = 20;
			// Status rows stack from the bottom: the interstitial on the last row and ads[i] at
			// row i+2 from the bottom, each showing its current and next step and the last request
			// error.
			if ( adIntersticiel != null)
	            GUI.Label(	new Rect(0, Screen.height - fontsize, Screen.width, fontsize),
				          new GUIContent(adIntersticiel.name + " : "
									+ adIntersticiel.currAdInfo.step + " - "
									+ adIntersticiel.nextAdInfo.step + " - "
							              + ( (adIntersticiel.wwwRetrieveInfos != null) ? adIntersticiel.wwwRetrieveInfos.error : "wwwRetrieveInfos null" )
				              )
				          );

			for (int i = 0; i < ads.Length; i++)
			{
				if ( ads[i] != null )
		            GUI.Label(	new Rect(0, Screen.height - fontsize*(i+2), Screen.width, fontsize),
					          new GUIContent(ads[i].name + " : "
										+ ads[i].currAdInfo.step + " - "
										+ ads[i].nextAdInfo.step + " - "
							          + ((ads[i].wwwRetrieveInfos != null) ? ads[i].wwwRetrieveInfos.error : "wwwRetrieveInfos null")
					              )
					          );
			}

            // Lets a tester advance by hand, since the automatic advance is skipped while the
            // overlay is on.
            if (GUI.Button(new Rect((Screen.width - 200) / 2, Screen.height - 50, 200, 50), new GUIContent("NEXT")))
                LoadNextLevel();
        }
    }


    /// <summary>
    /// Persisted opt-out flag, where 1 turns ads off; a missing key reads as 0, meaning ads are on.
    /// </summary>
    public bool noMorePubs
    {
        get { return PlayerPrefs.GetInt("NO_MORE_PUBS") == 1; }
        set 
        {
            PlayerPrefs.SetInt("NO_MORE_PUBS", value ? 1 : 0);
        }
    }

    void NoMorePubs()
    {
        noMorePubs = true;
    }

    public void LoadNextLevel()
    {
        // Cancelled first so the pending timeout check cannot trigger a second scene load.
        CancelInvoke( "PassIntersticielIfTimeOut" );
        
		waitTextureIPad = null;
		waitTextureIPhone = null;
        // Clearing two of the wait textures before unloading lets them be freed if nothing else
        // references them.
        Resources.UnloadUnusedAssets();
        
        Debug.Log( "AdManager Application.LoadLevelAsync(Application.loadedLevel + 1);    " + Time.realtimeSinceStartup );
        
        // Loads the next scene by build index, asynchronously.
        Application.LoadLevelAsync( Application.loadedLevel + 1 );
    }

    /// <summary>
    /// Deletes files in the temporary cache whose stem has a saving day recorded by
    /// StorePixSavingDate more than nDays whole days ago, and removes that record; files without a
    /// record are left alone.
    /// </summary>
    private void ErasePictureFileIfOldEnough( int nDays )
    {
        DateTime now = System.DateTime.Now.ToUniversalTime ();

        string currentCachePath = Application.temporaryCachePath;
        
        DirectoryInfo d = new DirectoryInfo ( currentCachePath );
        FileInfo[] files = d.GetFiles();
        foreach (FileInfo file in files) {

            string key = fileNameWithoutExtensionFromOriginalFullPath( file.FullName );
            if ( PlayerPrefs.HasKey( key ) ) {
                string s = PlayerPrefs.GetString( key );
                // Parses the yyyyMMdd value back into a midnight date: with nDays 7, a picture
                // saved 8 days earlier gives 8 > 7 and is deleted, while one saved 7 days earlier
                // is kept.
                DateTime t = new DateTime( int.Parse (s.Substring (0, 4) ), int.Parse( s.Substring ( 4, 2 )), int.Parse( s.Substring(6, 2) ));
                if ( ( now - t ).Days > nDays ) {
                    File.Delete ( file.FullName );
                    PlayerPrefs.DeleteKey( key );
                }
            }
        }
    }

    private void PassIntersticielIfTimeOut()
    {
        // Runs once after limitTimeForIntersticielXMLRetrieval seconds; an interstitial still at
        // loadXML is given up on, with the same steps as a splash-screen failure.
        if ( adIntersticiel.currAdInfo.step == Ad.AdInfo.STEP.loadXML ) {
            ErasePictureFileIfOldEnough( nDaysPixFileIsObsolete );
            LoadAds();
            // LAUNCH AUTOMATIC SPLASHSCREEN
            if (!displayDebugInfo) LoadNextLevel();
        }
    }

    public void LoadAds()
    {
        // DontRequireReceiver keeps SendMessage from logging an error for an ad with no
        // FetchNextAD handler.
        foreach (Ad ad in ads)
            ad.SendMessage("FetchNextAD", 0f, SendMessageOptions.DontRequireReceiver);
    }

    /* convert a full path file name (due to download) to a file name going to cache */
    public string fileNameWithoutExtensionFromOriginalFullPath(string origFullPath)
    {
        // Scans path components from the end for the first one holding a dot and returns its text
        // before the first dot: x/y/banner.v2.jpg gives banner, and a path with no dot anywhere
        // gives empty.
        string[] components = origFullPath.Split('/');
        for (int i=components.Length-1; i>=0; i--) {
            if (components[i].IndexOf('.') >= 0)
                return components[i].Substring(0, components[i].IndexOf('.'));
        }
        return string.Empty;
    }
      
    string cacheFileNameFromOriginalFullPath(string origFullPath)
    {
        // remove extension
		string fileNameWithoutExtension = fileNameWithoutExtensionFromOriginalFullPath(origFullPath);
		
        if (string.IsNullOrEmpty(fileNameWithoutExtension)) return string.Empty;
        
        // Always uses .png, matching the format SavePictureInCache writes.
        return fileNameWithoutExtension + ".png";
    }

    public string cachedFileFullPath(string origFilename)
    {
        string fileName = cacheFileNameFromOriginalFullPath (origFilename);

        if ( string.IsNullOrEmpty( fileName )) return string.Empty;
        
        return Application.temporaryCachePath + "/" + fileName;
    }

    public bool fileExistsInCache(string origFilename)
    {
        string fn = cachedFileFullPath (origFilename);

        // A name that maps to no cache file counts as existing, so SavePictureInCache writes
        // nothing for it.
        if ( string.IsNullOrEmpty(fn) ) return true;

        return File.Exists(fn);
    }

    public void SavePictureInCache(string origFilename, Texture2D texture) 
    {
        if (fileExistsInCache(origFilename)) return;

        byte[] png2save = texture.EncodeToPNG();
        // FileMode.Create replaces any file already at that path.
        FileStream f = new FileStream( cachedFileFullPath( origFilename ), FileMode.Create);
        f.Write( png2save, 0,png2save.Length);
        f.Close ();
    }

    public void StorePixSavingDate(string origFilename) 
    {
        DateTime dtNow = System.DateTime.Now.ToUniversalTime ();
        // Four-digit year, then two-digit month and day in UTC, the layout
        // ErasePictureFileIfOldEnough slices at offsets 0, 4 and 6. It is keyed by the same stem
        // that the purge derives from cache file names.
        string dtString = string.Format("{0:D04}{1:D02}{2:D02}", dtNow.Year, dtNow.Month, dtNow.Day);
        PlayerPrefs.SetString( fileNameWithoutExtensionFromOriginalFullPath( origFilename ), dtString );
    }
}
