/*
 * The game camera rig (_transform, with the Camera _camera on it or under it).
 * neutralPositionPlaceholder, a child of the rig, marks where the chicken stands in the view.
 * Modes :
 * - STATIC : the rig does not move by itself;
 * - FOLLOWING_CHICKEN : the rig's x eases towards the chicken's x plus the rig-to-placeholder offset,
 *   never slower than minimumSpeedRelativeToNormalSpeed * horizontalNormalSpeed, so a chicken that
 *   is blocked falls behind and leaves the view on the left (GameManager.CheckGameOver);
 * - WAITING_FOR_RESPAWN : the rig moves (height back to its original one) until the placeholder is
 *   on the next neutral pattern (LevelPatternManager.nextNeutralPatternPosition) plus
 *   respawnMarginOnNeutralPattern, then raises onCameraMovementHasEnded;
 * - USING_HEADSTART : the rig moves in headstartMovementDuration seconds until the placeholder is at
 *   GameManager.headstart_PositionPlanned, easeCompletionBasedOnDistanceForHeadStart telling the
 *   part of the way done (0..1), then raises onCameraHeadstartMovementHasEnded.
 * Shaking adds a random offset that fades out (StartShaking for shakeDuration, StartDiploStepShaking
 * for the shorter diplodocus step), removed before each move so it never drifts the rig.
 */
using UnityEngine;

public class ChickenCamera : MonoBehaviour
{
	public enum Mode
	{
		STATIC,
		FOLLOWING_CHICKEN,
		USING_HEADSTART,
		WAITING_FOR_RESPAWN
	}

	public delegate void OnCameraMovementHasEnded();
	public event OnCameraMovementHasEnded onCameraMovementHasEnded;
	public event OnCameraMovementHasEnded onCameraHeadstartMovementHasEnded;

	public Camera _camera;
	[HideInInspector]
	public Transform _transform;
	public Transform neutralPositionPlaceholder;

	// plays the chicken's shout on the end game screen (HUDManager)
	public AudioSourceHelper endGameScreen_Ash_ChickenShout;

	// following
	public float followLerpSpeed = 10f;
	public float minimumSpeedRelativeToNormalSpeed = 0.5f;

	// respawn
	public float respawnMoveSpeed = 20f;
	public float respawnMarginOnNeutralPattern = 2f;

	// headstart
	public float headstartMovementDuration = 3f;
	[HideInInspector]
	public float easeCompletionBasedOnDistanceForHeadStart;

	// shaking
	public float shakeAmplitude = 0.3f;
	public float shakeDuration = 1.5f;
	public float diploStepShakeAmplitude = 0.5f;
	public float diploStepShakeDuration = 0.4f;

	private Mode mode;

	private Vector3 originalPosition;
	private Vector3 moveStartPosition;
	private Vector3 moveEndPosition;
	private float moveStartTime;
	private float moveDuration;

	private Vector3 currentShakeOffset;
	private float shakeCurrentAmplitude;
	private float shakeStartTime;
	private float shakeEndTime;

	void Awake()
	{
		_transform = transform;
	}

	public void Init()
	{
		originalPosition = _transform.position;
		currentShakeOffset = Vector3.zero;
		shakeEndTime = 0;
		easeCompletionBasedOnDistanceForHeadStart = 0;
		mode = Mode.STATIC;
	}

	// x offset from the chicken (standing on the placeholder) to the rig
	private float neutralOffsetX
	{
		get { return _transform.position.x - neutralPositionPlaceholder.position.x; }
	}

	public void ChangeMode(Mode newMode)
	{
		mode = newMode;

		if (mode == Mode.WAITING_FOR_RESPAWN)
		{
			// a pattern's start position is local to the patterns' parent
			Vector3 neutralPatternPosition = LevelPatternManager.manager.patternInstancesParent.TransformPoint(LevelPatternManager.manager.nextNeutralPatternPosition);
			StartMove(neutralPatternPosition.x + respawnMarginOnNeutralPattern);
			moveDuration = Vector3.Distance(moveStartPosition, moveEndPosition) / respawnMoveSpeed;
		}
		else if (mode == Mode.USING_HEADSTART)
		{
			StartMove(GameManager.manager.headstart_PositionPlanned.x);
			moveDuration = headstartMovementDuration;
			easeCompletionBasedOnDistanceForHeadStart = 0;
		}
	}

	// the rig without its shake moves, back to its original height, until the placeholder is at placeholderX
	private void StartMove(float placeholderX)
	{
		moveStartPosition = _transform.position - currentShakeOffset;
		moveEndPosition = new Vector3(placeholderX + neutralOffsetX, originalPosition.y, moveStartPosition.z);
		moveStartTime = Time.time;
	}

	void LateUpdate()
	{
		if (Time.deltaTime <= 0)
			return;

		// the move works on the rig without its shake
		_transform.position -= currentShakeOffset;

		switch (mode)
		{
		case Mode.FOLLOWING_CHICKEN:
			UpdateFollowingChicken();
			break;

		case Mode.WAITING_FOR_RESPAWN:
			if (UpdateMove() >= 1f)
			{
				mode = Mode.STATIC;
				if (onCameraMovementHasEnded != null)
				{
					onCameraMovementHasEnded();
				}
			}
			break;

		case Mode.USING_HEADSTART:
			easeCompletionBasedOnDistanceForHeadStart = UpdateMove();
			if (easeCompletionBasedOnDistanceForHeadStart >= 1f)
			{
				mode = Mode.STATIC;
				if (onCameraHeadstartMovementHasEnded != null)
				{
					onCameraHeadstartMovementHasEnded();
				}
			}
			break;
		}

		UpdateShaking();
		_transform.position += currentShakeOffset;
	}

	private void UpdateFollowingChicken()
	{
		Vector3 position = _transform.position;
		float targetX = GameManager.manager.pouletTransform.position.x + neutralOffsetX;
		float minimumX = position.x + ChickenParameters.manager.horizontalNormalSpeed * minimumSpeedRelativeToNormalSpeed * Time.deltaTime;

		position.x = Mathf.Max(Mathf.Lerp(position.x, targetX, Mathf.Clamp01(followLerpSpeed * Time.deltaTime)), minimumX);
		_transform.position = position;
	}

	// eased move from moveStartPosition to moveEndPosition; returns its eased completion, 1 at the end
	private float UpdateMove()
	{
		float completion = Easing.Linear.easeInOut(Mathf.Clamp01((moveDuration > 0) ? (Time.time - moveStartTime) / moveDuration : 1f));
		_transform.position = Vector3.Lerp(moveStartPosition, moveEndPosition, completion);
		return completion;
	}

	public void StartShaking()
	{
		StartShakingWith(shakeAmplitude, shakeDuration);
	}

	public void StartDiploStepShaking()
	{
		StartShakingWith(diploStepShakeAmplitude, diploStepShakeDuration);
	}

	private void StartShakingWith(float amplitude, float duration)
	{
		shakeCurrentAmplitude = amplitude;
		shakeStartTime = Time.time;
		shakeEndTime = Time.time + duration;
	}

	// the rig's position is left as it is (GameManager sets it just before)
	public void StopShaking()
	{
		shakeEndTime = 0;
		currentShakeOffset = Vector3.zero;
	}

	private float CurrentShakeAmplitude()
	{
		if (Time.time >= shakeEndTime)
			return 0;
		return shakeCurrentAmplitude * (shakeEndTime - Time.time) / (shakeEndTime - shakeStartTime);
	}

	private void UpdateShaking()
	{
		float amplitude = CurrentShakeAmplitude();
		if (amplitude > 0)
		{
			currentShakeOffset = new Vector3(Random.Range(-amplitude, amplitude), Random.Range(-amplitude, amplitude), 0);
		}
		else
		{
			currentShakeOffset = Vector3.zero;
		}
	}
}
