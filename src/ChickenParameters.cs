/*
 * The run-tuning record. Every value is read through ChickenParameters.manager; speedMultiplier is
 * the only one written during a run (GameManager.Update). Speeds are in units per second for a
 * chicken about one unit tall. ChickenParametersVariables.Init overwrites the values that the current
 * species' gameplay setup gives.
 */
using UnityEngine;

public class ChickenParameters : MonoBehaviour
{
	public static ChickenParameters manager;

	// horizontal speed
	public float horizontalNormalSpeed = 6f;
	public float maxSpeedForChicken = 10f;
	public float timeBeforeMaintainTouchSpeedUpChicken = 0.2f;
	public float chickenAcceleration = 2f;
	public float chickenDeceleration = 4f;
	public float lerpSpeedForSpeedOfChicken = 5f;

	// mud
	public float mudSlowDownSpeedValue = 8f;
	public float mudSlowDownSpeedValueWhenAccelerating = 4f;
	public float mudMinSpeed = 2f;

	// difficulty : speedMultiplier = clamp(startSpeedMultiplier + speedMultiplierSpeedPercentIncrement * elapsedTime / speedMultiplierDistanceStep, 1, GameManager.maxSpeedMultiplier)
	[HideInInspector]
	public float speedMultiplier = 1f;
	public float startSpeedMultiplier = 1f;
	public float speedMultiplierSpeedPercentIncrement = 0.1f;
	public float speedMultiplierDistanceStep = 30f;

	// game over : distances from the camera (in its parent's space)
	public float checkGameOverPeriod = 0.2f;
	public float leftLimitFromCameraForGameOver = 14f;
	public float bottomLimitFromCameraForGameOver = 10f;

	// level generation
	public float patternRefreshPeriod = 0.5f;

	void Awake()
	{
		manager = this;
	}
}
