/*
 * One ground piece of a CollapsingElementChain, handed out by the pool under the chain; its
 * renderers take the current environment's ground material as any GroundForEnvironment.
 * The chain sets propagationSpeedOffset, fallingSpeed and fallingDistance from the pattern
 * parameters, and starts the next piece length / (propagation speed) seconds after this one.
 * StartCollapse makes the piece go down by fallingDistance at fallingSpeed (units per second);
 * Burst(force) is the jolt given to the first pieces when the chicken enters the chain : burstTransform
 * (the visual part) goes up by force * burstHeightPerForce and back down in burstDuration seconds.
 */
using UnityEngine;
using System.Collections;

public class CollapsingElement : GroundForEnvironment
{
	// extent of the piece along x
	public float length = 1f;

	[HideInInspector]
	public float propagationSpeedOffset;
	[HideInInspector]
	public float fallingSpeed;
	[HideInInspector]
	public float fallingDistance;

	public Transform burstTransform;
	public float burstHeightPerForce = 0.01f;
	public float burstDuration = 0.3f;
	private bool bursting;
	private Vector3 burstStartLocalPosition;

	public override void Desactivate()
	{
		StopCoroutine("Collapse_Coroutine");
		StopBurst();
		base.Desactivate();
	}

	public void StartCollapse()
	{
		StopBurst();
		StartCoroutine("Collapse_Coroutine");
	}

	IEnumerator Collapse_Coroutine()
	{
		float fallenDistance = 0;
		while (fallenDistance < fallingDistance)
		{
			float step = Mathf.Min(fallingSpeed * Time.deltaTime, fallingDistance - fallenDistance);
			fallenDistance += step;
			_transform.localPosition -= Vector3.up * step;
			yield return null;
		}
	}

	public void Burst(int force)
	{
		StopBurst();
		bursting = true;
		burstStartLocalPosition = burstTransform.localPosition;
		StartCoroutine("Burst_Coroutine", force);
	}

	private void StopBurst()
	{
		if (bursting)
		{
			StopCoroutine("Burst_Coroutine");
			burstTransform.localPosition = burstStartLocalPosition;
			bursting = false;
		}
	}

	IEnumerator Burst_Coroutine(int force)
	{
		float height = force * burstHeightPerForce;
		float startTime = Time.time;
		while (Time.time < startTime + burstDuration)
		{
			float completion = Mathf.Clamp01((Time.time - startTime) / burstDuration);
			burstTransform.localPosition = burstStartLocalPosition + Vector3.up * (height * Mathf.Sin(completion * Mathf.PI));
			yield return null;
		}
		burstTransform.localPosition = burstStartLocalPosition;
		bursting = false;
	}

	public static new CollapsingElement GetComponentIn(GameObject go)
	{
		return go.GetComponent<CollapsingElement>();
	}
}
