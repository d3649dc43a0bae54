/*
 * Records, once per pool activation, that the chicken's trigger collider has entered the
 * announcement trigger: Init subscribes to the trigger, Activate clears the flag, and the handler
 * sets it on the first matching entry only.
 */
using UnityEngine;

public class DiplodocusAnnonce : PoolableObject {

	// Annonce
	public 	 ColliderMessageDelegate		annonceTrigger;
	private	 bool							annonceTriggered;
	public	 float							animationSpeedRelativeToMaxChickenSpeed	= 1;

	// -------------- PoolableObject functions and delegates

	public override void Init(string __gameObjectReferencedName) {
		base.Init(__gameObjectReferencedName);

		// Trigger
		if (annonceTrigger == null) {
			Debug.LogError("DiplodocusAnnonce has no annonceTrigger");
		} else {
			annonceTrigger.onTriggerEnterDelegate += OnAnnonceTriggerEnter;
		}
	}

	public override void Activate() {
		base.Activate();
		annonceTriggered = false;
	}

	public override void Desactivate() {
		base.Desactivate();
	}

	// -------------- Gameplay management

	private void OnAnnonceTriggerEnter(Collider other) {
		if (!annonceTriggered && other == GameManager.manager.chickenTriggerCollider) {
			annonceTriggered = true;
		}
	}
}
