/*
 * Shows the tips in the tips list one at a time, in order, looping back to the start. The position
 * is kept in PlayerPrefs so it survives restarts. The first tip appears delayFirstTip seconds
 * after Start, and each later one appears delayNextTips after the previous popup is destroyed.
 * When Menu does not allow tips, DisplayNextTip retries every two seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class TipsManager : MonoBehaviour {
	
	public static TipsManager manager;
	
	public float delayFirstTip;
	public float delayNextTips;

	public List<Tip> tips = new List<Tip>();

	private int tipIndex {
		get {
			if (!PlayerPrefs.HasKey("TIPSMANAGER_TIP_INDEX")) { PlayerPrefs.SetInt("TIPSMANAGER_TIP_INDEX", 0); }
			return PlayerPrefs.GetInt("TIPSMANAGER_TIP_INDEX");
		}
		set {
			PlayerPrefs.SetInt("TIPSMANAGER_TIP_INDEX", value);
		}
	}
	
	// Awake
	private void Awake() {
	
		if (!manager) {
			manager = this;
			DontDestroyOnLoad(gameObject);
		}
		else
			Destroy(gameObject);
	}
	
	private void DisplayTip( Tip tip ) {
		GameObject tipGO = Instantiate( PrefabsManager.manager.GetPrefab("TIP_POPUP") ) as GameObject;
		TipPopup tipPopup = tipGO.GetComponent<TipPopup>();
		tipPopup.tip = tip;
	}
	
	private void DisplayNextTip() {

		if (Menu.manager && Menu.manager.canDisplayTipPopup) {
			// The modulo wraps the saved index, e.g. index 7 with 3 tips shows tips[1].
			DisplayTip( tips[tipIndex % tips.Count] );
			tipIndex++;
		}
		else {
			Invoke("DisplayNextTip", 2.0f);
		}
	}

	public void TipPopupHasBeenDestroyed( Tip tip ) {
		Invoke("DisplayNextTip", delayNextTips);
	}

	public void TipPopupHasBeenHit( Tip tip ) {
		if (!string.IsNullOrEmpty(tip.methodToInvoke) && Menu.manager) {
			Menu.manager.SendMessage( tip.methodToInvoke );
		}
	}
	
	// Use this for initialization
	void Start () {
		Invoke("DisplayNextTip", delayFirstTip);
	}
}
