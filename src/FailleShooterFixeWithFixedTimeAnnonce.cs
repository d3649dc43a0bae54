/*
 * Provides one announcement shared by the faille shooters through the static manager field, which
 * Awake sets. Shooters ask it to follow them, flash the lightnings and pulse the halo. Each frame,
 * Update applies the lightning deadline and the halo intensity, and LateUpdate sets the screen
 * position.
 */
using UnityEngine;

public class FailleShooterFixeWithFixedTimeAnnonce : MonoBehaviour
{
	public static FailleShooterFixeWithFixedTimeAnnonce manager;

	public GameObject lightnings;

	public Light halo;

	public float haloVariationFrequency = 1f;

	public float haloVariationMediumValue = 2f;

	public float haloVariationAmplitude;

	private Transform _transform;

	private float plannedTimeLightningsDesactivation;

	private float haloVariationPulsation;

	private float haloIntensityAbscissa;

	private FailleShooterFixeWithFixedTime lastCallerWithFixedTime;

	private FailleShooterFixeWithFixedTime targetWithFixedTime;

	private void Awake()
	{
		manager = this;
		_transform = transform;
		// The angular frequency 2πf is computed once in Awake, so later changes to
		// haloVariationFrequency have no effect.
		haloVariationPulsation = haloVariationFrequency * 2f * Mathf.PI;
	}

	private void Update()
	{
		if (Time.time > plannedTimeLightningsDesactivation)
		{
			lightnings.SetActive(false);
		}
		if (halo.enabled)
		{
			haloIntensityAbscissa += Time.deltaTime;
			// A cosine around the medium value. For example, medium 2, amplitude 0.5 and frequency
			// 1 swing between 2.5 and 1.5 once per second.
			halo.intensity = haloVariationMediumValue + haloVariationAmplitude * Mathf.Cos(haloVariationPulsation * haloIntensityAbscissa);
		}
	}

	public void LateUpdate()
	{
		if (targetWithFixedTime != null)
		{
			Vector3 positionInViewport = GameManager.manager.chickenCamera._camera.WorldToViewportPoint(lastCallerWithFixedTime.failleTransform.position);
			// Clamping x to 1 keeps the announcement at the right edge of the view while the
			// faille is still off-screen to the right.
			positionInViewport.x = Mathf.Min(positionInViewport.x, 1f);
			_transform.position = GameManager.manager.chickenCamera._camera.ViewportToWorldPoint(positionInViewport);
		}
	}

	public void FollowWithFixedTime(FailleShooterFixeWithFixedTime newTarget)
	{
		targetWithFixedTime = newTarget;
	}

	public void StopFollowWithFixedTime(FailleShooterFixeWithFixedTime oldTarget)
	{
		if (targetWithFixedTime == oldTarget)
		{
			Hide();
			targetWithFixedTime = null;
		}
	}

	public void ShowLightningsForSecondes(float duration)
	{
		lightnings.SetActive(true);
		// Taking the max keeps the later deadline, so a shorter request never cuts an ongoing
		// flash short.
		plannedTimeLightningsDesactivation = Mathf.Max(Time.time + duration, plannedTimeLightningsDesactivation);
	}

	public void ShowHaloWithFixedTime(FailleShooterFixeWithFixedTime caller)
	{
		// A repeated call from the same caller keeps the current wave phase instead of restarting
		// it.
		if (caller != lastCallerWithFixedTime)
		{
			lastCallerWithFixedTime = caller;
			haloIntensityAbscissa = 0f;
			halo.enabled = true;
		}
	}

	public void HideHaloWithFixedTime(FailleShooterFixeWithFixedTime caller)
	{
		if (caller == lastCallerWithFixedTime)
		{
			halo.intensity = 0f;
			halo.enabled = false;
			lastCallerWithFixedTime = null;
		}
	}

	public void Hide()
	{
		halo.intensity = 0f;
		halo.enabled = false;
		lastCallerWithFixedTime = null;
		lightnings.SetActive(false);
	}
}
