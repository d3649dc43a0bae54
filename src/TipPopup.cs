/*
 * Shows one Tip as a sliding popup. Start fills in the text and the optional icon from tip.
 * Animate then slides the popup in from an offset, holds it, slides it back and destroys it. The
 * hold time counts only while Menu allows tip popups, and Update hides the renderers and collider
 * whenever it does not. OnDestroy tells TipsManager, which schedules the next tip, and frees the
 * icon material created in Start.
 */
using UnityEngine;
using System.Collections;

public class TipPopup : MonoBehaviour {

	public static TipPopup manager;

	public float textMaxWidthNoIcon;
	public float textMaxWidthIcon;

	[HideInInspector]
	public Tip tip;	
	// UI components
	public PackedSprite sprIcone;
	public SpriteText sprTxtText;
	
	// inOut properties
	public float durationInOut;	
	[HideInInspector]
	public float durationStay;	
	public Vector3 offsetStartPos;
	public Vector3 targetViewportPos;
	private Vector3 startPos;
	private Vector3 targetPos;
	
	private Camera cameraGUI;

	public MeshRenderer[] meshRenderers;
	public BoxCollider boxCollider;

	private void Awake() {

		if (!manager) {
			manager = this;
			DontDestroyOnLoad(gameObject);
		}
		else
			Destroy(gameObject);
	}

	private IEnumerator Animate() {
		
		// The popup stays at its prefab position for half a second before the slide begins.
		yield return new WaitForSeconds( 0.5f );
		
		if (!cameraGUI) {
			cameraGUI = GameObject.Find("CameraGUI").camera;
		}
		
		// targetViewportPos is in viewport units (0 to 1 across the screen, z being the distance
		// from the camera), and startPos is that point shifted by offsetStartPos.
		targetPos = cameraGUI.ViewportToWorldPoint(targetViewportPos);
		startPos = targetPos  + offsetStartPos;
		
		transform.position = startPos;
		
		float elapsedTime = 0.0f;
		while (elapsedTime < durationInOut) {
			
			// k runs from 0 toward 1, e.g. 0.25 after a quarter of durationInOut; the loop exits
			// before reaching 1, so the exact end position is set after it.
			float k = elapsedTime / durationInOut;
			transform.position = Vector3.Lerp( startPos, targetPos , k );
			elapsedTime += Time.deltaTime;
			
			yield return null;
		}
		transform.position = targetPos;
		
		elapsedTime = 0.0f;
		while (elapsedTime < durationStay ) {
			
			// Time accrues only while display is true, so a hidden popup keeps waiting without
			// limit.
			elapsedTime += display ? Time.deltaTime : 0.0f;
			yield return null;
		}
		
		elapsedTime = 0.0f;
		while (elapsedTime < durationInOut) {
			
			float k = elapsedTime / durationInOut;
			transform.position = Vector3.Lerp( targetPos, startPos, k );
			elapsedTime += Time.deltaTime;
			
			yield return null;
		}
		transform.position = startPos;
		
		Destroy( gameObject );
		
	}

	private Material iconMaterial;

	private void OnDestroy() {
		if (TipsManager.manager)
			TipsManager.manager.TipPopupHasBeenDestroyed( tip );
		// Frees the per-popup material copy made in Start.
		Destroy( iconMaterial );
	}

	// Use this for initialization
	void Start () {
		
		if (tip == null) {
			Destroy(gameObject);
			return;
		}
		
		durationStay = tip.durationStay;
		
		if (!tip.icone) {
			// Without an icon the icon sprite is removed and the text gets the no-icon width.
			DestroyImmediate( sprIcone.gameObject );
			sprTxtText.maxWidth = textMaxWidthNoIcon;
		} else {
			// sprIcone might be use before delegate loaded so reseting Uvs first
			sprIcone.SetUVs( new Rect(0.0f, 0.0f, 1.0f, 1.0f));
			// Copies the shared material so that setting the icon texture leaves other users of
			// that material unchanged.
			iconMaterial = new Material( sprIcone.renderer.sharedMaterial );
			iconMaterial.mainTexture = tip.icone;
			sprIcone.renderer.material = iconMaterial;
			sprTxtText.maxWidth = textMaxWidthIcon;
		}
		
		sprTxtText.Text = LANG.manager.TEXT(tip.textLANGCode);
		StartCoroutine(Animate());
	}

	private void TipHasBeenHit() {
		if (display) {
			// Taps count only while the popup is visible.
			TipsManager.manager.TipPopupHasBeenHit( tip );
		}
	}

	private bool display {
		get {
			return (Menu.manager && Menu.manager.canDisplayTipPopup);
		}
	}

	private void Update() {

		// The property is read once per frame and applied to every listed renderer and to the
		// collider.
		bool display = this.display;
		foreach (MeshRenderer meshRenderer in meshRenderers) {
			if (meshRenderer)
				meshRenderer.enabled = display;
		}

		// The collider is looked up among the children only when none is assigned.
		if (!boxCollider)
			boxCollider = GetComponentInChildren<BoxCollider>();
		if (boxCollider)
			boxCollider.enabled = display;
	}
}
