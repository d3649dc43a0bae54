/*
 * Popup that shows a localised message through LANG and destroys its own GameObject after a delay;
 * the first instance to wake is kept in the static manager field.
 */
using UnityEngine;

public class StoreKitPurchasePopup : MonoBehaviour {
	
	public static StoreKitPurchasePopup manager;
	
	public SpriteText sprTxtMessage;
	
	#region Unity Awake/Start/Update/Destroy
	private void Awake () {

		if (!manager) {
			manager = this;
		}
	}
	#endregion
	
	#region public methods
	public void SetText( string textLANGCode ) {
		sprTxtMessage.Text = LANG.manager.TEXT( textLANGCode );
	}
	
	public void DestroyPopup( float delay ) {
		Destroy( gameObject, delay );
	}
	#endregion
}
