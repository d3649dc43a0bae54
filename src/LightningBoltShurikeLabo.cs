/*
 * Draws a flickering lightning bolt as a line of particles from this object to target, bent by
 * Perlin noise and an upward arc. Start emits a fixed set of particles once, and Update
 * repositions them every frame. A repeating coroutine sets display, which Update copies to the
 * renderer to show or hide the bolt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LightningBoltShurikeLabo : MonoBehaviour
{
	public int zigs = 150;
	public float speed = 1f;
	public float noiseScale = 1f;
	public float sinScale = 2f;
	public Transform target;

	Perlin noise;
	ParticleSystem.Particle[] particles;
	int particlesNumber;
	Transform _transform;
	ParticleSystem _particleSystem;

	
	public float durationBlink;
	public float speedBlink;
	
	public float durationOn;
	public float durationOff;
	
	bool display;
	void Start()
	{
		_transform = transform;
		_particleSystem = particleSystem;
		particles = new ParticleSystem.Particle[zigs];
		_particleSystem.enableEmission = false;
		// Emission is off, so these zigs particles are the only ones; Update keeps moving them
		// instead of spawning new ones.
		_particleSystem.Emit (zigs);
		
		
		
		StartCoroutine (SetDisplayCoRoutine ());
	}
	
	IEnumerator SetDisplayCoRoutine ()
	{
		yield return new WaitForSeconds (Random.value*2);
		
		float elapsedTime = 0;
		
		while (elapsedTime < durationOn)
		{
			if (elapsedTime < durationBlink)
			{
				// Shows the bolt while the sine is positive. With speedBlink 20, each on or off
				// spell lasts about 0.157 seconds, so the bolt blinks at the start and end of the
				// on phase.
				display = Mathf.Sin (elapsedTime*speedBlink) > 0;
			}
			else if (elapsedTime < durationOn - durationBlink)
			{
				display = true;
			}
			else
			{
				display = Mathf.Sin ((elapsedTime-(durationOn - durationBlink))*speedBlink) > 0;
			}
			
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		
		display = false;
		
		elapsedTime = 0;
		
		while (elapsedTime < durationOff)
		{
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		
		// Starts a fresh cycle, which waits a new random delay of up to two seconds.
		StartCoroutine (SetDisplayCoRoutine ());
	}
	
	
	void Update()
	{
		if (noise == null) noise = new Perlin();
		
		
		particlesNumber = _particleSystem.GetParticles (particles);

		float timex = Time.time * speed * 0.1365143f;
		float timey = Time.time * speed * 1.21688f;
		float timez = Time.time * speed * 2.5564f;
		for (int i=0; i<particlesNumber; i++)
		{
			
			float lerp = (float)(i) / (particlesNumber-1);
			
			Vector3 _position = Vector3.Lerp(_transform.position, target.position, lerp);
			
			Vector3 vector = noiseScale * new Vector3(
				noise.Noise((timex + _position.x), (timex + _position.y), (timex + _position.z)), 
				noise.Noise((timey + _position.x), (timey + _position.y), (timey + _position.z)), 
				noise.Noise((timez + _position.x), (timez + _position.y), (timez + _position.z))) + sinScale * new Vector3(0, Mathf.Sin(lerp *Mathf.PI), 0);
			
			
			
			// 4*lerp*(1-lerp) is 0 at both ends and 1 at lerp 0.5, so the bolt stays pinned to
			// this transform and target and bends most in the middle.
			_position += vector * 4 * lerp * (1-lerp);
			
			
			particles[i].position = _position;
			particles[i].color = Color.white;
			particles[i].lifetime = 1f;
		}
		
		_particleSystem.SetParticles (particles, particlesNumber);
		
		
		_particleSystem.renderer.enabled = display;
	}
}
