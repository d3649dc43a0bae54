/*
 * Drives a popup that walks the player through connecting to Facebook and posting a score, showing
 * one localized status message at a time. A private step value moves from not logged to logged to
 * posting. Update re-reads it every frame, so the send button shows only in the logged step. The
 * login, permission and posting callbacks each show a message, and their failures schedule the
 * whole popup for destruction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FacebookPopup : MonoBehaviour {
    
    public SpriteText sprTxtScoreMsg;
    public UITextField textField;
    public GameObject messagePrefab;
    private GameObject message;
    public GameObject sendButtonGO;
    
    
    /// <summary>
    /// Destroys any current message at once so messages never stack. The new one is placed as a
    /// child one unit toward negative world z, and it is scheduled for removal after duration
    /// seconds; when killPopupAtEnd is set, the popup goes too.
    /// </summary>
    private void DisplayNewMessage(string msgCode, float duration, bool killPopupAtEnd) {
        DestroyImmediate(message);
        message = Instantiate(messagePrefab) as GameObject;
        message.transform.parent = transform;
        message.transform.position = transform.position - Vector3.forward;
        message.GetComponent<SpriteText>().Text = LANG.manager.TEXT(msgCode);
        
        Destroy(message, duration);
        if (killPopupAtEnd)
            Destroy(gameObject, duration);
    }
    
    #region Monobehaviour functions
    void OnDestroy() {
    }
    
    void Start() {
        SetSendButton();
        DisplayNewMessage("FACEBOOK_CONNECT", 5f, false);
    }
    
    enum STEP { notlogged, logged, posting };
    STEP step = STEP.notlogged;
    void SetSendButton() {
        sendButtonGO.SetActive(step == STEP.logged);
    }
    
    void Update() {
        SetSendButton();
    }
    #endregion
    
    
    
    
    void SendButtonHasBeenHit() {
        Dictionary<string, object> scoreDatum = new Dictionary<string, object>();
        
        // A duration of a million seconds keeps the message up until a later message replaces it.
        DisplayNewMessage("FACEBOOK_POSTING", 1000000f, false);
        
        // Leaving the logged step hides the send button on the next Update, so it cannot be hit
        // again while posting.
        step = STEP.posting;
    }
    
    void CancelButtonHasBeenHit() {
        Destroy(gameObject);
    }
    
    
    
    #region facebook callbacks
    
    /// <summary>
    /// Makes the publish-permission request happen only once. A second login without the
    /// permissions closes the popup after three seconds instead of asking again.
    /// </summary>
    bool reauthorizeWithPublishPermissions_HAS_BEEN_ALREADY_ASKED = false;
    bool publishPermissionsHaveBeenGranted = false;
    
    void facebookLogin() {
        step = STEP.logged;
        publishPermissionsHaveBeenGranted = false;

        ArrayList permissionsAr = null;
        if (permissionsAr != null && permissionsAr.Count > 0) {
            string permissionsStr = string.Empty;
            foreach (object obj in permissionsAr)
                permissionsStr += obj + ";";
            // Both permission names must appear in the semicolon-joined list for the grant to
            // count.
            if (permissionsStr.Contains("publish_actions") && permissionsStr.Contains("publish_stream")) {
                publishPermissionsHaveBeenGranted = true;
            }
        }
        
        if (publishPermissionsHaveBeenGranted) {
            DisplayNewMessage("FACEBOOK_CONNECTED", 2f, false);
            Debug.Log("Facebook logged in and permissions granted");
        } else if (reauthorizeWithPublishPermissions_HAS_BEEN_ALREADY_ASKED) {
            DisplayNewMessage("FACEBOOK_NOT_CONNECTED", 3f, true);
            Debug.Log("Facebook logged in but permissions not granted");
        } else {
            string[] perms = new string[] {
                "publish_actions",
                "publish_stream"
            };
            reauthorizeWithPublishPermissions_HAS_BEEN_ALREADY_ASKED = true;

            DisplayNewMessage("FACEBOOK_AUTH_PUBLISH", 1000, false);
            Debug.Log("Facebook logged in but asking for permissions");
        }
    }
    
    void facebookLoginFailed(string error) {
        DisplayNewMessage("FACEBOOK_NOT_CONNECTED", 3f, true);
        Debug.Log("Facebook login failed: " + error);
    }
    
    void facebookPublishPermissionsFailed(string error) {
        DisplayNewMessage("FACEBOOK_NOT_CONNECTED", 3f, true);
        Debug.Log("Facebook facebookPublishPermissionsFailed: " + error);
    }
    
    void facebookPublishPermissionsSucceeded() {
        DisplayNewMessage("FACEBOOK_CONNECTED", 2f, false);
        Debug.Log("Facebook facebookPublishPermissionsSucceeded: ");
    }
    
    void postOnWallCompletionHandler(string error, object result) {
        if (string.IsNullOrEmpty(error)) {
            DisplayNewMessage("FACEBOOK_POST_SUCCESFUL", 3f, false);
            // Returning to the logged step shows the send button again, so another post is
            // possible. A failed post closes the popup after three seconds instead.
            step = STEP.logged;
            Debug.Log("Facebook: postOnWallCompletionHandler NOERROR, result = " + (result as string));
        } else {
            DisplayNewMessage("FACEBOOK_POST_FAILED", 3f, true);
            Debug.Log("Facebook: postOnWallCompletionHandler ERROR = " + error);
        }
    }
    #endregion
    
}
