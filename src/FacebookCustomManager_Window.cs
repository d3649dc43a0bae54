/*
 * Drives the Facebook connect popup, whose buttons forward to FacebookCustomManager. While a
 * connection attempt runs, the Facebook and home buttons are swapped for a cancel button. A
 * coroutine polls the manager's processing flag and then either shows a localized success text and
 * sends the menu back after two seconds, or shows a failure text and restores the buttons.
 * Cancelling calls Logout, which clears the pending requests so the poll ends on the failure path.
 */
using UnityEngine;
using System.Collections;

public class FacebookCustomManager_Window : MonoBehaviour {
	
	#region constants
	
	private const string FACEBOOK_CONNECT_POPUP = "FACEBOOK_CONNECT_POPUP";
	private const string FACEBOOK_CONNECT_POPUP_CONNECTING = "FACEBOOK_CONNECT_POPUP_CONNECTING";
	private const string FACEBOOK_CONNECT_POPUP_CONNECTION_FAILED = "FACEBOOK_CONNECT_POPUP_CONNECTION_FAILED";
	private const string FACEBOOK_CONNECT_POPUP_CONNECTION_SUCCEEDED = "FACEBOOK_CONNECT_POPUP_CONNECTION_SUCCEEDED";
	
	#endregion
	
	#region attributes
	
	public SpriteText message;
	public GameObject homeButton;
	public GameObject facebookButton;
	public GameObject cancelButton;
	
	/// <summary>
	/// Blocks repeated clicks while an attempt is running.
	/// </summary>
	private bool waitingForFacebookConnection;
	
	#endregion
	
	#region getters and setters
	
	/// <summary>
	/// Singleton like the manager; a second popup destroys itself in Awake.
	/// </summary>
	public static FacebookCustomManager_Window manager {
		get;
		private set;
	}
	
	#endregion
	
	#region MonoBehaviour functions
	
	void Awake () {
		if( manager != null )
		{
			Destroy( gameObject );
			return;
		}
		
		manager = this;
		cancelButton.SetActive(false);
		waitingForFacebookConnection = false;
	}

	void Start () {
		message.Text = LANG.manager.TEXT( FACEBOOK_CONNECT_POPUP );
	}

	#endregion
	
	public void HomeButtonHasBeenHit ()
	{
		FacebookCustomManager.manager.HomeButtonHasBeenHit ();
		
		if( Menu.manager != null )
		{
			Menu.manager.SendMessage("HomeButtonHasBeenHit");
		}
	}
	
	public void FacebookButtonHasBeenHit ()
	{
		if( !waitingForFacebookConnection )
		{
			facebookButton.SetActive(false);
			homeButton.SetActive(false);
			cancelButton.SetActive(true);
			
			waitingForFacebookConnection = true;
			
			FacebookCustomManager.manager.FacebookButtonHasBeenHit ();
			StartCoroutine( FacebookButtonHasBeenHit_Coroutine() );
		}
	}
	
	IEnumerator FacebookButtonHasBeenHit_Coroutine()
	{
		message.Text = LANG.manager.TEXT( FACEBOOK_CONNECT_POPUP_CONNECTING );
		yield return null;
		// Checked every half second; processing drops once the login and both permission requests
		// have ended, whatever their outcome.
		while( FacebookCustomManager.manager.processing )
		{
			yield return new WaitForSeconds(0.5f);
		}
		
		waitingForFacebookConnection = false;
		
		// Success requires the login and both permission sets; if any is missing, the failure text
		// is shown.
		if( FacebookCustomManager.manager.isLoggedIn && FacebookCustomManager.manager.hasReadPermissions && FacebookCustomManager.manager.hasPublishPermissions )
		{
			message.Text = LANG.manager.TEXT( FACEBOOK_CONNECT_POPUP_CONNECTION_SUCCEEDED );
			yield return new WaitForSeconds(2f);
			
			if( Menu.manager != null )
			{
				Menu.manager.SendMessage("BackButtonHasBeenHit");
			}
		}
		else
		{
			message.Text = LANG.manager.TEXT( FACEBOOK_CONNECT_POPUP_CONNECTION_FAILED );
			cancelButton.SetActive(false);
			facebookButton.SetActive(true);
			homeButton.SetActive(true);
		}
	}
	
	public void CancelButtonHasBeenHit ()
	{
		FacebookCustomManager.manager.Logout();
	}

}
