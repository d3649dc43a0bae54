/*
 * Wraps the Prime31 Facebook Android plugin in a singleton that logs the user in, obtains the read
 * and publish permissions, loads and posts scores, and posts pictures with messages. Public Need*
 * calls set an "asked" flag and start a coroutine that polls every waitingTimeBetweenChecks
 * seconds. The plugin's session and reauthorization events, and the graph request callbacks, clear
 * those flags and refresh the cached permission state through UpdateCurrentPermissions. A waiting
 * coroutine that finds a flag cleared while the wanted state is still missing treats it as failure
 * and gives up. A persisted flag records whether the user chose to connect or to skip, which
 * steers the check made at start and on resume.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prime31;
using System;

public class FacebookCustomManager : MonoBehaviour {
	
	#region Attributes
	
	/// <summary>
	/// When true, Awake keeps the singleton's GameObject alive across scene loads.
	/// </summary>
	public bool dontDestroyOnLoad = true;
	public bool initAtStart = true;
	
	/// <summary>
	/// Key of the persisted flag: absent means the user has never chosen, up means they chose to
	/// connect, down means they skipped with the home button.
	/// </summary>
	private const string wasConnectedFlag = "FacebookCustomManager.WasConnected";
	
	/// <summary>
	/// Each *BeenAsked flag is true while the matching request is in flight and is cleared on
	/// success and failure alike, so waiting coroutines detect failure as the flag dropping while
	/// the wanted state is still missing.
	/// </summary>
	private bool hasLoginBeenAsked = false;
	private bool hasReadPermissionsBeenAsked = false;
	private bool hasPublishPermissionsBeenAsked = false;
	/// <summary>
	/// Records which permission kind a pending reauthorization was for, because the success and
	/// failure events carry no such information; each permission coroutine waits for the other kind
	/// to clear before setting its own.
	/// </summary>
	private bool reauthWithReadPermissionsWaiting = false;
	private bool reauthWithPublishPermissionsWaiting = false;
	/// <summary>
	/// Keeps at most one app access token request outstanding; the request callback clears it so
	/// the polling loops can ask again if the token is still empty.
	/// </summary>
	private bool isAppAccessTokenBeenAsked = false;
	
	private static FacebookCustomManager _manager;
	
	public string facebookConnectWindow_PrefabCode;
	
	/// <summary>
	/// Polling interval in seconds for every waiting loop in this class.
	/// </summary>
	[Range(0.1f,10f)]
	public float waitingTimeBetweenChecks = 1f;
	
	/// <summary>
	/// Permissions asked for at login and reauthorization; the matching has*Permissions property
	/// becomes true only when the session holds every entry of its array.
	/// </summary>
	public string[] readPermissions = { "user_games_activity", "friends_photos", "friends_games_activity" };
	public string[] publishPermissions = { "publish_actions", "publish_stream" };
	private readonly string APP_ID = "YOUR_APP_ID";
	private readonly string APP_SECRET = "YOUR_APP_SECRET";
	
	/// <summary>
	/// Snapshot of the session's permissions taken by UpdateCurrentPermissions; empty whenever the
	/// session is invalid.
	/// </summary>
	private string[] currentPermissions = new string[0];
	
	/// <summary>
	/// Leaderboard filled by a score refresh and sorted by descending score once the whole response
	/// has parsed.
	/// </summary>
	public List<FriendWithScoreAndPicture> scores = new List<FriendWithScoreAndPicture>();
	
	#endregion
	
	#region Delegates
	
	/// <summary>
	/// Raised for each friend whose picture download succeeds, after its picture field has been
	/// set.
	/// </summary>
	public delegate void FriendPictureHasBeenLoaded( FriendWithScoreAndPicture friendWithScoreAndPicture );
	public event FriendPictureHasBeenLoaded onFriendPictureHasBeenLoaded;
	
	public delegate void ScoresLoadSucceeded();
	public event ScoresLoadSucceeded onScoresLoadSucceeded;
	
	public delegate void ScoresLoadFailed();
	public event ScoresLoadFailed onScoresLoadFailed;
	
	public delegate void PostPictureMessageSucceeded();
	public event PostPictureMessageSucceeded onPostPictureMessageSucceeded;
	
	public delegate void PostPictureMessageFailed();
	public event PostPictureMessageFailed onPostPictureMessageFailed;
	
	#endregion
	
	#region Getters or Setters
	
	/// <summary>
	/// Graph id of the logged-in user, emptied by Init and by a failed login or failed "me"
	/// request; isLoggedIn requires it to be non-empty.
	/// </summary>
	public string userId {
		get;
		private set;}
	/// <summary>
	/// Runs after Awake; the connection check is skipped while a login or permission request is
	/// already pending.
	/// </summary>
	public void Start ()
	{
		if( initAtStart )
		{
			Init();
		}
		
		if( !processing )
		{
			CheckFacebookConnexion ();
		}
	}
	
	/// <summary>
	/// On resume (willBePaused false) the connection check runs again, unless a request is already
	/// pending.
	/// </summary>
	public void OnApplicationPause ( bool willBePaused )
	{
		if( !willBePaused && !processing )
		{
			CheckFacebookConnexion ();
		}
	}
	
	/// <summary>
	/// Decides between showing the connect window and starting the full permission chain. Without a
	/// valid session but with network, the window is shown if the user never chose or chose to
	/// connect, and nothing happens if they skipped. Offline without a session, nothing happens.
	/// With a valid session, the window is shown only if the user never chose; otherwise
	/// GetAllPermissions runs.
	/// </summary>
	void CheckFacebookConnexion ()
	{
		// Reset first so a true from an earlier check never survives this one.
		shouldDisplayFacebookConnectWindow = false;
		if( !FacebookAndroid.isSessionValid() )
		{
			if( Application.internetReachability != NetworkReachability.NotReachable )
			{
				if( !(FlagsManager.manager.DoesFlagExist( wasConnectedFlag )) )
				{
					shouldDisplayFacebookConnectWindow = true;
				}
				else if( FlagsManager.manager.IsFlagUp(wasConnectedFlag) )
				{
					shouldDisplayFacebookConnectWindow = true;
				}
				else
				{
					// The user has skipped the facebook connection
					// It is not desired to try to connect again
				}
			}
		}
		else
		{
			if( !FlagsManager.manager.DoesFlagExist( wasConnectedFlag ) )
			{
				shouldDisplayFacebookConnectWindow = true;
			}
			else
			{
				// The flag exists here, whether up or down, so an existing session is reused
				// without asking the user again.
				GetAllPermissions ();
			}
		}
	}
	
	public void Init ()
	{
		NeedInit ();
	}
	
	/// <summary>
	/// Set once by NeedInit so the listeners are subscribed and the plugin initialized only once
	/// per instance.
	/// </summary>
	public bool hasBeenInitialized {
		get;
		private set;
	}
	
	/// <summary>
	/// A valid session alone is not enough: the "me" request must also have produced a user id.
	/// </summary>
	public bool isLoggedIn
	{
		get
		{
			return FacebookAndroid.isSessionValid () && !string.IsNullOrEmpty(userId);
		}
	}
	
	public bool hasReadPermissions {
		get;
		private set;
	}
	
	public bool hasPublishPermissions {
		get;
		private set;
	}
	
	public bool isScoreRefreshing {
		get;
		private set;
	}
	
	public bool shouldDisplayFacebookConnectWindow {
		get;
		private set;
	}
	
	/// <summary>
	/// True while any login or permission request is pending; the connect window polls it to know
	/// when an attempt has finished. The app token request is not part of it.
	/// </summary>
	public bool processing
	{
		get
		{
			return hasLoginBeenAsked || hasReadPermissionsBeenAsked || hasPublishPermissionsBeenAsked;
		}
	}
	
	#endregion
	
	#region Public functions
	
	/// <summary>
	/// Repeated calls do nothing. The first one subscribes to the plugin's session and
	/// reauthorization events, initializes the plugin and takes a first permission snapshot.
	/// </summary>
	public void NeedInit()
	{
		if( !hasBeenInitialized )
		{
			hasBeenInitialized = true;
			
			userId = string.Empty;
			
			// Listeners
			FacebookManager.sessionOpenedEvent += LoginSuccess;
			FacebookManager.loginFailedEvent += LoginFail;
			FacebookManager.reauthorizationSucceededEvent += ReauthorizationSuccess;
			FacebookManager.reauthorizationFailedEvent += ReauthorizationFail;
			
			FacebookAndroid.init();
			UpdateCurrentPermissions ();
		}
	}
	
	/// <summary>
	/// Starts a login unless already logged in or one is pending; the flag is cleared later by
	/// LoginFail or by the "me" request callback. With a session already valid, the login dialog is
	/// skipped and only the user id is fetched.
	/// </summary>
	public void NeedLogin ()
	{
		if( !isLoggedIn && !hasLoginBeenAsked )
		{
			hasLoginBeenAsked = true;
			
			NeedInit();
			
			if( !FacebookAndroid.isSessionValid() )
			{
				FacebookAndroid.loginWithReadPermissions(readPermissions);
			}
			else
			{
				StartCoroutine("GetMe_Coroutine");
			}
		}
	}
	
	/// <summary>
	/// Session opened: refresh permissions, then fetch the user id; hasLoginBeenAsked stays set
	/// until that request completes.
	/// </summary>
	void LoginSuccess ()
	{
		UpdateCurrentPermissions ();
		StartCoroutine("GetMe_Coroutine");
	}
	
	void LoginFail ( string error )
	{
		userId = string.Empty;
		hasLoginBeenAsked = false;
		
		UpdateCurrentPermissions ();
	}
	
	/// <summary>
	/// Polls until the session is valid, then asks the graph API for "me" and stores its "id" as
	/// userId. Every branch of the callback refreshes permissions and clears hasLoginBeenAsked,
	/// ending the login attempt; on error or missing data userId stays empty, so isLoggedIn stays
	/// false.
	/// </summary>
	IEnumerator GetMe_Coroutine()
	{	
		while( !FacebookAndroid.isSessionValid() )
		{
			yield return new WaitForSeconds( waitingTimeBetweenChecks );
		}
		
		Facebook.instance.graphRequest( "me", HTTPVerb.GET,
		                               delegate(string error, object obj){
			if( error != null )
			{
				userId = string.Empty;
				UpdateCurrentPermissions ();
				hasLoginBeenAsked = false;
				return;
			}
			
			if( obj == null )
			{
				userId = string.Empty;
				UpdateCurrentPermissions ();
				hasLoginBeenAsked = false;
				return;
			}
			
			Hashtable objHashtable = obj as Hashtable;
			// A response without an id leaves userId as it was, so isLoggedIn may still be false
			// after this attempt ends.
			if( objHashtable.ContainsKey("id") )
			{
				userId = objHashtable["id"].ToString();
				
				UpdateCurrentPermissions ();
				hasLoginBeenAsked = false;
			}
			else
			{
				Debug.LogError("Can't get id from user");
				
				UpdateCurrentPermissions ();
				hasLoginBeenAsked = false;
			}
		}
		);
	}
	
	/// <summary>
	/// Guarded like NeedLogin: a call while a request is pending, or once the permissions are held,
	/// does nothing.
	/// </summary>
	public void NeedReadPermissions ()
	{
		if( !hasReadPermissions && !hasReadPermissionsBeenAsked )
		{
			hasReadPermissionsBeenAsked = true;
		
			StartCoroutine("NeedReadPermissions_Coroutine");
		}
	}
	
	/// <summary>
	/// Logs in first, then reauthorizes for the read permissions. If the login attempt ends without
	/// a login, the flag is cleared and the coroutine stopped, so callers waiting on it see the
	/// failure.
	/// </summary>
	IEnumerator NeedReadPermissions_Coroutine ()
	{
		NeedLogin ();
		while( !isLoggedIn )
		{
			if( !hasLoginBeenAsked )
			{
				hasReadPermissionsBeenAsked = false;
				// Stopping by name halts this coroutine; it is not resumed after the yield below.
				StopCoroutine("NeedReadPermissions_Coroutine");
			}
			
			yield return new WaitForSeconds( waitingTimeBetweenChecks );
		}
		
		// reaut everywhere
		if( !hasReadPermissions )
		{
			// Waits for a pending publish reauthorization to finish, since the shared
			// reauthorization events could not tell the two apart.
			while( reauthWithPublishPermissionsWaiting )
			{
				yield return new WaitForSeconds( waitingTimeBetweenChecks );
			}
			
			// Set before the call so the event handlers know this request was for read
			// permissions.
			reauthWithReadPermissionsWaiting = true;
			
			FacebookAndroid.reauthorizeWithReadPermissions( readPermissions );
		}
		else
		{
			// Already granted at login, so the request is complete.
			hasReadPermissionsBeenAsked = false;
		}
	}
	
	public void NeedPublishPermissions ()
	{
		if( !hasPublishPermissions && !hasPublishPermissionsBeenAsked )
		{
			hasPublishPermissionsBeenAsked = true;
		
			StartCoroutine("NeedPublishPermissions_Coroutine");
		}
	}
	
	/// <summary>
	/// Mirror of the read coroutine for the publish permissions, asked with the Everyone audience;
	/// it waits on a pending read reauthorization instead.
	/// </summary>
	IEnumerator NeedPublishPermissions_Coroutine ()
	{
		NeedLogin ();
		while( !isLoggedIn )
		{
			if( !hasLoginBeenAsked )
			{
				hasPublishPermissionsBeenAsked = false;
				StopCoroutine("NeedPublishPermissions_Coroutine");
			}
			
			yield return new WaitForSeconds( waitingTimeBetweenChecks );
		}
		
		// reaut everywhere
		if( !hasPublishPermissions )
		{
			while( reauthWithReadPermissionsWaiting )
			{
				yield return new WaitForSeconds( waitingTimeBetweenChecks );
			}
			
			reauthWithPublishPermissionsWaiting = true;
			
			FacebookAndroid.reauthorizeWithPublishPermissions( publishPermissions, FacebookSessionDefaultAudience.Everyone );
		}
		else
		{
			hasPublishPermissionsBeenAsked = false;
		}
	}
	
	/// <summary>
	/// Clears whichever request was pending. The has*Permissions properties come from the refreshed
	/// snapshot, so a waiting coroutine sees success only if the session really holds all wanted
	/// permissions.
	/// </summary>
	void ReauthorizationSuccess ()
	{
		UpdateCurrentPermissions ();
		
		if( reauthWithReadPermissionsWaiting )
		{
			reauthWithReadPermissionsWaiting = false;
			hasReadPermissionsBeenAsked = false;
		}
		
		if( reauthWithPublishPermissionsWaiting )
		{
			reauthWithPublishPermissionsWaiting = false;
			hasPublishPermissionsBeenAsked = false;
		}
	}
	
	/// <summary>
	/// Same clearing as on success; waiting coroutines then find the flag down with permissions
	/// missing and report failure.
	/// </summary>
	void ReauthorizationFail (string error)
	{
		UpdateCurrentPermissions ();
		
		if( reauthWithReadPermissionsWaiting )
		{
			reauthWithReadPermissionsWaiting = false;
			hasReadPermissionsBeenAsked = false;
		}
		
		if( reauthWithPublishPermissionsWaiting )
		{
			reauthWithPublishPermissionsWaiting = false;
			hasPublishPermissionsBeenAsked = false;
		}
	}

	/// <summary>
	/// Runs the whole chain: login, read and publish permissions, a score refresh, then the app
	/// access token.
	/// </summary>
	public void GetAllPermissions ()
	{
		StartCoroutine("GetAllPermissions_Coroutine");
	}
	
	/// <summary>
	/// All three requests start at once: each Need* call returns immediately, and the two
	/// permission coroutines share one login attempt through hasLoginBeenAsked. The loops below
	/// then wait in order, and if any request ends unsatisfied they raise onScoresLoadFailed and
	/// stop.
	/// </summary>
	IEnumerator GetAllPermissions_Coroutine()
	{
		NeedLogin ();
		NeedReadPermissions ();
		NeedPublishPermissions ();
		
		while( !isLoggedIn )
		{
			if( !hasLoginBeenAsked )
			{
				if( onScoresLoadFailed != null )
				{
					onScoresLoadFailed();
				}
				StopCoroutine("GetAllPermissions_Coroutine");
			}
			yield return new WaitForSeconds( waitingTimeBetweenChecks );
		}
		
		while( !hasReadPermissions )
		{
			if( !hasReadPermissionsBeenAsked )
			{
				if( onScoresLoadFailed != null )
				{
					onScoresLoadFailed();
				}
				StopCoroutine("GetAllPermissions_Coroutine");
			}
			yield return new WaitForSeconds( waitingTimeBetweenChecks );
		}
		
		while( !hasPublishPermissions )
		{
			if( !hasPublishPermissionsBeenAsked )
			{
				if( onScoresLoadFailed != null )
				{
					onScoresLoadFailed();
				}
				StopCoroutine("GetAllPermissions_Coroutine");
			}
			yield return new WaitForSeconds( waitingTimeBetweenChecks );
		}
		
		// Runs on its own in a separate coroutine while this one goes on to fetch the app token.
		RefreshScores ();
		
		// We wait the app token to get the highscore from another device
		while( string.IsNullOrEmpty(Facebook.instance.appAccessToken) )
		{
			// Only one token request at a time; if the callback clears the flag while the token is
			// still empty, the next pass asks again.
			if( !isAppAccessTokenBeenAsked )
			{
				isAppAccessTokenBeenAsked = true;
				Facebook.instance.getAppAccessToken(
				    APP_ID,
				    APP_SECRET,
				    delegate(string result) {
					// We don't need the result here
					// We only need this call to load the instance.appAccessToken
					isAppAccessTokenBeenAsked = false;
				});
			}
			
			yield return new WaitForSeconds( waitingTimeBetweenChecks );
		}
	}
	
	/// <summary>
	/// Rebuilds currentPermissions from the session and recomputes both permission properties;
	/// called after every login, reauthorization and logout outcome so the properties follow the
	/// session.
	/// </summary>
	void UpdateCurrentPermissions ()
	{
		if( FacebookAndroid.isSessionValid() )
		{
			List<object> currentPermissionList = FacebookAndroid.getSessionPermissions ();

			currentPermissions = currentPermissionList.Select(tempPermission => tempPermission.ToString()).ToArray();
		}
		else
		{
			currentPermissions = new string[0];
		}
		
		// Counts granted permissions that are in the wanted list. Example with the default read
		// list of three names: a session holding user_games_activity and friends_photos gives 2,
		// and 2 >= 3 is false, so read permissions count as missing until all three are granted.
		// An empty wanted list counts as held, since 0 >= 0.
		hasReadPermissions = currentPermissions.Where ( perm => (readPermissions.Where( permWanted => permWanted == perm ).Count() > 0) ).Count() >= readPermissions.Count();
		hasPublishPermissions = currentPermissions.Where ( perm => (publishPermissions.Where( permWanted => permWanted == perm ).Count() > 0) ).Count() >= publishPermissions.Count();
	}

	/// <summary>
	/// Loads the leaderboard in a coroutine; isScoreRefreshing keeps only one graph request in
	/// flight.
	/// </summary>
	public void RefreshScores ()
	{
		StartCoroutine( "RefreshScores_Coroutine" );
	}

	/// <summary>
	/// Needs read permissions first; if that request ends without them, onScoresLoadFailed is
	/// raised and the coroutine stops. When a refresh is already running, this call ends without
	/// raising any event.
	/// </summary>
	IEnumerator RefreshScores_Coroutine ()
	{
		NeedReadPermissions ();

		while( !hasReadPermissions )
		{
			if( !hasReadPermissionsBeenAsked )
			{
				if( onScoresLoadFailed != null )
				{
					onScoresLoadFailed();
				}
				StopCoroutine( "RefreshScores_Coroutine" );
			}
			yield return new WaitForSeconds( waitingTimeBetweenChecks );
		}
		
		if( !isScoreRefreshing )
		{
			isScoreRefreshing = true;

			// Requests the app's scores together with each user's name and picture.
			Facebook.instance.graphRequest( APP_ID+"/scores?fields=user.name,user.picture,score", HTTPVerb.GET,
			                              delegate( string error, object result ) {
				if( error != null || result == null )
				{
					isScoreRefreshing = false;
					if( onScoresLoadFailed != null )
					{
						onScoresLoadFailed();
					}
					return;
				}

				// Emptied before parsing, so listeners see only this response's entries.
				if( scores != null )
				{
					scores.Clear();
				}
				else
				{
					scores = new List<FriendWithScoreAndPicture>();
				}

				// Any malformed entry aborts the whole refresh: isScoreRefreshing is cleared,
				// onScoresLoadFailed is raised, and scores keeps only the entries parsed before
				// it, unsorted.
				if( result is IDictionary )
				{
					IDictionary resultDico = result as IDictionary;
					if( resultDico.Contains("data") && (resultDico["data"] is IList) )
					{
						IList dataList = resultDico["data"] as IList;
						for( int i = 0; i < dataList.Count; i++ )
						{
							if( dataList[i] is IDictionary )
							{
								IDictionary scoreDico = dataList[i] as IDictionary;
								if( scoreDico.Contains("score") )
								{
									int score = 0;
									if( int.TryParse(scoreDico["score"].ToString(), out score) )
									{
										if( scoreDico.Contains("user") && (scoreDico["user"] is IDictionary) )
										{
											IDictionary userDico = scoreDico["user"] as IDictionary;
											if( userDico.Contains("picture") && (userDico["picture"] is IDictionary) )
											{
												IDictionary pictureDico = userDico["picture"] as IDictionary;
												if( pictureDico.Contains("data") && (pictureDico["data"] is IDictionary) )
												{
													IDictionary dataDico = pictureDico["data"] as IDictionary;
													if( userDico.Contains("name") && (userDico["name"] is string) && userDico.Contains("id") && (userDico["id"] is string) )
													{
														// Each entry must carry a boolean is_silhouette. The
														// url is optional; when present, the entry's
														// constructor starts the picture download.
														if( dataDico.Contains("is_silhouette") && (dataDico["is_silhouette"] is bool) )
														{
															if( dataDico.Contains("url") && (dataDico["url"] is string) )
															{
																scores.Add( new FriendWithScoreAndPicture( userDico["name"].ToString(), userDico["id"].ToString(), score, dataDico["url"].ToString() ) );
															}
															else
															{
																scores.Add( new FriendWithScoreAndPicture( userDico["name"].ToString(), userDico["id"].ToString(), score ) );
															}

															// For the user's own entry, a server score that
															// differs from the local highscore replaces it and
															// is then posted back through PostScoreIfGreater.
															// Example: local 150, server 200 sets the local
															// highscore to 200 and posts 200.
															if( userId == userDico["id"].ToString() && CreditsManager.manager.highscoreDistance != score )
															{
																CreditsManager.manager.highscoreDistance = score;
																PostScoreIfGreater( Mathf.FloorToInt( CreditsManager.manager.highscoreDistance ) );
															}
														}
														else
														{
															isScoreRefreshing = false;
															if( onScoresLoadFailed != null )
															{
																onScoresLoadFailed();
															}
															return;
														}
													}
													else
													{
														isScoreRefreshing = false;
														if( onScoresLoadFailed != null )
														{
															onScoresLoadFailed();
														}
														return;
													}
												}
												else
												{
													isScoreRefreshing = false;
													if( onScoresLoadFailed != null )
													{
														onScoresLoadFailed();
													}
													return;
												}
											}
											else
											{
												isScoreRefreshing = false;
												if( onScoresLoadFailed != null )
												{
													onScoresLoadFailed();
												}
												return;
											}
										}
										else
										{
											isScoreRefreshing = false;
											if( onScoresLoadFailed != null )
											{
												onScoresLoadFailed();
											}
											return;
										}
									}
									else
									{
										isScoreRefreshing = false;

										if( onScoresLoadFailed != null )
										{
											onScoresLoadFailed();
										}
										return;
									}
								}
								else
								{
									isScoreRefreshing = false;
									if( onScoresLoadFailed != null )
									{
										onScoresLoadFailed();
									}
									return;
								}
							}
							else
							{
								isScoreRefreshing = false;
								if( onScoresLoadFailed != null )
								{
									onScoresLoadFailed();
								}
								return;
							}
						}
					}
					else
					{
						isScoreRefreshing = false;
						if( onScoresLoadFailed != null )
						{
							onScoresLoadFailed();
						}
						return;
					}
				}
				else
				{
					isScoreRefreshing = false;
					if( onScoresLoadFailed != null )
					{
						onScoresLoadFailed();
					}
					return;
				}

				// Descending by score: for a = 10 and b = 30 the comparer returns 20, so b sorts
				// first.
				scores.Sort( delegate(FriendWithScoreAndPicture a, FriendWithScoreAndPicture b) {
					return b.score-a.score;
				});

				isScoreRefreshing = false;
				if( onScoresLoadSucceeded != null )
				{
					onScoresLoadSucceeded();
				}
			});
		}
	}
	#endregion
	
	/// <summary>
	/// Posts the best of the given score, the local highscore and the user's server score, once
	/// publish permissions, an app access token and a login are all available.
	/// </summary>
	public void PostScoreIfGreater( int newScore )
	{
		StartCoroutine("PostScoreIfGreater_Coroutine", newScore);
	}
	
	/// <summary>
	/// Each wait below gives up without raising any event when its request ends unsatisfied.
	/// </summary>
	IEnumerator PostScoreIfGreater_Coroutine( int newScore )
	{
		NeedPublishPermissions ();
		while( !hasPublishPermissions )
		{
			if( !hasPublishPermissionsBeenAsked )
			{
				StopCoroutine("PostScoreIfGreater_Coroutine");
			}
			yield return new WaitForSeconds( waitingTimeBetweenChecks );
		}
		
		// We wait the app token to get the highscore from another device
		while( string.IsNullOrEmpty(Facebook.instance.appAccessToken) )
		{
			if( !isAppAccessTokenBeenAsked )
			{
				isAppAccessTokenBeenAsked = true;
				Facebook.instance.getAppAccessToken(
				    APP_ID,
				    APP_SECRET,
				    delegate(string result) {
					// We don't need the result here
					// We only need this call to load the instance.appAccessToken
					isAppAccessTokenBeenAsked = false;
				});
			}
			
			yield return new WaitForSeconds( waitingTimeBetweenChecks );
		}
		
		while( !isLoggedIn )
		{
			if( !hasLoginBeenAsked )
			{
				StopCoroutine("PostScoreIfGreater_Coroutine");
			}
			yield return new WaitForSeconds( waitingTimeBetweenChecks );
		}
		
		// Example: newScore 120 and a local highscore of 150.7 give 150.
		newScore = Mathf.Max( newScore, Mathf.FloorToInt( CreditsManager.manager.highscoreDistance ) );
		
		if( isLoggedIn )
		{
			// Reads back the current server scores so the user's own entry can be compared.
			Facebook.instance.graphRequest( APP_ID+"/scores?fields=user.id,score", HTTPVerb.GET,
			                              delegate( string resultError, object resultObject) {
				// On error or an unexpected response shape, nothing is posted.
				if( resultError != null || resultObject == null)
				{
					return;
				}

				if( resultObject is IDictionary )
				{
					IDictionary resultDico = resultObject as IDictionary;
					if( resultDico.Contains("data") && (resultDico["data"] is IList) )
					{
						IList dataList = resultDico["data"] as IList;
						for( int i = 0; i < dataList.Count; i++ )
						{
							if( dataList[i] is IDictionary )
							{
								IDictionary scoreDico = dataList[i] as IDictionary;
								if( scoreDico.Contains("score") )
								{
									int score = 0;
									if( int.TryParse(scoreDico["score"].ToString(), out score) )
									{
										if( scoreDico.Contains("user") && (scoreDico["user"] is IDictionary) )
										{
											IDictionary userDico = scoreDico["user"] as IDictionary;
											if( userDico.Contains("name") && (userDico["name"] is string) && userDico.Contains("id") && (userDico["id"] is string) )
											{
												// Consulted only when the server score differs from
												// the local highscore, and the loop stops at the
												// user's own entry. Example: newScore 150 and server
												// 200 post 200; a user without an entry posts
												// newScore unchanged.
												if( userId == userDico["id"].ToString() && CreditsManager.manager.highscoreDistance != score )
												{
													newScore = Mathf.Max(score, newScore, Mathf.FloorToInt( CreditsManager.manager.highscoreDistance ));
													break;
												}
											}
										}
									}
								}
							}
						}
					}
					else
					{
						return;
					}
				}
				else
				{
					return;
				}
				
				// Posted whether or not it exceeds the server's value; the outcome is ignored.
				Facebook.instance.postScore( userId, newScore, delegate( bool didSucceed ) {
					// We don't need to handle success or not
				});
			});
		}
	}
	
	/// <summary>
	/// Stops the login and permission coroutines started by name and clears all their pending flags
	/// so processing becomes false. It then closes the session and refreshes the permission state
	/// to match.
	/// </summary>
	public void Logout ()
	{
		StopCoroutine("GetAllPermissions_Coroutine");
		StopCoroutine("PostScoreIfGreater_Coroutine");
		StopCoroutine("NeedReadPermissions_Coroutine");
		hasReadPermissionsBeenAsked = false;
		reauthWithReadPermissionsWaiting = false;
		
		StopCoroutine("NeedPublishPermissions_Coroutine");
		hasPublishPermissionsBeenAsked = false;
		reauthWithPublishPermissionsWaiting = false;
		
		StopCoroutine("GetMe_Coroutine");
		hasLoginBeenAsked = false;
		
		FacebookAndroid.logout ();
		UpdateCurrentPermissions ();
	}
	
	#region Post messages
	
	/// <summary>
	/// Posts the picture with the message, link and link name supplied by
	/// SocialNetworkDALTELIXManager and the user's text as caption; if that manager is not ready,
	/// failure is reported at once. The link argument is empty, so the uploaded photo's own link is
	/// used.
	/// </summary>
	public void PostUserMessageWithPicture( string userMessage, Texture2D picture )
	{
		if( SocialNetworkDALTELIXManager.manager.isReady )
		{
			PostMessageWithLinkAndPicture( SocialNetworkDALTELIXManager.manager.facebookInfos.FacebookMessage+"\n"+SocialNetworkDALTELIXManager.manager.facebookInfos.FacebookLink, string.Empty, SocialNetworkDALTELIXManager.manager.facebookInfos.FacebookLinkName, userMessage, picture );
		}
		else if( onPostPictureMessageFailed != null )
		{
			onPostPictureMessageFailed();
		}
	}

	public void PostMessageWithLinkAndPicture ( string message, string link, string linkName, string caption, Texture2D picture )
	{
		StartCoroutine( PostMessageWithLinkAndPicture_Coroutine( message, link, linkName, caption, picture ) );
	}

	/// <summary>
	/// Chains three graph calls: upload the PNG with the caption, fetch the uploaded image's URLs,
	/// then post the message pointing at that image. Each failure along the way raises
	/// onPostPictureMessageFailed once and ends the chain; success raises
	/// onPostPictureMessageSucceeded.
	/// </summary>
	public IEnumerator PostMessageWithLinkAndPicture_Coroutine ( string message, string link, string linkName, string caption, Texture2D picture )
	{
		NeedPublishPermissions();
		while( !hasPublishPermissions )
		{
			if( !hasPublishPermissionsBeenAsked )
			{
				if( onPostPictureMessageFailed != null )
				{
					onPostPictureMessageFailed();
				}
				// Ends the coroutine at once without uploading anything.
				yield break;
			}
			yield return new WaitForSeconds( waitingTimeBetweenChecks );
		}
		
		// Send picture
		Facebook.instance.postImage( picture.EncodeToPNG(), caption, delegate(string postImageError, object postImageResult) {
			if( postImageError != null || postImageResult == null )
			{
				if( onPostPictureMessageFailed != null )
				{
					onPostPictureMessageFailed();
				}
				return;
			}
			
			if( !(postImageResult is System.Collections.IDictionary) || !(postImageResult as System.Collections.IDictionary).Contains("id") )
			{
				if( onPostPictureMessageFailed != null )
				{
					onPostPictureMessageFailed();
				}
				return;
			}
			
			// Graph id of the uploaded photo, used to look up its URLs.
			string imageId = (string)(postImageResult as System.Collections.IDictionary)["id"];
			
			// Get picture link
			Facebook.instance.graphRequest( imageId+"?fields=picture,source,link", HTTPVerb.GET,
			                              delegate(string getPictureError, object getPictureResult) {
				if( getPictureError != null || getPictureResult == null || !(getPictureResult is System.Collections.IDictionary) )
				{
					if( onPostPictureMessageFailed != null )
					{
						onPostPictureMessageFailed();
					}
					return;
				}
				
				System.Collections.IDictionary getPictureResultDictionary = getPictureResult as System.Collections.IDictionary;
				
				string pictureLink = string.Empty;
				if( getPictureResultDictionary.Contains("link") && (getPictureResultDictionary["link"] is string) )
				{
					pictureLink = (string)getPictureResultDictionary["link"];
				}
				
				string pictureLinkToSource = string.Empty;
				if( getPictureResultDictionary.Contains("source") && (getPictureResultDictionary["source"] is string) )
				{
					pictureLinkToSource = (string)getPictureResultDictionary["source"];
				}
				// The source URL is preferred, with the picture URL as fallback.
				if( string.IsNullOrEmpty(pictureLinkToSource) && getPictureResultDictionary.Contains("picture") && (getPictureResultDictionary["picture"] is string) )
				{
					pictureLinkToSource = (string)getPictureResultDictionary["picture"];
				}
				
				// Without any image URL the message cannot reference the photo, so the post is
				// reported as failed.
				if( !string.IsNullOrEmpty(pictureLinkToSource) )
				{
					// Send message
					Facebook.instance.postMessageWithLinkAndLinkToImage(
						message,
						string.IsNullOrEmpty(link) ? pictureLink : link,
						linkName,
						pictureLinkToSource,
						caption,
						delegate(string postMessageError, object postMessageResult) {
							if( postMessageError != null || postMessageResult == null )
							{
								if( onPostPictureMessageFailed != null )
								{
									onPostPictureMessageFailed();
								}
								return;
							}
						
							if( onPostPictureMessageSucceeded != null )
							{
								onPostPictureMessageSucceeded();
							}
					});
				}
				else if( onPostPictureMessageFailed != null )
				{
					onPostPictureMessageFailed();
				}
			});
		});
		
	}

	#endregion

	/// <summary>
	/// One leaderboard row; picture stays null until the optional download succeeds.
	/// </summary>
	public class FriendWithScoreAndPicture
	{
		public string name{get; private set;}
		public string id{get; private set;}
		public int score{get; private set;}
		public string user_picture_url {get; private set;}

		public Texture2D picture;

		/// <summary>
		/// Starts the download on the manager singleton, since this plain class cannot run
		/// coroutines itself; manager must already be set.
		/// </summary>
		public FriendWithScoreAndPicture ( string _name, string _user_id, int _score, string _user_picture_url ) : this( _name, _user_id, _score )
		{
			user_picture_url = _user_picture_url;
			FacebookCustomManager.manager.StartCoroutine( GetPictureFromLink( user_picture_url ) );
		}

		public FriendWithScoreAndPicture ( string _name, string _user_id, int _score )
		{
			name = _name;
			id = _user_id;
			score = _score;
		}

		public override string ToString()
		{
			return "Score ( name : "+name+" ; id : "+id+" ; score : "+score+" ; picture : "+( picture == null ? "null" : "not null" )+" ; user_picture_url : "+user_picture_url+" )";
		}

		/// <summary>
		/// Downloads the image with WWW; on error the picture stays null and no event is raised.
		/// </summary>
		public IEnumerator GetPictureFromLink (string pictureUrl)
		{
			WWW pictureRequest = new WWW(pictureUrl);
			
			yield return pictureRequest;
			
			if( pictureRequest.error == null )
			{
				picture = pictureRequest.texture;

				if( FacebookCustomManager.manager.onFriendPictureHasBeenLoaded != null )
				{
					FacebookCustomManager.manager.onFriendPictureHasBeenLoaded( this );
				}
			}
		}
	}

	#region Singleton

	public static FacebookCustomManager manager {
		get{
			return _manager;
		}
		private set{
			_manager = value;
		}
	}

	/// <summary>
	/// A later instance destroys its own GameObject, so only the first stays registered as manager.
	/// </summary>
	public void Awake ()
	{
		if( manager != null )
		{
			Destroy( gameObject );
			return;
		}
		
		manager = this;
		if( dontDestroyOnLoad )
		{
			DontDestroyOnLoad ( gameObject );
		}
	}
	#endregion

	/// <summary>
	/// Lowers the flag so later checks without a session stay silent instead of reopening the
	/// connect window.
	/// </summary>
	public void HomeButtonHasBeenHit ()
	{
		FlagsManager.manager.SetFlag( wasConnectedFlag, false );
	}

	/// <summary>
	/// Raises the flag and starts the full login and permission chain.
	/// </summary>
	public void FacebookButtonHasBeenHit ()
	{
		FlagsManager.manager.SetFlag( wasConnectedFlag, true );
		GetAllPermissions();
	}

}
