/*
 * Pooled effect that, on activation, restarts its particle system and, when sounds are on, plays a
 * random power-up destruction clip, then hands itself back to the pool once the particles have
 * died and the clip has finished.
 */
using UnityEngine;
using System.Collections;

public class AutodestructibleParticleSystemWithSoundForPowerUpDestruction : PoolableObject
{
	public AudioSource	audioSource ;
	
	protected	ParticleSystem _particleSystem ;



	#region PoolableObject implementation
	
	public override void Init( string __gameObjectReferencedName )
	{
		base.Init(__gameObjectReferencedName);
		
		// Cached in Init, so Init must run before Activate or Desactivate use it.
		_particleSystem = particleSystem ;
	}
	
	public override void Activate()
	{
		base.Activate();
		
		StartCoroutine("PlayParticleSystemAndWaitForItsDeath");
		
		
		if(OptionsManager.manager != null && OptionsManager.manager.isSoundsOn)
		{
			audioSource.clip = SoundLibraryForMainGame.manager.powerUp_destruction.GetRandomClip();
			audioSource.Play();
		}
		
	}
	
	public override void Desactivate()
	{
		// Stopping the coroutine, particles and sound leaves a reused object with no leftover
		// playback.
		StopCoroutine("PlayParticleSystemAndWaitForItsDeath");
		_particleSystem.Stop(true);
		
		audioSource.Stop();
		
		
		base.Desactivate();
	}
	
	#endregion
	
	#region Particle System
	
	protected	IEnumerator	PlayParticleSystemAndWaitForItsDeath()
	{
		_particleSystem.Stop(true);
		_particleSystem.Clear(true);
		
		yield return null;	yield return null;
		
		// After clearing and waiting two frames, the system is advanced from a restart by a tiny
		// step and then played.
		_particleSystem.Simulate(0.005f, true, true);
		_particleSystem.Play(true);
		
		while(_particleSystem.IsAlive(true))
		{
			yield return null;
		}
		
		while(audioSource.isPlaying)
		{
			yield return null;
		}
		
		GameObjectPoolManager.manager.DestroyGameObject(_gameObject);
	}
	
	#endregion
}
