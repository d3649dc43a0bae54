/*
 * Draws a lightning bolt as a fixed set of particles laid from this object toward target and
 * displaced each frame by Perlin noise sampled at time-shifted positions.
 */
using UnityEngine;

public class LightningBoltShuriken : MonoBehaviour
{
	public int zigs = 100;
	public float speed = 1f;
	public float scale = 1f;
	public Transform target;

	Perlin noise;
	float oneOverZigs;
	ParticleSystem.Particle[] particles;
	int particlesNumber;
	Transform _transform;
	ParticleSystem _particleSystem;
	
	void Start()
	{
		_transform = transform;
		_particleSystem = particleSystem;
		particles = new ParticleSystem.Particle[zigs];
		oneOverZigs = 1.0f / zigs;
		_particleSystem.enableEmission = false;
		_particleSystem.Emit (zigs);
	}
	
	void Update()
	{
		if (noise == null) noise = new Perlin();
		
		
		particlesNumber = _particleSystem.GetParticles (particles);

		// Each axis scales time by a different factor, so the three noise components drift at
		// different rates.
		float timex = Time.time * speed * 0.1365143f;
		float timey = Time.time * speed * 1.21688f;
		float timez = Time.time * speed * 2.5564f;
		for (int i=0; i<particlesNumber; i++)
		{
			// Steps run from 0 to (zigs-1)/zigs, so the last particle stops one step short of
			// target.
			Vector3 position = Vector3.Lerp(_transform.position, target.position, oneOverZigs * i);
			Vector3 vector = new Vector3(
				noise.Noise((timex + position.x), (timex + position.y), (timex + position.z)), 
				noise.Noise((timey + position.x), (timey + position.y), (timey + position.z)), 
				noise.Noise((timez + position.x), (timez + position.y), (timez + position.z)));
			
			// Displacement grows with the step fraction: zero at the source and nearly full scale
			// at the far end.
			position += vector * scale * (i*oneOverZigs);
			particles[i].position = position;
			particles[i].color = Color.white;
			particles[i].lifetime = 1f;
		}
		
		_particleSystem.SetParticles (particles, particlesNumber);
		
	}
}
