/*
 * Opens the missions popup. On start it instantiates the paper-block prefab under
 * paperBlockPosition with zero local position and rotation and unit scale, then moves it and its
 * children to the named layer. Back and Home are passed on to Menu.manager, and OK destroys the
 * popup.
 */
using UnityEngine;

public class MissionsPopup : MonoBehaviour {

	public static MissionsPopup manager;

	public Transform paperBlockPosition;

	public string paperBlockLayerName = "Default";


	void Awake() {
		// The static reference points to whichever instance woke last.
		manager = this;
	}

	// Use this for initialization
	void Start () {
	
		GameObject goPaperBlock = Instantiate(PrefabsManager.manager.GetPrefab("MISSIONS_PAPERBLOCK")) as GameObject;
		goPaperBlock.transform.parent = paperBlockPosition;
		goPaperBlock.transform.localPosition = Vector3.zero;
		goPaperBlock.transform.localEulerAngles = Vector3.zero;
		goPaperBlock.transform.localScale = Vector3.one;
		
		Tools.SetLayerRecursive(goPaperBlock.transform, LayerMask.NameToLayer(paperBlockLayerName));
	}
	
	
	void BackButtonHasBeenHit() {
		Menu.manager.SendMessage("BackButtonHasBeenHit");
	}
	
	
	void HomeButtonHasBeenHit() {
		Menu.manager.SendMessage("HomeButtonHasBeenHit");
	}
	
	void OkButtonHasBeenHit() {
		Destroy(gameObject);
	}

}
