/*
 * Registers for push notifications on enable and tracks two registration outcomes in
 * resultRegistration and resultUA. PushNotifications.Register is given this GameObject, and the
 * private callbacks below set these statuses. A successful device registration sends the device
 * token, together with app, platform, language and device details, to the URL in baseUrlPushToken.
 * A single instance persists across scenes, and later copies destroy their GameObject.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UrbanAirship : MonoBehaviour {

	public enum ENVIRONNEMENT {
		dev,
		prod
	};

	public ENVIRONNEMENT environnement = ENVIRONNEMENT.dev;
	
	public enum STATUS {
		waiting, 
		success,
		fail
	};
	
	public static UrbanAirship manager;

	public string appKeyDev;
	public string appSecretDev;
	
	public string appKeyProd;
	public string appSecretProd;
	
	public string baseUrlPushToken;
	public string formatStringParametersPushToken;
	
	public string urlWebView;
	public string formatStringParametersForWebView;
	
	[HideInInspector]
	public STATUS resultUA = STATUS.waiting;
	[HideInInspector]
	public STATUS resultRegistration = STATUS.waiting;
	
	public string hmacMd5Key;
	


	public bool done {
		get {
			return true;
		}
	}

	#region Unity Awake/Start/Update/Destroy
	private void Awake() {
		if (manager) {
			Destroy(gameObject);
			return;
		}
		manager = this;
		DontDestroyOnLoad (gameObject);
	}
	
	private void OnEnable () {
		// Registers each time the component is enabled, passing this GameObject.
		PushNotifications.Register(gameObject);
	}
	
	private void OnDisable() {
	}
	
	// Use this for initialization
	void Start () {
		StartCoroutine( CheckForRemoteNotification() );
	}
	#endregion

	#region public methods
	/// <summary>
	/// Hashes input and key joined by an underscore, e.g. input abc with key k hashes abc_k, and
	/// returns the digest as hex.
	/// </summary>
	public string getMd5Hash (string key, string input) {
		MD5.MD5 md5 = new MD5.MD5();
		md5.init();
		string keyString = input + "_" + key;
		md5.update(keyString.ToCharArray(), (ulong)keyString.Length);
		md5.md5final();
		return md5.toHexString();
	}
	#endregion

	#region private methods
	private IEnumerator SendTokenToDALTELIXServer( string deviceToken ) {
		// Platform, app name and version are passed twice, so the format string can use them at
		// indices 0 to 2 and again at 3 to 5; index 9 is AppSettings' hash of UDID plus token.
		string paramString = string.Format(formatStringParametersPushToken,
		                          AppSettings.manager.plateformName,
		                          AppSettings.manager.appName,
		                          AppSettings.manager.appVersion,
		                          AppSettings.manager.plateformName,
		                          AppSettings.manager.appName,
		                          AppSettings.manager.appVersion,
		                          LANG.manager.lang,
		                          AppSettings.manager.UDID,
		                          deviceToken,
		                          AppSettings.manager.getMd5Hash(AppSettings.manager.UDID + deviceToken));

		// Parameters are appended directly to the base URL, so the format string must supply the
		// separators; the response is awaited but not read.
		WWW wwwMain = new WWW( baseUrlPushToken + paramString );
		yield return wwwMain;
	}

	private void remoteRegistrationSucceeded( string deviceToken ) {
		Debug.Log("remoteRegistrationSucceeded with deviceToken: " + deviceToken);
		// The token is sent to the server only after device registration succeeds.
		resultRegistration = STATUS.success;
		StartCoroutine( SendTokenToDALTELIXServer(deviceToken) );
	}
	
	private void remoteRegistrationFailed( string error ) {
		Debug.Log("remoteRegistrationFailed : " + error);
		resultRegistration = STATUS.fail;
	}

	private void urbanAirshipRegistrationSucceeded() {
		Debug.Log("urbanAirshipRegistrationSucceeded");
		resultUA = STATUS.success;
	}

	private void urbanAirshipRegistrationFailed( string error ) {
		Debug.Log("urbanAirshipRegistrationFailed : " + error);
		resultUA = STATUS.fail;
	}
	#endregion
	
	private IEnumerator CheckForRemoteNotification() {

		while (true) {
			yield return null;
		}
	}
}
