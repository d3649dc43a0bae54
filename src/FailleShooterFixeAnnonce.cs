/*
 * Scene singleton driven by FailleShooterFixe. It flashes a lightnings object for a timed window,
 * pulses a halo light's intensity as a cosine, and in LateUpdate pins its own position to the
 * followed fault's screen position, clamped at the right edge. Awake sets the static manager.
 */
using UnityEngine;

public class FailleShooterFixeAnnonce : MonoBehaviour 
{
	public static FailleShooterFixeAnnonce	manager;
	
	public GameObject lightnings;
	public Light halo;

	private Transform _transform;
	private float plannedTimeLightningsDesactivation = 0.0f;

	public float haloVariationFrequency = 1.0f;
	public float haloVariationAmplitude;
	public float haloVariationMediumValue = 2.0f;

	private float haloVariationPulsation;
	private float haloIntensityAbscissa;

	//////////////////////////////////////////////////
	
	FailleShooterFixe lastCaller;
	FailleShooterFixe target;
	
	//////////////////////////////////////////////////

	void Awake()
	{
		manager = this;

		_transform = transform;

		// Angular frequency 2πf: a frequency of 1 gives one full intensity cycle per second.
		haloVariationPulsation = haloVariationFrequency * 2.0f * Mathf.PI;
	}

	void Update()
	{
		if (Time.time > plannedTimeLightningsDesactivation)
		{
			lightnings.SetActive(false);
		}

		// Halo variation
		if (halo.enabled == true)
		{
			haloIntensityAbscissa += Time.deltaTime;

			// Oscillates between medium minus and plus amplitude; with medium 2 and amplitude 1,
			// it ranges from 1 to 3.
			halo.intensity = haloVariationMediumValue + haloVariationAmplitude * Mathf.Cos(haloVariationPulsation * haloIntensityAbscissa);
		}
	}

	public void LateUpdate()
	{
		if (target != null)
		{
			Vector3 positionInViewport = GameManager.manager.chickenCamera._camera.WorldToViewportPoint(lastCaller.failleTransform.position);
			// Clamps viewport x to 1, so the annonce stays at the right screen edge while the
			// fault is still off-screen to the right.
			positionInViewport.x = Mathf.Min(positionInViewport.x, 1.0f);
			_transform.position = GameManager.manager.chickenCamera._camera.ViewportToWorldPoint(positionInViewport);
		}
	}

	public void Follow(FailleShooterFixe newTarget)
	{
		target = newTarget;
	}
	
	public void StopFollow(FailleShooterFixe oldTarget)
	{
		if (target == oldTarget)
		{
			Hide();

			target = null;
		}
	}
	
	public void ShowLightningsForSecondes(float duration)
	{
		lightnings.SetActive(true);

		// Max keeps a shorter new request from cutting an earlier, longer window short.
		plannedTimeLightningsDesactivation = Mathf.Max(Time.time + duration, plannedTimeLightningsDesactivation);
	}
	
	public void ShowHalo(FailleShooterFixe caller)
	{
		// Pulse phase restarts only for a new caller; repeat calls from the same fault keep the
		// current phase.
		if (caller != lastCaller)
		{
			lastCaller = caller;

			haloIntensityAbscissa = 0.0f;
			halo.enabled = true;
		}
	}
	
	public void HideHalo(FailleShooterFixe caller)
	{
		if (caller == lastCaller)
		{
			halo.intensity = 0.0f;
			halo.enabled = false;

			lastCaller = null;
		}
	}

	/// <summary>
	/// Clears halo, caller and lightnings but not target; StopFollow clears target after calling
	/// this.
	/// </summary>
	public void Hide()
	{
		halo.intensity = 0.0f;
		halo.enabled = false;

		lastCaller = null;

		lightnings.SetActive(false);
	}
}
