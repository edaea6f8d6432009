/*
 * Chases the attack target for the round AI. Each Update first checks melee range and, when in
 * range, stops and switches to the melee attack state. It then runs a one-second timeout that
 * forces the attack state even when out of range. Only after both checks does it move toward a
 * point at melee range from the target. A missing target returns the AI to the core's combat
 * state.
 */
using UnityEngine;

namespace VeldaVel.Base.AI
{
    public class RAIMeleeTraceTarget : RBaseAIState
    {
		Vector3 _vLastTarget = Vector3.zero;
		float	_fTimeOut = 1.0f;
		

		#region 行为树
		public override void Create( IAICoreControl core )
		{
			base.Create( core );
			
		}
		#endregion
		public override void OnEnter()
		{
		}
		
		public override void OnLeave()
		{
		}
		
		public override void Update()
		{
			GameChar gcTarget = aiCore.GetAttackTarget();
			if( gcTarget == null )
			{
				m_aiCore.ChangeState( aiCore.GetCombatState() );
				return;
			}
			
			if( CheckCanAttack() )
				return;
			
			// A value of exactly -1 switches the countdown off; any other value counts down from 1
			// second.
			if( -1.0f != _fTimeOut )
			{
				_fTimeOut -= Time.deltaTime;
				if( _fTimeOut <= 0.0f )
				{
					aiCore.GetMoveCtrl().Stop();
					aiCore.ChangeState( AIState.enumAIState.RAIState_MeleeAttackTarget );
					_fTimeOut = 0.0f;
					return;
				}
			}
			
			TryTraceTarget();
		}

		Vector3 GetMovePos()
		{
			Vector3 vPos = Vector3.zero;
			GameChar gcTarget = aiCore.GetAttackTarget();
			if( gcTarget == null )
				return vPos;

			Vector3 vSelf = aiCore.GetOwner().transform.position;
			Vector3 vTarget = gcTarget.transform.position;
			Vector3 vBetween = vTarget - vSelf;
			float fBetween = vBetween.magnitude;

			float fAttackRange = GetMeleeAttackRange();
			// This distance includes height, while Melee_RangeCanAttack leaves height out.
			// Example: self at (0,0,0), target at (4,0,0), range 1.5. The distance 4 is larger
			// than the range, so the result is (2.5,0,0).
			if( GetMeleeAttackRange() >= fBetween )
			{
				return vSelf;
			}

			vBetween.Normalize();
			vPos = vTarget - vBetween * fAttackRange;
			return vPos;
		}

		void TryTraceTarget()
		{
			GameChar gcTarget = aiCore.GetAttackTarget();
			if( gcTarget == null )
				return;

			Vector3 vTargetPos = GetMovePos();
            // A new MoveTo is sent only when the controller is idle or the destination's x or z
            // has changed exactly. The y value is not compared.
            if( aiCore.GetMoveCtrl().IsMoving()
                && vTargetPos.x == _vLastTarget.x
				&& vTargetPos.z == _vLastTarget.z )
				return;	//没有位置变化

            _vLastTarget = vTargetPos;
            aiCore.GetMoveCtrl().MoveTo( vTargetPos );
		}

		private float GetMeleeAttackRange()
		{
			return aiCore.GetMeleeAttackRange();
		}

		private bool IsInAttackRange( GameChar cTarget )
		{
			return aiCore.Melee_RangeCanAttack( cTarget );
		}

		/// <summary>
		/// 检查是否可以攻击了，可以的话，就进入攻击状态
		/// </summary>
		/// <returns></returns>
		private bool CheckCanAttack()
		{
			GameChar gcTarget = aiCore.GetAttackTarget();
			if( gcTarget == null )
				return false;

			if( IsInAttackRange( gcTarget ) )
            {
                aiCore.GetMoveCtrl().Stop();
				aiCore.ChangeState( AIState.enumAIState.RAIState_MeleeAttackTarget );

                return true;
            }

            return false;
        }
    }
}
