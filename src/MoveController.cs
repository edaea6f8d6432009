/*
 * Moves one GameChar each frame, either toward a single queued waypoint or in an orbit around
 * another character. Init caches the owner's CharacterController, Transform and StateController,
 * so it must run before any other call. MoveTo and JumpTo queue the waypoint and MoveAroundTarget
 * starts orbit mode; UpdateMoving then applies one step per frame, and orbit mode takes
 * precedence. A step goes through CharacterController.SimpleMove when a controller exists, and
 * otherwise writes the transform position directly, snapped to ground height from Pick.GetHeight.
 * JumpTo adds a rising-then-falling height offset, which ApplyJump advances during waypoint
 * movement.
 */
using Game.CharState;
using VeldaVel;
using VeldaVel.Util;
using UnityEngine;
using System;
using System.Collections.Generic;

public class MoveController
{
	/// <summary>
	/// Slerp factor per second: at 60 frames per second each frame turns about 10/60 ≈ 0.17 of the
	/// remaining angle.
	/// </summary>
	const float const_fRotSpeed = 10;

	GameChar m_charOwner;
	protected CharacterController m_controller;
	Transform m_transform;
	protected StateController m_stateCtrl;
	/// <summary>
	/// Units per second. SetMoveSpeed and JumpTo overwrite it, and UpdateMoving adds
	/// m_fAcceleration * deltaTime to it every moving frame.
	/// </summary>
	private float m_fMoveSpeed = 2;
	private float m_fAcceleration = 0;

	/// <summary>
	/// Jump offset above the ground, set by ApplyJump and added only when there is no
	/// CharacterController.
	/// </summary>
	private float _fCurHeight = 0;
	
	/// 变化方向
	private bool _bChangeDir = true;

	//跳跃
	bool _bJump = false;
	float _fJumpHeight = 0;
	
	
	float _timePast = 0;
	float _timeTotal = 0;
	
	//环绕
	private bool m_bAroundMoving;
	/// <summary>
	/// Remaining orbit angle in radians; its sign sets the direction, and orbit mode ends once it
	/// reaches zero.
	/// </summary>
	private float m_fAroundAngel;
	private GameChar m_charTarget;
	private float m_fTargetAngel;
	

	//移动的目标
	List<Vector3> m_listTarget = new List<Vector3>(10);
	
	private bool m_bEnabled = true;   // 是否能移动

	/// <summary>
	/// When true, targets are snapped to ground height and the waypoint distance is measured
	/// horizontally only.
	/// </summary>
	public bool bDropToGround = true;

	public MoveController()
	{
	}
	
	public void Init(GameChar charIn)
	{
		m_charOwner = charIn;
		m_controller = m_charOwner.GetCharacterController();
		m_transform = m_charOwner.GetTransform();
		m_stateCtrl = m_charOwner.GetStateCtrl();
	}
	
	public bool IsCanNotMove()
	{
		// Movement is blocked by the CanNotMove state, death, or the BeAttackFreeze or
		// BeAttackRaise states.
		return m_stateCtrl.IsState(enumCharState.CharState_CanNotMove) 
			|| m_charOwner.GetFightCtrl().IsDead() 
			|| m_charOwner.GetStateCtrl().IsState(enumCharState.CharState_BeAttackFreeze)
			|| m_charOwner.GetStateCtrl().IsState(enumCharState.CharState_BeAttackRaise);
	}
	
	public bool IsMoving()
	{
		return (m_listTarget.Count > 0 || m_bAroundMoving);
	}
	

		
	public bool IsRunning()
	{
		return false;
	}
    /// <summary>
    /// 设置角色的 Move 功能是否可用
    /// </summary>
    /// <param name="bEnable"></param>
	public void SetEnable(bool bEnable)
	{
		m_bEnabled = bEnable;
	}
	
	public void SetMoveSpeed(float fSpeed,float fAcceleration=0)
	{
		m_fMoveSpeed = fSpeed ;
		m_fAcceleration = fAcceleration;
	}

	public void SetChangeDir(bool b)
	{
		_bChangeDir = b;
	}
	
	/// <summary>
	/// 移动到目标地点
	/// </summary>
	/// <param name="vTarget"></param>
	public void MoveTo(Vector3 vTarget)
	{ 
		// A blocked character ignores the request and keeps whatever waypoint it already had.
		if( IsCanNotMove())
		{
			return ;
		}
		// Only one waypoint is kept: a new MoveTo replaces the previous target.
		m_listTarget.Clear();
		if (bDropToGround)
		{
			vTarget.y = Pick.GetHeight(vTarget.x, vTarget.z);
		}

		m_listTarget.Add(vTarget);
	}
	/// <summary>
	/// 边走边看
	/// </summary>
	/// <param name="charTarget"></param>
	/// <param name="fRadiusTo"></param>
	public void MoveAroundTarget(GameChar charTarget, float fRadiusTo,float fAngelOff)
	{
		m_bAroundMoving = true ;
		m_charTarget = charTarget ;
		m_fAroundAngel = fAngelOff ;
		
		//计算出角色的当前目标的角度
		Vector3 vStartPos = m_transform.position ;
		Vector3 vTargetPos = m_charTarget.transform.position ;
		Vector3 v = vStartPos - vTargetPos  ;
		v.Normalize();
		// Angle of the character as seen from the target, in radians in the XZ plane;
		// UpdateAroundMoving recomputes it each frame.
		float fAngel = Turn.Atan(v.x,v.z);
		
		m_fTargetAngel = fAngel + fAngelOff ;
	}
	/// <summary>
	/// 停止
	/// </summary>
	public void Stop()
	{
		m_bAroundMoving = false ;
		m_listTarget.Clear() ;
			
		if (m_controller != null)
		{
			// A zero-velocity SimpleMove halts horizontal motion on this frame.
			m_controller.SimpleMove(new Vector3(0, 0, 0));
		}
	}
	
	/// <summary>
	/// 获取下一个目标
	/// </summary>
	/// <returns></returns>
	bool GetNextTarget()
	{
		if (m_listTarget.Count == 0)
		{
			return false ;
		}
		m_listTarget.RemoveAt(0);
		return true;
	}
	public void UpdateMoving()
	{
		// A disabled controller returns before the blocking-state check, so it does not Stop
		// either.
		if( !m_bEnabled)
		{
			return;
		}
		
		//判断是否可以移动
		if( IsCanNotMove())
		{
			// Stop clears the waypoint and orbit mode, so movement does not resume by itself once
			// the blocking state ends.
			Stop() ;
			return ;
		}
	
			
		//环绕
		if (m_bAroundMoving  )
		{
			// While orbiting, a queued waypoint is kept but not advanced.
			UpdateAroundMoving();
			return ;
		}
		
		//普通目标点移动
		if (m_listTarget.Count == 0)
		{
			return ;
		}
		
		
		// The jump clock only advances on frames with a waypoint, so the arc's timing is tied to
		// that movement.
		ApplyJump();
		
		
		Vector3 vStartPos = m_transform.position ;
		Vector3 vTarget = m_listTarget[0] ;
		
		if (bDropToGround)
		{
			// The target takes the character's own height, so fLen is horizontal distance only.
			vTarget.y = vStartPos.y ;
		}
		//距离目标位置的距离
		Vector3 v = vTarget - vStartPos;
		float fLen = v.magnitude;
		
		float tSecond = Time.deltaTime ;
		
		//这一帧能移动多少距离?  的运动学公式   
		float fStepDist = m_fMoveSpeed * tSecond + 0.5f * m_fAcceleration * tSecond * tSecond;
		// Distance = v·t + ½·a·t². Example: speed 2, acceleration 1, deltaTime 0.1 gives 0.2 +
		// 0.005 = 0.205, and the speed afterwards becomes 2.1.
		float fDistance = 0;
        //加速度运算
		m_fMoveSpeed += m_fAcceleration * tSecond ;
		
		//是否这一帧可以达到
		bool bEndFlag = false ;
		
		// A target right under the character gives no direction.
		Vector3 vDir = fLen > 0 ? v / fLen : Vector3.zero;
		// Arrival when the remaining distance fits in this frame's step, e.g. 0.15 ≤ 0.205;
		// bEndFlag is set only when no waypoint remains after popping.
		if (fLen <= fStepDist )
		{
			GetNextTarget() ;
            bEndFlag = m_listTarget.Count == 0;//设置目标是否全部已经到达
			
			
			fDistance = fLen;
		}
		else
		{
			fDistance = fStepDist;
		}
		
		
		//面向目标方向
		Vector3 vTargetDir = vTarget - vStartPos;
		vTargetDir.y = 0;
        // Turning is skipped within 0.1 units horizontally, where LookRotation would get a
        // near-zero vector; the euler reset then keeps yaw only.
        if (_bChangeDir && (vTargetDir.sqrMagnitude > 0.01f))
        {
            m_transform.rotation = Quaternion.Slerp(m_transform.rotation, Quaternion.LookRotation(vTargetDir), const_fRotSpeed * Time.deltaTime);
            m_transform.eulerAngles = new Vector3(0, m_transform.eulerAngles.y, 0);
        }
 
			
		if (m_controller)
		{
			// SimpleMove takes a velocity, so this path moves at m_fMoveSpeed along vDir and uses
			// fDistance only by snapping to the target on arrival.
			m_controller.SimpleMove(vDir * m_fMoveSpeed);
			if (bEndFlag)
			{
				m_transform.position = vTarget;
			}
		}
		else
		{
			Vector3 vNewPos;
				if(bEndFlag) {
					vNewPos = vTarget;	
					if (bDropToGround)
					{
						vNewPos.y = Pick.GetHeight(vNewPos.x, vNewPos.z);
					}
				}
				else {
					vNewPos = m_transform.position;
					vNewPos += vDir*fDistance;
					if (bDropToGround)
					{
						// The jump offset is added above the ground only on frames before arrival;
						// the arrival frame lands exactly on the ground.
						vNewPos.y = Pick.GetHeight(vNewPos.x, vNewPos.z) + _fCurHeight;
					}
				}
			m_transform.position = vNewPos ;
		}
	}
	
	//环绕移动
	void UpdateAroundMoving()
	{
		// Without a controller, orbit mode stays on but nothing moves.
		if (m_controller == null)
		{
			return ;
		}
		
		if (m_charTarget == null)
		{
			m_bAroundMoving = false ;
			return ;
		}
		
		//方向每帧改变
		if (m_fAroundAngel != 0)
		{
			//计算出角色的当前目标的角度
			Vector3 vStartPos = m_transform.position ;
			Vector3 vTargetPos = m_charTarget.transform.position ;
			Vector3 v = vStartPos - vTargetPos  ;
			float fDist = v.magnitude ;
			v.Normalize();
			float fAngel = Turn.Atan(v.x,v.z);
			
			//每帧的旋转速度
			float fRotSpeed = (float)(Math.PI / 2) * Time.deltaTime ;
			
			if (m_fAroundAngel > 0)
			{
				fAngel = fAngel + fRotSpeed;
				// The full step is already added to fAngel, so the last frame can overshoot. With
				// 0.02 remaining and a 0.0314 step, the orbit passes its end by about 0.011 rad.
				if (fRotSpeed > m_fAroundAngel)
				{
					m_fAroundAngel = 0 ;
				}
				else
				{
					m_fAroundAngel -= fRotSpeed;
				}
			}
			else
			{
				// Mirror of the positive case: subtracting a negative step moves the remaining
				// angle up toward zero.
				fRotSpeed = -fRotSpeed ;
				fAngel = fAngel + fRotSpeed;
				
				if (fRotSpeed < m_fAroundAngel)
				{
					m_fAroundAngel = 0 ;
				}
				else
				{
					m_fAroundAngel -= fRotSpeed;
				}
				
			}
			
			Vector3 vOrbitPos = vTargetPos  ;
			// The point on the circle at the current radius, one step further around. Cos and Sin
			// match the Atan2(z, x) convention used by Turn.Atan.
			vOrbitPos.x = vOrbitPos.x + fDist * Mathf.Cos(fAngel);
			vOrbitPos.z = vOrbitPos.z + fDist * Mathf.Sin(fAngel);
			
			if (vOrbitPos != vStartPos)
			{
				//计算方向
				Vector3 vTargetDir = vOrbitPos - vStartPos;
				vTargetDir.y = 0 ;
				vTargetDir.Normalize();
				// A unit vector passed to SimpleMove means orbiting runs at 1 unit per second,
				// independent of m_fMoveSpeed.
				m_controller.SimpleMove(vTargetDir);
				
			}
	
			//根据需要决定角色的朝向,永远面对目标
			Turn.TurnUpdate(m_charOwner, vTargetPos);

		}
		else
		{
			//停止移动
			m_bAroundMoving = false ;
		}
	
	}
	
	
	/*
	 * 跳到目标点
	 * */
	public void JumpTo(Vector3 vPos,float fHeight,float inTime)
	{
		_timeTotal = inTime;
		// A non-positive duration becomes 0.1 s, which keeps the division below finite.
		if( _timeTotal <= 0  )
		{
			_timeTotal = 0.1f;
		}
		
		Vector3 vStartPos = m_transform.position;
		Vector3 vOffset = vPos - vStartPos;
		
		// Targets within 0.1 units start no jump.
		if (vOffset.sqrMagnitude < 0.01f)
		{
			return ;
		}
		
		//计算实际速度=跳跃d/总时间;
		m_fMoveSpeed = vOffset.magnitude / _timeTotal;
		
		_timePast = 0;
		_fJumpHeight = fHeight;
		_bJump = true;
		
		// The jump flags are set before MoveTo, which returns without queuing when the character
		// can't move.
		MoveTo(vPos);
		
	}
	private void ApplyJump()
	{
		if (!_bJump)
		{
			return ;
		}
		
		//上抛,  下落 调整高度
		_timePast += Time.deltaTime;
		// Past the total time the jump ends and the height offset returns to zero.
		if (_timePast > _timeTotal)
		{	
			_bJump = false;
			_fCurHeight = 0;
			return ;
		}
		
		// Triangular profile peaking at half time. With height 2 and total 1 s, both 0.25 s and
		// 0.75 s give 2 * 0.25 / 0.5 = 1.
		float fHalfTime = _timeTotal / 2;
		if (_timePast < fHalfTime)
		{
			_fCurHeight = _fJumpHeight * _timePast / fHalfTime;
			return ;
		}
		else
		{
			_fCurHeight = _fJumpHeight * (_timeTotal - _timePast) /  fHalfTime;
			return ;
		}
		
		
	}
}
