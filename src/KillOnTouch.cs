/*
 * Reacts to any trigger entry on its collider with three independent checks, each gated by its own
 * flag: killing the chicken (outright or through the armored path), killing a poussin, and
 * destroying a destructible object.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class KillOnTouch : MonoBehaviour
{
	public bool shouldKillPoulet = true;

	public bool shouldKillPoussins;

	public bool shouldDestroyDestructibles = true;

	public bool shouldOnlyDamageArmoredPoulet;

	private Collider __collider;

	public Collider _collider
	{
		get
		{
			if (__collider == null)
			{
				__collider = collider;
			}
			return __collider;
		}
	}

	public void OnTriggerEnter(Collider other)
	{
		if (shouldKillPoulet && other == GameManager.manager.chickenTriggerCollider)
		{
			if (!shouldOnlyDamageArmoredPoulet)
			{
				if (FlurryCustomManager.manager != null)
				{
					FlurryCustomManager.manager.LogChickenDeath("CHICKEN_KILLED_ON_TOUCH", GameManager.manager.distanceReached, ChickenParameters.manager.speedMultiplier, LevelPatternManager.manager.currentLevelPatternName, LevelPatternManager.manager.currentLevelIndex);
				}
				GameManager.manager.KillChickenButNotPoussins();
			}
			else
			{
				// On the armored path, the death is logged only when chickenator_IsActive is
				// false, but the kill call runs either way.
				if (!GameManager.manager.chickenController.chickenator_IsActive && FlurryCustomManager.manager != null)
				{
					FlurryCustomManager.manager.LogChickenDeath("CHICKEN_KILLED_ON_TOUCH", GameManager.manager.distanceReached, ChickenParameters.manager.speedMultiplier, LevelPatternManager.manager.currentLevelPatternName, LevelPatternManager.manager.currentLevelIndex);
				}
				GameManager.manager.KillChickenPossiblyArmoredButNotPoussins();
			}
		}
		if (shouldKillPoussins && LayerLibraryForMainGame.manager.poussinsLayer.Contains(other))
		{
			PoussinsManager.manager.KillPoussin(other.gameObject);
		}
		// Any other object, or a cleared flag, stops here. An object on the destructible layer
		// that has no Destructible component only logs an error.
		if (!shouldDestroyDestructibles || !LayerLibraryForMainGame.manager.destructibleLayer.Contains(other))
		{
			return;
		}
		Destructible destructible = Destructible.GetComponentIn(other.gameObject);
		if (destructible != null)
		{
			destructible.SimulateDestruction();
		}
		else
		{
			Debug.LogError("Try to destroy " + other.gameObject.name + " but has no component Destructible");
		}
	}
}
