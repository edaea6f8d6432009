/*
 * Moves a CharacterController each frame from keyboard axes taken relative to the main camera,
 * picks walk, trot, run or jump states, and cross-fades matching animations. Update fixes the
 * order: stamp the jump press, smooth direction and speed, apply gravity, maybe launch a jump,
 * then Move, animate and rotate. Grounding comes only from the collision flags of the last Move,
 * so checks made before Move see the previous frame's contact. Jump start and landing travel
 * through SendMessage, and the animation handle exists only after OnModelChanged_3rd runs.
 */
using UnityEngine;

// 第三人称角色控制：移动、跳跃与动画切换
public class MyThirdPersonControllerCS : MonoBehaviour
{
	private enum CharacterState
	{
		Idle,
		Walking,
		Trotting,
		Running,
		Jumping,
	}

	private GameChar m_gameChar;
	private Animation m_animation;
	private CharacterState m_stateChar;

	private float m_fLockCameraTimer;
	private float m_fVerticalSpeed;
	private float m_fMoveSpeed;
	private CollisionFlags m_collisionFlags;

	private bool m_bJumping;
	private bool m_bJumpingReachedApex;
	private bool m_bMovingBack;
	private bool m_bIsMoving;
	private float m_fWalkTimeStart;
	private float m_fLastGroundedTime;

	private string m_idleAnimation = "idle";
	private string m_walkAnimation = "walk";
	private string m_runAnimation = "run";
	private string m_jumpPoseAnimation = "attack1";

	public float m_fWalkMaxAnimationSpeed = 0.75f;
	public float m_fTrotMaxAnimationSpeed = 1.0f;
	public float m_fRunMaxAnimationSpeed = 1.0f;
	public float m_fJumpAnimationSpeed = 1.15f;
	public float m_fLandAnimationSpeed = 1.0f;

	private float m_fWalkSpeed = 2.0f;
	private float m_fTrotSpeed = 4.0f;
	private float m_fRunSpeed = 6.0f;
	private float m_fInAirControlAcceleration = 3.0f;
	private float m_fJumpHeight = 0.5f;
	private float m_fGravity = 20.0f;
	private float m_fSpeedSmoothing = 10.0f;
	private float m_fRotateSpeed = 500.0f;
	private float m_fTrotAfterSeconds = 3.0f;

	private bool m_bCanJump = true;
	private float m_fJumpRepeatTime = 0.05f;
	private float m_fJumpTimeout = 0.15f;
	private float m_fGroundedTimeout = 0.25f;

	private Vector3 m_vMoveDirection = Vector3.zero;
	private float m_fLastJumpButtonTime = -10.0f;
	private float m_fLastJumpTime = -1.0f;
	private Vector3 m_vInAirVelocity = Vector3.zero;
	private bool m_bIsControllable = true;

	void Awake()
	{
		// Seeds the direction with the object's facing so LookRotation in the first grounded
		// Update gets a nonzero vector.
		m_vMoveDirection = transform.TransformDirection(Vector3.forward);
	}

	void Start()
	{
	}

	void OnModelChanged_3rd()
	{
		m_gameChar = GetComponent<GameChar>();
		InitAnimations();
	}

	void InitAnimations()
	{
		if (!m_gameChar)
			return;

		m_animation = m_gameChar.GetAnimation();
	}

	void UpdateSmoothedMovementDirection()
	{
		Transform cameraTransform = Camera.main.transform;
		bool grounded = IsGrounded();

		// 相机前方在水平面上的投影
		Vector3 forward = cameraTransform.TransformDirection(Vector3.forward);
		forward.y = 0;
		forward = forward.normalized;

		// Rotates forward 90 degrees clockwise seen from above, e.g. forward (0,0,1) gives right
		// (1,0,0).
		Vector3 right = new Vector3(forward.z, 0, -forward.x);

		float v = Input.GetAxisRaw("Vertical");
		float h = Input.GetAxisRaw("Horizontal");

		if (v < -0.2)
			m_bMovingBack = true;
		else
			m_bMovingBack = false;

		bool wasMoving = m_bIsMoving;
		m_bIsMoving = Mathf.Abs(h) > 0.1 || Mathf.Abs(v) > 0.1;

		Vector3 targetDirection = h * right + v * forward;

		if (grounded)
		{
			m_fLockCameraTimer += Time.deltaTime;
			if (m_bIsMoving != wasMoving)
				m_fLockCameraTimer = 0.0f;

			if (targetDirection != Vector3.zero)
			{
				// Below 90% of walk speed (1.8) the direction snaps to the input; faster, it turns
				// at most 500 degrees per second, about 8.3 degrees per frame at 60 fps.
				if (m_fMoveSpeed < m_fWalkSpeed * 0.9 && grounded)
				{
					m_vMoveDirection = targetDirection.normalized;
				}
				else
				{
					m_vMoveDirection = Vector3.RotateTowards(m_vMoveDirection, targetDirection, m_fRotateSpeed * Mathf.Deg2Rad * Time.deltaTime, 1000);
					m_vMoveDirection = m_vMoveDirection.normalized;
				}
			}

			float curSmooth = m_fSpeedSmoothing * Time.deltaTime;
			// Diagonal input such as h=1, v=1 has magnitude about 1.41 and is capped at 1, so
			// diagonals are not faster.
			float targetSpeed = Mathf.Min(targetDirection.magnitude, 1.0f);

			m_stateChar = CharacterState.Idle;

			if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
			{
				targetSpeed *= m_fRunSpeed;
				m_stateChar = CharacterState.Running;
			}
			else if (Time.time - m_fTrotAfterSeconds > m_fWalkTimeStart)
			{
				targetSpeed *= m_fTrotSpeed;
				m_stateChar = CharacterState.Trotting;
			}
			else
			{
				targetSpeed *= m_fWalkSpeed;
				m_stateChar = CharacterState.Walking;
			}

			// Lerp with factor 10*deltaTime closes about a sixth of the gap per frame at 60 fps;
			// Lerp clamps the factor, so deltaTime above 0.1 s jumps straight to the target.
			m_fMoveSpeed = Mathf.Lerp(m_fMoveSpeed, targetSpeed, curSmooth);

			// While speed stays under 0.6 the walk start follows the clock, so the trot branch
			// needs over 3 s of continuous faster movement.
			if (m_fMoveSpeed < m_fWalkSpeed * 0.3)
				m_fWalkTimeStart = Time.time;
		}
		else
		{
			if (m_bJumping)
				m_fLockCameraTimer = 0.0f;

			if (m_bIsMoving)
				m_vInAirVelocity += targetDirection.normalized * Time.deltaTime * m_fInAirControlAcceleration;
		}
	}

	void ApplyJumping()
	{
		// No jump starts within 0.05 s of the last DidJump.
		if (m_fLastJumpTime + m_fJumpRepeatTime > Time.time)
			return;

		if (IsGrounded())
		{
			// The press is buffered: one made up to 0.15 s before touching ground still launches,
			// and DidJump sets the press time to -10 so it is used once.
			if (m_bCanJump && Time.time < m_fLastJumpButtonTime + m_fJumpTimeout)
			{
				m_fVerticalSpeed = CalculateJumpVerticalSpeed(m_fJumpHeight);
				// Reaches this object's DidJump, which sets m_bJumping and the Jumping state that
				// apex, landing and animation depend on.
				SendMessage("DidJump", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	void ApplyGravity()
	{
		if (m_bIsControllable)
		{
			if (m_bJumping && !m_bJumpingReachedApex && m_fVerticalSpeed <= 0.0)
			{
				m_bJumpingReachedApex = true;
				SendMessage("DidJumpReachApex", SendMessageOptions.DontRequireReceiver);
			}

			// Runs before ApplyJumping, so zeroing on the ground cannot erase a jump speed set
			// this frame.
			if (IsGrounded())
				m_fVerticalSpeed = 0.0f;
			else
				m_fVerticalSpeed -= m_fGravity * Time.deltaTime;
		}
	}

	float CalculateJumpVerticalSpeed(float targetJumpHeight)
	{
		// With height 0.5 and gravity 20 this gives sqrt(20) ≈ 4.47 units/s, which gravity brings
		// to zero at exactly 0.5 units up.
		return Mathf.Sqrt(2 * targetJumpHeight * m_fGravity);
	}

	void DidJump()
	{
		m_bJumping = true;
		m_bJumpingReachedApex = false;
		m_fLastJumpTime = Time.time;
		m_fLastJumpButtonTime = -10;

		m_stateChar = CharacterState.Jumping;
	}

	void UpdateAnimation()
	{
		if (!m_animation)
			return;

		CharacterController controller = GetComponent<CharacterController>();

		// Jumping persists in the air because only the grounded branch of
		// UpdateSmoothedMovementDirection overwrites the state.
		if (m_stateChar == CharacterState.Jumping)
		{
			if (!m_bJumpingReachedApex)
			{
				m_animation[m_jumpPoseAnimation].speed = m_fJumpAnimationSpeed;
				m_animation[m_jumpPoseAnimation].wrapMode = WrapMode.ClampForever;
				m_animation.CrossFade(m_jumpPoseAnimation);
			}
			else
			{
				// After the apex the same clip plays backward, and ClampForever holds the end pose
				// instead of looping.
				m_animation[m_jumpPoseAnimation].speed = -m_fLandAnimationSpeed;
				m_animation[m_jumpPoseAnimation].wrapMode = WrapMode.ClampForever;
				m_animation.CrossFade(m_jumpPoseAnimation);
			}
			return;
		}

		Vector3 velocity = controller.velocity;
		if (velocity.sqrMagnitude < 0.1)
		{
			m_animation.CrossFade(m_idleAnimation);
		}
		else if (m_stateChar == CharacterState.Running)
		{
			m_animation[m_runAnimation].speed = Mathf.Clamp(controller.velocity.magnitude, 0.0f, m_fRunMaxAnimationSpeed);
			m_animation.CrossFade(m_runAnimation);
		}
		else if (m_stateChar == CharacterState.Trotting)
		{
			m_animation[m_walkAnimation].speed = Mathf.Clamp(controller.velocity.magnitude, 0.0f, m_fTrotMaxAnimationSpeed);
			m_animation.CrossFade(m_walkAnimation);
		}
		else if (m_stateChar == CharacterState.Walking)
		{
			// Playback speed tracks real velocity up to the cap, e.g. walking at 2 units/s plays
			// at 0.75.
			m_animation[m_walkAnimation].speed = Mathf.Clamp(controller.velocity.magnitude, 0.0f, m_fWalkMaxAnimationSpeed);
			m_animation.CrossFade(m_walkAnimation);
		}
	}

	void Update()
	{
		if (!m_bIsControllable)
			Input.ResetInputAxes();

		if (Input.GetButtonDown("Jump"))
			m_fLastJumpButtonTime = Time.time;

		UpdateSmoothedMovementDirection();
		ApplyGravity();
		ApplyJumping();

		Vector3 movement = m_vMoveDirection * m_fMoveSpeed + new Vector3(0, m_fVerticalSpeed, 0) + m_vInAirVelocity;
		movement *= Time.deltaTime;

		CharacterController controller = GetComponent<CharacterController>();
		// These flags are the only input to IsGrounded, both below and during the next frame's
		// steps.
		m_collisionFlags = controller.Move(movement);

		UpdateAnimation();

		if (IsGrounded())
		{
			transform.rotation = Quaternion.LookRotation(m_vMoveDirection);
		}
		else
		{
			Vector3 xzMove = movement;
			xzMove.y = 0;
			if (xzMove.sqrMagnitude > 0.001)
				transform.rotation = Quaternion.LookRotation(xzMove);
		}

		if (IsGrounded())
		{
			// Feeds IsGroundedWithTimeout, which keeps reporting grounded for 0.25 s after leaving
			// the ground.
			m_fLastGroundedTime = Time.time;
			m_vInAirVelocity = Vector3.zero;
			if (m_bJumping)
			{
				m_bJumping = false;
				SendMessage("DidLand", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	void OnControllerColliderHit(ControllerColliderHit hit)
	{
	}

	float GetSpeed()
	{
		return m_fMoveSpeed;
	}

	public bool IsJumping()
	{
		return m_bJumping;
	}

	bool IsGrounded()
	{
		return (m_collisionFlags & CollisionFlags.CollidedBelow) != 0;
	}

	Vector3 GetDirection()
	{
		return m_vMoveDirection;
	}

	public bool IsMovingBackwards()
	{
		return m_bMovingBack;
	}

	public float GetLockCameraTimer()
	{
		return m_fLockCameraTimer;
	}

	bool IsMoving()
	{
		// Sums both axes against 0.5, so a single axis at 0.3 sets m_bIsMoving but fails here.
		return Mathf.Abs(Input.GetAxisRaw("Vertical")) + Mathf.Abs(Input.GetAxisRaw("Horizontal")) > 0.5;
	}

	bool HasJumpReachedApex()
	{
		return m_bJumpingReachedApex;
	}

	bool IsGroundedWithTimeout()
	{
		return m_fLastGroundedTime + m_fGroundedTimeout > Time.time;
	}

	void Reset()
	{
		// Unity calls Reset when the component is added or reset in the editor.
		gameObject.tag = "Player";
	}
}
