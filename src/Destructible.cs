/*
 * Handles a decoration that can remove itself: SimulateDestruction optionally spawns a named
 * particle effect at its position and then returns the object to the pool. It inherits the
 * material adaptation done on LoadParameters.
 */
using UnityEngine;

public class Destructible : DecorationForEnvironment {

	public string nameOfParticleEffectInGameObjectPoolManager=string.Empty;
		
	public virtual void SimulateDestruction()
	{
		// A null or empty name skips the effect, but the object is still returned to the pool.
		if (!string.IsNullOrEmpty(nameOfParticleEffectInGameObjectPoolManager))
		{
			GameObjectPoolManager.manager.CreateNewInstanceOf(nameOfParticleEffectInGameObjectPoolManager , _transform.position);
		}
		GameObjectPoolManager.manager.DestroyGameObject(_gameObject);
	}

	public static Destructible GetComponentIn(GameObject go)
	{
		return go.GetComponent<Destructible>();
	}
}
