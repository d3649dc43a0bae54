/*
 * Pooled particle effect that, on activation, restarts its particle system from a cleared state
 * and hands its game object back to the pool once no particles remain alive. Deactivation stops
 * both the coroutine and the emission.
 */
using UnityEngine; 
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class AutoDestructibleParticleSystem : PoolableObject
{
	//Cache db particle system pour boost
	protected ParticleSystem _particleSystem;

	public override void Init(string __gameObjectReferencedName)
	{
		base.Init(__gameObjectReferencedName);

		// RequireComponent guarantees a ParticleSystem on this object, and the reference is cached
		// once at pool setup.
		_particleSystem = particleSystem;
	}

	public override void Activate() 
	{
		base.Activate();
		// The coroutine is started by name so that Desactivate can stop it with the same string;
		// renaming the method breaks both calls.
		base.StartCoroutine("PlayParticleSystemAndWaitForItsDeath");
	}

	public override void Desactivate() 
	{
		base.StopCoroutine("PlayParticleSystemAndWaitForItsDeath");

		//On coupe le ps (sans destroy, juste il redeviendra active quand il repassera dans le poll)
		_particleSystem.Stop(true);

		base.Desactivate();
	}

	protected IEnumerator PlayParticleSystemAndWaitForItsDeath()
	{
		//enforce stop
		_particleSystem.Stop(true);

		//Clear all the particles currently alive before reactivating the system
		_particleSystem.Clear(true);

		//needed to replay the particle system properly
		yield return null;

		yield return null;

		//There is a time pass, between GetGameObjectFromPool, Instantiate, and actually calling this function, so we will simulate the time past in the particle FX
		_particleSystem.Simulate(0.005f, true, true);

		//Play the particles
		_particleSystem.Play(true);

		//on attend que ce soit fini
		while (_particleSystem.IsAlive(true))
		{
			yield return null;
		}

		//on détruit l'objet, or rather,
		//on repasse cet objet dans le pool
		GameObjectPoolManager.manager.DestroyGameObject(_gameObject);
	}
}
