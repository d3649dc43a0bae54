/*
 * Turns a short single-finger tap on one of this object's child box colliders into opening the
 * click URL of the ad shown there. Colliders are collected 0.3 seconds after Start, and Update
 * ignores input until then. A tap counts only if the same finger begins and ends on the same
 * collider within half a second.
 */
using UnityEngine;

public class ManageClicksOnPub : MonoBehaviour
{
    public BoxCollider[] pubColliders;

    private float touchStartTime;
    private BoxCollider touchCollider;
    private int fingerId = -1;

    private void RetrievePubBoxColliders()
    {
        pubColliders = GetComponentsInChildren<BoxCollider>();
    }

    void Start()
    {
        pubColliders = null;
        touchCollider = null;
        fingerId = -1;

        touchStartTime = Time.time;
        Invoke("RetrievePubBoxColliders", 0.3f);
    }

    /// <summary>
    /// Returns the first collider in array order that the ray hits, not the nearest one, and null
    /// when none is hit.
    /// </summary>
    BoxCollider FindTouchedCollider(Vector2 fingerPos)
    {
        Ray ray = Camera.main.ScreenPointToRay(fingerPos);
        for (int i = 0; i < pubColliders.Length; i++)
        {
            RaycastHit rh;
            if (pubColliders[i].Raycast(ray, out rh, Mathf.Infinity))
            {
                return pubColliders[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Follows the touched collider to its PubDisplayPanel, then to that panel's named material in
    /// PubMaterialsManager, then to the material's ad and its current click URL, logging whichever
    /// link is missing.
    /// </summary>
    void OpenWebView()
    {
		if (touchCollider)
		{
			PubDisplayPanel displayPanel = touchCollider.GetComponent<PubDisplayPanel>();
			if (displayPanel) {
				Ad ad = PubMaterialsManager.manager.GetPubMaterial(displayPanel.pubMaterialName).ad;
                
                if (ad != null)
                {
                    string clickUrl = ad.currAdInfo.adClickUrl;

					if (!string.IsNullOrEmpty(clickUrl))
                    {
                    	Application.OpenURL(clickUrl);
					}
                    else
                    {
                        Debug.Log("NO clickURL");
                    }
				}
                else
                {
                    Debug.Log("NO ad");
                }
			}
            else
            {
                Debug.Log("NO disableRendererIfTextureNotPresent");
            }
		}
    }

    void Update()
    {
        if ( pubColliders == null ) return;

        if ( Input.touchCount == 1 ) 
        {
            if ( Input.touches[0].phase == TouchPhase.Began ) 
            {    
                touchCollider = FindTouchedCollider( Input.touches[0].position );
                if ( touchCollider != null ) 
                {    
                    fingerId = Input.touches[0].fingerId;
                    touchStartTime = Time.time;
                }
                else
                    fingerId = -1;
            }
            else if (Input.touches[0].phase == TouchPhase.Ended)
            {
                // Requires the same finger, the same collider under the release point and less
                // than 0.5 seconds since the touch began; any other release just clears the tap.
                if ( Input.touches[0].fingerId == fingerId && touchCollider != null && touchCollider == FindTouchedCollider( Input.touches[0].position ) && Time.time - touchStartTime < 0.5f )  
                {
                    Debug.Log ("OPEN WEB VIEW " + Time.time );
                    OpenWebView();
                    fingerId = -1;
                    touchCollider = null;
                }
                else
                {
                    fingerId = -1;
                    touchCollider = null;
                }
            }
        }
        else 
        {     
            // Zero touches or several touches cancel any tap in progress.
            fingerId = -1;
            touchCollider = null;
        }
    }
}
