/*
 * Shows an achievement popup that survives scene loads. Each time the object is enabled, it waits,
 * slides in from an offset to a spot on the GUI camera, stays, slides back, and then disables
 * itself. It then asks MissionsManager to display the next popup. Every frame, its renderers are
 * shown or hidden by a Menu flag.
 */
using UnityEngine;
using System.Collections;

public class PopupAchievement : MonoBehaviour {

	public float durationInOut;

	public float durationStay;

	public Vector3 offsetStartPos;

	public Vector3 targetViewportPos;
	

	Vector3 startPos;

	Vector3 targetPos;

	public SpriteText sprTxtText1;
	
	public SpriteText sprTxtText2;
	
	Camera cameraGUI;

	public PackedSprite sprIconeCheck;

	public PackedSprite sprIconeSet;
	
	public MeshRenderer[] meshRenderers; 
	

	public void SetText(string text) {
		sprTxtText2.Text = text;
	}
	
	IEnumerator Animate() {
	

		yield return new WaitForSeconds(0.5f);
		
		// Holds the slide until MissionsManager allows popups to animate.
		while(!MissionsManager.manager.canAnimatePopup) {
			yield return null;
		}
	
		if (!cameraGUI) {
			cameraGUI = GameObject.Find("CameraGUI").camera;
		}

		// The target is given in viewport space and turned into a world point, so it stays in the
		// same place on screen whatever the screen size.
		targetPos = cameraGUI.ViewportToWorldPoint(targetViewportPos);

		startPos = targetPos + offsetStartPos;
		
		transform.position = startPos;
	
		float elapsedTime = 0;
		while(elapsedTime < durationInOut) {
			// With durationInOut 0.5 and 0.25 s elapsed, k is 0.5, so the popup is halfway along.
			float k = elapsedTime / durationInOut;
			transform.position = Vector3.Lerp(startPos, targetPos, k);
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		// Snaps to the end point, because the last loop step stops with k below 1.
		transform.position = targetPos;
		
		
	
		yield return new WaitForSeconds(durationStay);
		
		elapsedTime = 0;
		while(elapsedTime < durationInOut) {
			float k = elapsedTime / durationInOut;
			transform.position = Vector3.Lerp(targetPos, startPos, k);
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		transform.position = startPos;
	
		// Disabling the object ends this run; enabling it again starts Animate anew through
		// OnEnable.
		gameObject.SetActive(false);
	
		MissionsManager.manager.SendMessage("DisplayPopup");
	}

	void Awake() {
	   DontDestroyOnLoad(gameObject);
    }
	
	
	void OnEnable() {
		StartCoroutine(Animate());
	}
	
	void Update() {
	
		// With no Menu in the scene, the popup is always displayed.
		bool display = (!Menu.manager || Menu.manager.canDisplayMissionPopup);
		// show or hide (for nice fade-in)
		foreach(MeshRenderer meshRenderer in meshRenderers) {
			if (meshRenderer) {
				meshRenderer.enabled = display;
			}
			
		}
	}

}
