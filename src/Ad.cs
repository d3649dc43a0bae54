/*
 * Runs one ad slot with a ring of AdInfo entries: the entry at currAdIndex is on screen while the
 * next entry is filled. FetchNextAD schedules retrieveAdInfos, which marks the next entry as
 * loading and starts RetrieveAdInfos. That coroutine parses the server XML into the next entry,
 * then starts RetrievePix (from the cache file when one exists) or falls back to the entry's text.
 * On success the index advances, so the filled entry becomes current and the old one becomes
 * previous, and onAdSucceededToLoadAD fires; otherwise onAdFailedToLoadAD fires. Subclasses call
 * DisplayAd from OnGUI, which grows the new ad while shrinking the previous one.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.Collections.Generic;

public abstract class Ad : MonoBehaviour {
	
	/// <summary>
	/// Receives the slot, a delay read from an entry's adNextTime (or -1 when the XML request
	/// itself failed), and a short status text.
	/// </summary>
	public delegate void AdNotification(Ad ad, float timeNext, string param);
	
	//VARIABLES DE L'OBJECT AD
	public enum PLACEMENT { CENTER, MIDDLE_LEFT, MIDDLE_RIGHT, TOP_CENTER, TOP_LEFT, TOP_RIGHT, BOTTOM_CENTER, BOTTOM_LEFT, BOTTOM_RIGHT }
	
	/// <summary>
	/// Start sets this to 0, and afterwards only IncreaseCurrAdIndex changes it, always modulo
	/// adInfos.Count.
	/// </summary>
	private int currAdIndex;//Index of ad currently displayed
	/// <summary>
	/// With the two entries Start creates, next and previous are the same entry: from index 0,
	/// (0+1)%2 = 1 and 0-1+2 = 1.
	/// </summary>
	private int nextAdIndex { get { return ( currAdIndex + 1 ) % adInfos.Count; } }
	private int prevAdIndex
	{ 
		get
		{
			int ret = currAdIndex - 1;
			if( ret < 0 )
				ret += adInfos.Count;
			return ret;
		}
	}
	/// <summary>
	/// Called only once the next entry is ready; zeroing the new current timer restarts the grow-in
	/// transition in DisplayAd from zero size.
	/// </summary>
	private void IncreaseCurrAdIndex()
	{
		currAdIndex = ( currAdIndex + 1 ) % adInfos.Count;
		
		//reset timer for display of new Ad
		currAdInfo.timerForDisplay = 0;
	}
	
	public AdManager.PLACEID placeID;//actual placeID 
	/// <summary>
	/// Holds fractions of the screen; ComputeRect multiplies them by Screen.width and
	/// Screen.height.
	/// </summary>
	public Rect preferredRelRect;
	/// <summary>
	/// When set, the size sent in the ad request comes from absolutePixDimensions instead of
	/// preferredRelRect.
	/// </summary>
	public bool useAbsolutePixDimensions;
	public Vector2 absolutePixDimensions;
	public List<AdInfo> adInfos = new List<AdInfo>();
	/// <summary>
	/// These accessors index adInfos, so they need Start to have added the entries first.
	/// </summary>
	public AdInfo currAdInfo { get{ return adInfos[ currAdIndex ]; } }
	public AdInfo nextAdInfo { get{ return adInfos[ nextAdIndex ]; } }
	public AdInfo prevAdInfo { get{ return adInfos[ prevAdIndex ]; } }
	public PLACEMENT placement;
	public int	 defaultDisplayTime;
	public float minDisplayTime;
	public float defaultMaxScale;
	public bool  debugMode;
	public TextAsset debugXML;
	public GUIStyle guistyleButtonPIX, guistyleButtonTEXT;
	/// <summary>
	/// Each frame the timer gains speedDisplayAd * deltaTime, so a transition lasts
	/// 1/speedDisplayAd seconds; 2 gives half a second.
	/// </summary>
	public float speedDisplayAd;
	[HideInInspector]public WWW wwwRetrieveInfos;
	
	/// <summary>
	/// Becomes true once the current ad has been drawn for at least minDisplayTime seconds in
	/// total.
	/// </summary>
	public bool currAddCanBeRefreshed { get { return currAdInfo.hasBeenDisplayedAtLeastAMinimumTime; } }
	
	//--- Instance Methods
	
	private void Awake()
	{
	}
	
	/// <summary>
	/// Writes to the console only when the manager's debug flag is on, but always appends to
	/// DebugString.
	/// </summary>
	private void DEBUG( string str )
	{
		if( AdManager.manager.debug )
			Debug.Log( name + " " + str );
		AdManager.manager.DebugString += "\n" + name + " " + str;
	}
	
	private void Start()
	{
		// Two entries: one on screen while the other is loaded.
		for( int i = 0; i < 2; i++ )
			adInfos.Add( new AdInfo( defaultDisplayTime, minDisplayTime, defaultMaxScale, placement ) );
		currAdIndex = 0;
		
	}
	
	private void Update()
	{
		// Every entry's timer advances and is clamped to [0,1], but only the current entry's timer
		// drives drawing.
		foreach( AdInfo ad in adInfos )
			ad.timerForDisplay = Mathf.Clamp01( ad.timerForDisplay + speedDisplayAd * Time.deltaTime );
	}
	
	//called by inherited child
	internal void DisplayAd()
	{
		//is the pub still displayed ?
		if( AdManager.manager.noMorePubs )
			return;

		Rect r;
		// During a transition both rects come from the current entry's pixRect: the current ad
		// grows to t and the previous one shrinks to 1-t about the same centre. At t = 0.25 the
		// new ad is at 25% size and the old one at 75%.
		if( currAdInfo.timerForDisplay < 1 )
		{
			r = currAdInfo.GetPartialRect( currAdInfo.timerForDisplay );
			
			// On the first successful load the previous entry is the untouched one with an empty
			// dictionary, so nothing is drawn for it.
			if( prevAdInfo.hasPix || prevAdInfo.hasText )
			{
				Rect prevRect = currAdInfo.GetPartialRect( 1 - currAdInfo.timerForDisplay );
				if( prevAdInfo.hasPix )
				{
					GUI.DrawTexture( prevRect, prevAdInfo.pixAD );		
					// An empty button over the texture catches clicks on the picture.
					if( GUI.Button( prevRect, new GUIContent( string.Empty ), guistyleButtonPIX ) )
					{
						FlurryCustomManager.manager.LogAdClicked( placeID.ToString(), prevAdInfo.adClickUrl );
						prevAdInfo.OpenURL();
					}
				}
				else if( prevAdInfo.hasText )
				{
					if( GUI.Button( prevRect, new GUIContent( prevAdInfo.adText.ToUpper() ), guistyleButtonTEXT ) )
					{
						FlurryCustomManager.manager.LogAdClicked( placeID.ToString(), prevAdInfo.adClickUrl );
						prevAdInfo.OpenURL();
					}
				}
			}
		}
		else r = currAdInfo.pixRect;
		
		// pixRect is assigned only in RetrievePix, so a text ad takes the rect its entry last got
		// from a picture load, or an empty Rect.
		if( currAdInfo.hasPix )
		{
			GUI.DrawTexture( r, currAdInfo.pixAD );
			// The duration accumulates only while the entry is drawn as current; it feeds
			// currAddCanBeRefreshed.
			currAdInfo.totalDisplayDuration += Time.deltaTime;
			// Picture clicks count only when the dictionary has ClickURL; text clicks have no such
			// check, but OpenURL does nothing on an empty URL.
			if( GUI.Button( r, new GUIContent( string.Empty ), guistyleButtonPIX ) && currAdInfo.dicoAd.ContainsKey( "ClickURL" ) )
			{
				FlurryCustomManager.manager.LogAdClicked( placeID.ToString(), currAdInfo.adClickUrl );
				currAdInfo.OpenURL();
			}
		}
		else if( currAdInfo.hasText )
		{
			currAdInfo.totalDisplayDuration += Time.deltaTime;
			if( GUI.Button( r, new GUIContent( currAdInfo.adText.ToUpper() ), guistyleButtonTEXT ) )
			{
				FlurryCustomManager.manager.LogAdClicked( placeID.ToString(), currAdInfo.adClickUrl );
				currAdInfo.OpenURL();
			}
				
		}
	}
	
	//permet de calculer un rectangle depuis les coordonnées de l'homothétie et la taille de l'écran
	private Rect ComputeRect( int pixWidth, int pixHeight, float maxScale )
	{
		// Converts preferredRelRect to pixels. k is the smallest of maxScale and the two fit
		// ratios, so the image fits the area and is never scaled past maxScale. For example, a
		// 1000x500 area, a 200x100 image and maxScale 2 give ratios 5 and 5, so k = 2 and a
		// 400x200 rect; CENTER then offsets it by 300 and 150.
		Rect r = new Rect( preferredRelRect.x * Screen.width,
							preferredRelRect.y * Screen.height,
							preferredRelRect.width * Screen.width,
							preferredRelRect.height * Screen.height );
		
		float k = Mathf.Min( maxScale, Mathf.Min( r.width / pixWidth, r.height / pixHeight ) );
		
		Rect rr = new Rect();
		
		// Uses the slot's own placement; a value outside these cases returns an empty Rect.
		switch( placement )
		{
		case PLACEMENT.CENTER:
			rr = new Rect( r.x + ( r.width - k*pixWidth ) / 2f, 
							r.y + ( r.height - k*pixHeight ) / 2f,
							pixWidth * k,
							pixHeight * k );
			break;
			
		case PLACEMENT.MIDDLE_LEFT:
			rr = new Rect( r.x,
							r.y + ( r.height - k*pixHeight ) / 2f,
							pixWidth * k,
							pixHeight * k );
			break;
		case PLACEMENT.MIDDLE_RIGHT:
			rr = new Rect( r.x + ( r.width - k*pixWidth ),
							r.y + ( r.height - k*pixHeight ) / 2f,
							pixWidth * k,
							pixHeight * k );
			break;
			
		case PLACEMENT.BOTTOM_CENTER:
			rr = new Rect( r.x + ( r.width - k*pixWidth ) / 2f, 
							r.y + ( r.height - k*pixHeight ),
							pixWidth * k,
							pixHeight * k );
			break;
		case PLACEMENT.BOTTOM_LEFT:
			rr = new Rect( r.x,
							r.y + ( r.height - k*pixHeight ),
							pixWidth * k,
							pixHeight * k );
			break;
		case PLACEMENT.BOTTOM_RIGHT:
			rr = new Rect( r.x + ( r.width - k*pixWidth ),
							r.y + ( r.height - k*pixHeight ),
							pixWidth * k,
							pixHeight * k );
			break;
			
		case PLACEMENT.TOP_CENTER:
			rr = new Rect( r.x + ( r.width - k*pixWidth ) / 2f, 
							r.y,
							pixWidth * k,
							pixHeight * k );
			break;
		case PLACEMENT.TOP_LEFT:
			rr = new Rect( r.x,
							r.y,
							pixWidth * k,
							pixHeight * k );
			break;
		case PLACEMENT.TOP_RIGHT:
			rr = new Rect( r.x + ( r.width - k*pixWidth ),
							r.y,
							pixWidth * k,
							pixHeight * k );
			break;
		}
		
		return rr;
	}
	
	//--- Coroutines
	
	private void SetWWWThreadPriority( WWW www )
	{
		//unity permet de doner des priorité aux thread qui récupèrent les pubs
		//on utilise la priorité la plus haute
		www.threadPriority = ThreadPriority.High;
	}
	
	/// <summary>
	/// Accepts the download only with no error and a texture larger than 8 pixels in both
	/// dimensions. LoadImageIntoTexture refills the next entry's existing texture, which is then
	/// saved to cache under the original adPixUrl, even when the image came from the cache.
	/// </summary>
	private IEnumerator RetrievePix( string url )
	{
		DEBUG( "Ad Pix url:" + url );
		
		WWW wwwMain = new WWW( url );
		SetWWWThreadPriority( wwwMain );
		
		yield return wwwMain;
		
		if( string.IsNullOrEmpty( wwwMain.error ) && wwwMain.texture!=null && wwwMain.texture.width > 8 && wwwMain.texture.height > 8 )
		{
			DEBUG( "Ad Pix NO ERROR: width = " + wwwMain.texture.width + " height = " + wwwMain.texture.height );
			
			Debug.Log( "Ad RetrievePix, nextAdInfo.pixAD state: " + ( nextAdInfo.pixAD == null ? "NULL" : nextAdInfo.pixAD.name ) );
			wwwMain.LoadImageIntoTexture( nextAdInfo.pixAD );
			
			AdManager.manager.SavePictureInCache( nextAdInfo.adPixUrl, nextAdInfo.pixAD );
			AdManager.manager.StorePixSavingDate( nextAdInfo.adPixUrl );
			
			nextAdInfo.step = AdInfo.STEP.ok;			
			nextAdInfo.totalDisplayDuration = 0; //initialized at zero only at first display
			// The rect is computed from the loaded texture's size before the index moves, because
			// after the move this entry is current.
			nextAdInfo.pixRect = ComputeRect( nextAdInfo.pixAD.width, nextAdInfo.pixAD.height, nextAdInfo.adMaxScale );
			
			//Increase the index of currAd now !
			IncreaseCurrAdIndex();
			
			// After the increment currAdInfo is the entry just loaded, so its adNextTime is
			// reported.
			if( onAdSucceededToLoadAD != null )
				onAdSucceededToLoadAD( this, currAdInfo.adNextTime, "PIX OK" );
		}
		else
		{	//Handling error
			DEBUG( "Ad Pix ERROR: " + wwwMain.error );
			
			//FALLBACK ON TEXT
			if( nextAdInfo.hasText )
			{
				//Then use this one right now !
				nextAdInfo.step = AdInfo.STEP.ok;
				nextAdInfo.totalDisplayDuration = 0; //initialized at zero only at first display
				
				//Increase the index of currAd now !
				IncreaseCurrAdIndex();
				
				if( onAdSucceededToLoadAD != null )
					onAdSucceededToLoadAD( this, currAdInfo.adNextTime, "PIX NOK BUT TEXT OK" );
			}
			else
			{
				// On failure the index is not advanced, so the previously shown ad stays current.
				if( onAdFailedToLoadAD != null )
					onAdFailedToLoadAD( this, nextAdInfo.adNextTime, "PIX NOK & TEXT NOK" );
			}
		}
		
	}
	
	public event AdNotification onAdSucceededToLoadAD;
	public event AdNotification onAdFailedToLoadAD;
	
	private IEnumerator RetrieveAdInfos()
	{
		// In debug mode the XML is only logged: nothing is parsed, loaded or announced.
		if( debugMode )
		{
			DEBUG( "Ad debug XML File: " + debugXML.text );
			
		}else{
			// The requested size is truncated to whole pixels.
			string url =
				AdManager.manager.URL
				( 
					placeID, 
					useAbsolutePixDimensions ? (int)absolutePixDimensions.x : (int)(preferredRelRect.width * Screen.width),
					useAbsolutePixDimensions ? (int)absolutePixDimensions.y : (int)(preferredRelRect.height * Screen.height)
				); 
			
			DEBUG( "Ad request url (" + url.Length + ") : " + url );
			
			WWW wwwMain = new WWW( url );
			this.wwwRetrieveInfos = wwwMain;
			if( wwwMain == null )
				DEBUG( "... WWW NULL ..." );
			else
				DEBUG( "... WWW NOT NULL ..." );
			yield return wwwMain;
			
			//Bon il faut parser l'xml qui arrive
			if( string.IsNullOrEmpty( wwwMain.error ) && wwwMain.text.Contains( "<Ad>" ) && nextAdInfo.InitDicoAdWithXML( wwwMain.text ) )
			{
				Debug.Log( "Ad request NO ERROR: " + wwwMain.text );
				DEBUG( "Ad request NO ERROR: " + wwwMain.text );
				
				//si on arrive ici on a un message XML bien formé or mieux vaut pas trop s'y habituer
				
				//but wait maybe it contains errors ......
				if( ! string.IsNullOrEmpty( nextAdInfo.adError ) ) //not a good ad because some error has been specified in the xml message
				{
					DEBUG( "Ad XML contains ERROR: " + nextAdInfo.adError );
					if( onAdFailedToLoadAD != null )
						onAdFailedToLoadAD( this, nextAdInfo.adNextTime, "XML contains Error field" );
				}
				else
				{
					//WAIT whats about a good PIX or PNG url in the XML ???
					if( ! string.IsNullOrEmpty( nextAdInfo.adPixUrl ) && ! string.IsNullOrEmpty( AdManager.manager.fileNameWithoutExtensionFromOriginalFullPath( nextAdInfo.adPixUrl ) ) )
					{
						//cool there is PIX
						if( AdManager.manager.fileExistsInCache( nextAdInfo.adPixUrl ) )
						{
							StartCoroutine( RetrievePix( "file://" + AdManager.manager.cachedFileFullPath( nextAdInfo.adPixUrl ) ) );
						}
						else
						{
							StartCoroutine( RetrievePix( nextAdInfo.adPixUrl ) );
						}
					}
					else
					{
						//PIX no ok waaaa ! WAIT, text ok?
						if( nextAdInfo.hasText )
						{
							//Then use this one right now !
							nextAdInfo.step = AdInfo.STEP.ok;
							nextAdInfo.totalDisplayDuration = 0; //initialized at zero only at first display
							
							//Increase the index of currAd now !
							IncreaseCurrAdIndex();
							
							if( onAdSucceededToLoadAD != null )
								onAdSucceededToLoadAD( this, currAdInfo.adNextTime, "PIX NOK in XML but TEXT OK" );
						}
						else
						{
							if( onAdFailedToLoadAD != null )
								onAdFailedToLoadAD( this, nextAdInfo.adNextTime, "PIX & TEXT NOK in XML" );
						}
					}
				}
			}
			else
			{
				if( !string.IsNullOrEmpty( wwwMain.text ) )
					DEBUG( "Ad request ERROR: text = " + wwwMain.text );
				DEBUG( "Ad request ERROR: error = " + wwwMain.error );
				// -1 is passed because no ad data was read.
				if( onAdFailedToLoadAD != null )
					onAdFailedToLoadAD( this, -1, "XML NOK not loaded" );
			}
		}
	}	
	
	//--- Notifications sent to AdManager
	
	private void AddRefreshERROR()
	{
		// SendMessage resolves the method by name, so these strings must match methods on the
		// manager's object.
		AdManager.manager.SendMessage( "AddADToRefreshERROR", this );
	}
	
	private void AddRefresh()
	{
		AdManager.manager.SendMessage( "AddADToRefresh", this );
	}
	
	//--- Methods
	
	private void retrieveAdInfos()
	{
		// The entry is marked loadXML before the coroutine starts. FetchNextAD reaches this method
		// through Invoke by name, so renaming it breaks scheduling without a compile error.
		nextAdInfo.step = AdInfo.STEP.loadXML;
		StartCoroutine( RetrieveAdInfos() );
	}
	
	private void FetchNextAD( float time )
	{
		// time is a delay in seconds.
		Invoke( "retrieveAdInfos", time );
	}
	
	//--- Nested Classes
	
	public class AdInfo
	{
		public enum STEP { loadXML, loadPIX, ok }
		public enum TARGET { Browser, Webview }
		
		[HideInInspector]public STEP step;
		
		Ad.PLACEMENT placement;
		public Dictionary<string, string> dicoAd;
		public Texture2D pixAD;
		public Rect pixRect;
		public int defaultDisplayTime;
		public float minDisplayTime;
		public float defaultMaxScale;
		public float timerForDisplay;
		public float totalDisplayDuration;
		
		//--- Instance Methods
		
		public AdInfo( int defaultDisplayTime, float minDisplayTime, float defaultMaxScale, Ad.PLACEMENT placement )
		{	
			dicoAd = new Dictionary<string, string>();
			// A 2x2 placeholder that LoadImageIntoTexture resizes on load; since it is never null,
			// hasPix depends on the URL.
			pixAD = new Texture2D( 2, 2, TextureFormat.RGB24, false );	
			pixAD.name = "ADPIX";
			this.defaultDisplayTime = defaultDisplayTime;
			this.minDisplayTime = minDisplayTime;
			this.defaultMaxScale = defaultMaxScale;
			this.placement = placement;
			
			// Moves the stored placement to the next declared member, so CENTER becomes
			// MIDDLE_LEFT.
			this.placement++;
			
			timerForDisplay = 0;
			totalDisplayDuration = 0; //Must be reset to zero at first display of the ad (not before apparently)
		}
		
		//X fonction pour initialiser le xmlDictionnary
		/// <summary>
		/// Returns false when the text is not well-formed XML or has no second child.
		/// </summary>
		public bool InitDicoAdWithXML( string xmlText )
		{
			//Déclaration XML
			XmlDocument xmlDoc = new XmlDocument();
			// With no resolver, external DTDs and entities are not fetched.
			xmlDoc.XmlResolver = null;
			try { xmlDoc.LoadXml( xmlText ); }
			catch( XmlException ) { return false; }
			
			//Utilisation DOm XML
			if( xmlDoc != null )
			{
				dicoAd.Clear();
				
				// The root element must be the document's second child, so the reply is expected
				// to start with an XML declaration.
				XmlNode rootNode = xmlDoc.ChildNodes[1];
				if( rootNode == null )
					return false;
				
				foreach( XmlNode nodeLvl1 in rootNode.ChildNodes )
				{
					// Add throws on a repeated element name. InnerText already decodes entities,
					// so the Replace undoes a second escape level: "a&amp;amp;b" gives InnerText
					// "a&amp;b" and then "a&b".
					dicoAd.Add( nodeLvl1.Name, nodeLvl1.InnerText.Replace( "&amp;", "&" ) );
				}
			}
			
			//fine tuning ?
			string s = ( adPixUrl ?? string.Empty ).ToUpper();
			if( !s.Contains( ".PNG" ) && !s.Contains( ".JPG" ) && !s.Contains( ".JPEG" ) )
				adPixUrl = string.Empty;
			return true;
		}
		
		//permet de calculer un rectangle depuis les coordonnées de l'homothétie et la taille de l'écran
		public Rect GetPartialRect( float part )
		{
			// Shrinks pixRect about its centre. For a 400x200 rect at (300,150) with part 0.5, dw
			// = 200 and dh = 100, giving a 200x100 rect at (400,200).
			float clampedPart = Mathf.Clamp01( part );
			Rect rr = pixRect;
			float dw = ( 1 - clampedPart ) * pixRect.width;
			float dh = ( 1 - clampedPart ) * pixRect.height;
			rr.x = pixRect.x + dw / 2;
			rr.width = pixRect.width - dw;
			rr.y = pixRect.y + dh / 2;
			rr.height = pixRect.height - dh;
			return rr;
		}
		
		public void OpenURL()
		{
			string url = adClickUrl;
			if( !string.IsNullOrEmpty( url ) )
				Application.OpenURL( url );
		}
		
		public bool isOK { get{ return step == STEP.ok; } }

		public bool hasBeenDisplayedAtLeastAMinimumTime { get { return totalDisplayDuration >= minDisplayTime; } } //MinDispayTIme is specific to a particular ad size/placement/position

		public float adDisplayTime 
		{
			get
			{
				// If DispTime exists but does not parse, TryParse sets r to 0 rather than keeping
				// the default; adNextTime and adMaxScale behave the same way.
				float r = defaultDisplayTime; 
				if( dicoAd.ContainsKey( "DispTime" ) )
					float.TryParse( dicoAd[ "DispTime" ], out r );
				return r;
			}
		}

		
		public float adNextTime{
			get{
				// -1 means the server gave no NxtAdTime.
				float r = -1;
				if( dicoAd.ContainsKey( "NxtAdTime" ) )
					float.TryParse( dicoAd[ "NxtAdTime" ], out r );
				return r;
			}
		}

		public string adText
		{
			get 
			{
				string s = string.Empty;
			    // TryGetValue sets s to null when the key is missing, so these getters return null
			    // rather than empty; callers test them with IsNullOrEmpty or ??.
			    dicoAd.TryGetValue( "Text", out s );
			    return s;
			}
		}

		public string adPixUrl	
		{
			get
			{
				string s = string.Empty;
				dicoAd.TryGetValue( "CreaURL", out s );
				return s;
			}
			set{ dicoAd[ "CreaURL" ] = value; }
		}
		
		public string adClickUrl
		{
			get
			{
				string s = string.Empty;
				dicoAd.TryGetValue( "ClickURL", out s );
				return s;
			}
		}
		
		public TARGET adTarget
		{
			get
			{
				// Any value other than exactly "Webview" maps to Browser.
				TARGET r = TARGET.Browser;
				
				string s = string.Empty;
			    if( dicoAd.TryGetValue( "Target", out s ) )
				{
						switch( s )
						{
						case "Webview": r = TARGET.Webview; break;
						default: r = TARGET.Browser; break;
						}
				}
				
				return r;
			}
		}

		public float adMaxScale{
			get{
				float r = defaultMaxScale;
				if( dicoAd.ContainsKey( "MaxScale" ) )
					float.TryParse( dicoAd[ "MaxScale" ], out r );
				return r;
			}
		}

		public string adError{ 
			get {
				string r = string.Empty;
				dicoAd.TryGetValue( "Error", out r );
				return r;
			}
		}

		/// <summary>
		/// pixAD is created in the constructor and never cleared here, so this effectively tests
		/// the URL alone.
		/// </summary>
		public bool hasPix { get{ return ! string.IsNullOrEmpty( adPixUrl ) && pixAD != null; } }

		public bool hasText { get{ return ! string.IsNullOrEmpty( adText ); } }
	}
	
}
