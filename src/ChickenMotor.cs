/*
 * Platformer motor of the running chicken, on a CharacterController.
 * ChickenController writes inputMoveDirection (a velocity), inputJump and inputCrouch every frame,
 * then calls UpdateFunction() when updateMode is USE_EXTERNAL_MANUAL_UPDATE (else Update does it).
 * - horizontal velocity goes towards inputMoveDirection (movement.maxAcceleration), so a velocity
 *   given by SetVelocity fades into the input one;
 * - a jump starts at sqrt(2 * gravity * baseHeight), so its apex is baseHeight above the take-off;
 * - a crouch lowers the controller and the trigger collider to crouchingHeightRatio of their height
 *   for crouchingDuration seconds from lastStartTime, and lasts while standUpCheckCollider detects
 *   something overhead;
 * - without useGravity the vertical velocity is kept as set (the portals fly the chicken straight);
 * - IsTouchingCeiling : the last move hit something above, or, standing, standUpCheckCollider (which
 *   reaches a little ahead of the chicken) meets an obstacle at head height : ChickenController then
 *   forces a crouch to pass under it.
 * movement.velocity is the velocity the chicken really had during the last move.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class ChickenMotor : MonoBehaviour
{
	public enum UpdateMode
	{
		USE_UPDATE,
		USE_EXTERNAL_MANUAL_UPDATE
	}

	[System.Serializable]
	public class ChickenMotorMovement
	{
		// units per second squared
		public float gravity = 30f;
		public float maxFallSpeed = 30f;
		// how fast the horizontal velocity reaches inputMoveDirection (units per second squared)
		public float maxAcceleration = 30f;
		public bool useGravity = true;

		[System.NonSerialized]
		public Vector3 velocity;
	}

	[System.Serializable]
	public class ChickenMotorJumping
	{
		public bool enabled = true;
		// height of the apex above the take-off point
		public float baseHeight = 2.5f;

		[System.NonSerialized]
		public bool jumping;
	}

	[System.Serializable]
	public class ChickenMotorCrouching
	{
		public bool enabled = true;
		public float crouchingDuration = 0.8f;
		[Range(0.1f, 1f)]
		public float crouchingHeightRatio = 0.5f;
		// trigger over the crouched chicken, up to its standing height and reaching a little ahead of it
		public LayerMaskCollidingDetector standUpCheckCollider;

		[System.NonSerialized]
		public bool crouching;
		[System.NonSerialized]
		public float lastStartTime = -100f;
	}

	public UpdateMode updateMode = UpdateMode.USE_EXTERNAL_MANUAL_UPDATE;

	public bool canControl = true;

	// the chicken's trigger that every hazard compares with (GameManager.chickenTriggerCollider)
	public Collider colliderForTrigger;

	public ChickenMotorMovement movement = new ChickenMotorMovement();
	public ChickenMotorJumping jumping = new ChickenMotorJumping();
	public ChickenMotorCrouching crouching = new ChickenMotorCrouching();

	[System.NonSerialized]
	public Vector3 inputMoveDirection = Vector3.zero;
	[System.NonSerialized]
	public bool inputJump = false;
	[System.NonSerialized]
	public bool inputCrouch = false;

	private CharacterController controller;
	private Transform _transform;
	private CollisionFlags collisionFlags;
	private bool grounded;
	private bool touchingCeiling;

	private float standingHeight;
	private Vector3 standingCenter;
	private BoxCollider trigger;
	private Vector3 triggerStandingCenter;
	private Vector3 triggerStandingSize;

	void Awake()
	{
		controller = GetComponent<CharacterController>();
		_transform = transform;
		standingHeight = controller.height;
		standingCenter = controller.center;
		trigger = (BoxCollider)colliderForTrigger;
		triggerStandingSize = trigger.size;
		triggerStandingCenter = trigger.center;
	}

	public void Init()
	{
		StopCrouching();
		jumping.jumping = false;
		movement.velocity = Vector3.zero;
		collisionFlags = CollisionFlags.None;
		grounded = false;
		touchingCeiling = false;
	}

	// a motor switched on again (ChickenController.Activate, after a death) starts with no contact
	void OnEnable()
	{
		Init();
	}

	void Update()
	{
		if (updateMode == UpdateMode.USE_UPDATE)
		{
			UpdateFunction();
		}
	}

	public void UpdateFunction()
	{
		float dt = Time.deltaTime;
		if (dt <= 0)
			return;

		Vector3 velocity = movement.velocity;

		// horizontal : towards the input velocity
		if (canControl)
		{
			float maxStep = movement.maxAcceleration * dt;
			velocity.x = Mathf.MoveTowards(velocity.x, inputMoveDirection.x, maxStep);
			velocity.z = Mathf.MoveTowards(velocity.z, inputMoveDirection.z, maxStep);
		}

		// crouching
		if (crouching.crouching)
		{
			bool timeIsOver = Time.time - crouching.lastStartTime >= crouching.crouchingDuration;
			bool somethingOverhead = crouching.standUpCheckCollider.isDetecting;
			if ((timeIsOver || !crouching.enabled) && !somethingOverhead)
			{
				StopCrouching();
			}
		}
		if (canControl && inputCrouch && crouching.enabled && grounded)
		{
			StartCrouching();
		}

		// jumping (a crouched chicken with something overhead has no room to jump)
		if (canControl && inputJump && jumping.enabled && grounded && !jumping.jumping
			&& !(crouching.crouching && crouching.standUpCheckCollider.isDetecting))
		{
			StopCrouching();
			jumping.jumping = true;
			velocity.y = Mathf.Sqrt(2f * movement.gravity * jumping.baseHeight);
			grounded = false;
		}

		// vertical : exact integration under constant gravity, so the apex is baseHeight
		Vector3 displacement = velocity * dt;
		if (movement.useGravity)
		{
			displacement.y -= 0.5f * movement.gravity * dt * dt;
			velocity.y = Mathf.Max(velocity.y - movement.gravity * dt, -movement.maxFallSpeed);
		}

		Vector3 positionBefore = _transform.position;
		touchingCeiling = false;
		collisionFlags = controller.Move(displacement);
		if ((collisionFlags & CollisionFlags.Above) != 0)
		{
			touchingCeiling = true;
		}
		Vector3 realDisplacement = _transform.position - positionBefore;

		grounded = controller.isGrounded;

		if (grounded && velocity.y <= 0)
		{
			velocity.y = 0;
			jumping.jumping = false;
		}
		if ((collisionFlags & CollisionFlags.Above) != 0 && velocity.y > 0)
		{
			velocity.y = 0;
		}
		if ((collisionFlags & CollisionFlags.Sides) != 0)
		{
			velocity.x = realDisplacement.x / dt;
			velocity.z = realDisplacement.z / dt;
		}

		movement.velocity = velocity;
	}

	public void SetVelocity(Vector3 velocity)
	{
		movement.velocity = velocity;
		if (velocity.y > 0)
		{
			grounded = false;
		}
	}

	public bool IsGrounded()
	{
		return grounded;
	}

	public bool IsJumping()
	{
		return jumping.jumping;
	}

	public bool IsFalling()
	{
		return !grounded && movement.velocity.y < 0;
	}

	public bool IsCrouching()
	{
		return crouching.crouching;
	}

	// the last move hit something above, or (standing) something is in the zone that the head sweeps
	// and the crouched chicken leaves free : ChickenController then forces a crouch
	public bool IsTouchingCeiling()
	{
		return touchingCeiling || (!crouching.crouching && crouching.standUpCheckCollider.isDetecting);
	}

	private void StartCrouching()
	{
		crouching.lastStartTime = Time.time;
		if (crouching.crouching)
			return;

		crouching.crouching = true;
		ApplyHeightRatio(crouching.crouchingHeightRatio);
	}

	private void StopCrouching()
	{
		if (!crouching.crouching)
			return;

		crouching.crouching = false;
		ApplyHeightRatio(1f);
	}

	// shrinks or restores the controller and the box trigger, their bottom staying in place (a capsule
	// is never lower than its diameter)
	private void ApplyHeightRatio(float ratio)
	{
		float height = Mathf.Max(standingHeight * ratio, controller.radius * 2f);
		controller.height = height;
		controller.center = standingCenter - Vector3.up * ((standingHeight - height) * 0.5f);

		trigger.size = new Vector3(triggerStandingSize.x, triggerStandingSize.y * ratio, triggerStandingSize.z);
		trigger.center = triggerStandingCenter - Vector3.up * (triggerStandingSize.y * (1f - ratio) * 0.5f);
	}
}
