/*
 * Builds tracking URLs for three in-app events (buy, spend and win) and sends each one as a GET
 * request from a coroutine. Each public Track method starts a coroutine. That coroutine takes the
 * query string that string.Format makes from an inspector-set format string and appends it to the
 * matching base URL. The query values come from the AppSettings and LANG singletons, so both must
 * exist before any Track call. The first instance becomes the static manager and is kept across
 * scene loads.
 */
using UnityEngine;
using System.Collections;

public class InAppPurchaseTracking : MonoBehaviour {

	public static InAppPurchaseTracking manager;

	public string urlTrackingBuyRequest;			//stringParametersBuyRequest(cid)
	public string urlTrackingSpendRequest;		//stringParametersSpendRequest(item)
	public string urlTrackingWinRequest;			//stringParametersWinRequest(item)
	public string formatStringParametersBuyRequest; 
	public string formatStringParametersSpendRequest; 
	public string formatStringParametersWinRequest;
	public string hmacMd5Key;

	/// <summary>
	/// Hashes input, an underscore and key, joined in that order, through the streaming MD5 class
	/// and returns 32 lower-case hex digits; for input "abc" and key "k" the hashed text is
	/// "abc_k".
	/// </summary>
	public string getMd5Hash(string key, string input) {
		MD5.MD5 md5 = new MD5.MD5();
		md5.init();
		string hashKey = input + "_" + key;
		md5.update (hashKey.ToCharArray(), (ulong)hashKey.Length);
		md5.md5final ();
		return md5.toHexString();
	}

	private string stringParametersBuyRequest(string cid, int c )
	{
	    // Passes eleven arguments, indices 0 to 10, so the inspector format string may use
	    // placeholders {0} through {10}; a higher index makes string.Format throw a
	    // FormatException. The last argument is a digest of the UDID, cid and count joined by
	    // underscores, computed by AppSettings and not by this class's getMd5Hash.
	    return string.Format( formatStringParametersBuyRequest
		                    , AppSettings.manager.plateformName	//device=
		                    , AppSettings.manager.appName	//title=
		                    , AppSettings.manager.appVersion	//version=
		                    , AppSettings.manager.plateformName	//prod=
		                    , AppSettings.manager.appName //prod_application=
		                    , AppSettings.manager.appVersion	//prod_version=
		                    , LANG.manager.lang		//lang=
		                    , AppSettings.manager.UDID 		//cid=
		                    , cid //=>cid=
		                    , c //c=
		                    , AppSettings.manager.getMd5Hash(AppSettings.manager.UDID + "_" + cid + "_" +  c.ToString() ) //hmac=                     
	                   );
	}

	private string stringParametersWinRequest(string item, int c)
	{
		// Uses the same argument order as the buy request, with the item name in the slot where
		// the buy request puts cid.
		return string.Format(formatStringParametersWinRequest,
		                     	AppSettings.manager.plateformName, //device=
		                     	AppSettings.manager.appName, //title=
		                     	AppSettings.manager.appVersion, //version=
		                     	AppSettings.manager.plateformName, //prod=
		                     	AppSettings.manager.appName, //prod_application=
		                     	AppSettings.manager.appVersion, //prod_version=
		                     	LANG.manager.lang,  //lang=
		                     	AppSettings.manager.UDID, //cid=
		                     	item, //=>cid=
		                     	c, //=>c=
		                     	AppSettings.manager.getMd5Hash(AppSettings.manager.UDID + "_" + item + "_" +  c.ToString())//hmac=
		                    );
	}

	private string stringParametersSpendRequest(string item, int c )
	{
		return string.Format(formatStringParametersSpendRequest,
		                     	AppSettings.manager.plateformName, //device=
		                     	AppSettings.manager.appName, //title=
		                     	AppSettings.manager.appVersion, //version=
		                     	AppSettings.manager.plateformName, //prod=
		                     	AppSettings.manager.appName, //prod_application=
		                     	AppSettings.manager.appVersion, //prod_version=
		                     	LANG.manager.lang,  //lang=
		                     	AppSettings.manager.UDID, //cid=
		                     	item, //=>cid=
		                     	c, //=>c=
		                     	AppSettings.manager.getMd5Hash(AppSettings.manager.UDID + "_" + item + "_" + c.ToString())//hmac=
		                    );
	}

	public void TrackInAppBuy (string cid, int  c)
	{
		// Returns at once; the request runs later on the coroutine, which stops if this
		// component's GameObject is disabled or destroyed.
		StartCoroutine ( TrackInAppBuyCoroutine ( cid, c));
	}

	IEnumerator TrackInAppBuyCoroutine (string cid, int c) {

		string url = urlTrackingBuyRequest + stringParametersBuyRequest(cid, c);

		// Constructing WWW starts the request, and yielding it resumes the coroutine once the
		// download finishes; the response is not read here.
		WWW www = new WWW (url);
		yield return www;
	}

	
	public void TrackInAppSpend (string item, int c)
	{
		StartCoroutine ( TrackInAppSpendCoroutine ( item, c));
	}

	IEnumerator TrackInAppSpendCoroutine (string item, int c) {
		
		string url = urlTrackingSpendRequest + stringParametersSpendRequest(item, c);
				
		WWW www = new WWW (url);					
		yield return www;
	}

	public void TrackInAppWin (string item, int c)
	{
		StartCoroutine ( TrackInAppWinCoroutine ( item, c));
	}

	IEnumerator TrackInAppWinCoroutine (string item, int c) {			
		string url = urlTrackingWinRequest + stringParametersWinRequest(item, c);
		Debug.Log ("TrackInAppWinCoroutine: " + url);
		WWW www = new WWW (url);						
		yield return www;
		// Logs the response text and error after completion, for the win event only.
		Debug.Log ("TrackInAppSpendCoroutine OK: " + url + "       " + www.text + "     " + www.error);
	}

	void Awake () {
		// Only the first instance becomes the shared manager and survives scene changes; later
		// instances stay in their scene and are not registered.
		if (!manager)
		{
			manager = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	
	void Start () {
		
	}




	
}
