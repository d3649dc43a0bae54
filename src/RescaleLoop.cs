/*
 * Pulses the object's scale without end: over durationAnimLoop the scale grows to targetScaleCoef
 * times its size at Start and comes back, then stays still for durationPause.
 */
using UnityEngine;
using System.Collections;

public class RescaleLoop : MonoBehaviour
{
	public float durationAnimLoop = 1f;
	public float durationPause = 1f;
	public float targetScaleCoef = 1.1f;

	private Vector3 initialLocalScale;

	IEnumerator Start()
	{
		initialLocalScale = transform.localScale;

		while (true)
		{
			float elapsedTime = 0f;
			while (elapsedTime < durationAnimLoop)
			{
				elapsedTime += Time.deltaTime;
				float t = Mathf.Clamp01(elapsedTime / durationAnimLoop);
				transform.localScale = initialLocalScale * Mathf.Lerp(1f, targetScaleCoef, Mathf.Sin(t * Mathf.PI));
				yield return null;
			}

			transform.localScale = initialLocalScale;
			yield return new WaitForSeconds(durationPause);
		}
	}
}
