/*
 * Circles the attack target by a random angle of up to pi/10 radians either way. It then goes back
 * to watching the enemy when the move ends or after 2.5 seconds, whichever comes first.
 */
using UnityEngine;

namespace VeldaVel.Base.AI
{
    /// <summary>
    /// 观察敌人时绕着目标走动的状态
    /// </summary>
    public class AIStateWETurnAround : ABaseAIState
    {
		float m_fTimeOut;

		#region 行为树
		public override void Create( IAICoreControl core )
		{
			base.Create( core );
		}
		#endregion

		#region 单状态基础函数
		public override void OnEnter()
		{
			aiCore.GetMoveCtrl().MoveAroundTarget( aiCore.GetAttackTarget(), 0.0f, Random.Range( -0.31415927f, 0.31415927f ) );
			m_fTimeOut = 2.5f;
		}

		public override void OnLeave()
		{
		}

		public override void OnBeAttacked( GameChar charAttacker )
		{
			aiCore.TraceCurTarget();
		}

		public override void Update()
		{
			m_fTimeOut -= Time.deltaTime;
			// The move check runs before the timeout check. On a frame where movement has already
			// ended, the state switches without calling Stop.
			if( aiCore.GetMoveCtrl().IsMoving() == false )
			{
				aiCore.ChangeState( AIState.enumAIState.AIState_WatchEnemy );
				return;
			}

			if( m_fTimeOut <= 0.0f )
			{
				aiCore.GetMoveCtrl().Stop();
				aiCore.ChangeState( AIState.enumAIState.AIState_WatchEnemy );
			}
		}
		#endregion
    }
}
