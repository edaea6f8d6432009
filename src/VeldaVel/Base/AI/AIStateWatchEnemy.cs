/*
 * Keeps the AI turned toward its attack target and decides what to do next, first after 3 seconds
 * and then once a second. It can attack, circle the target or chase it. After 10 seconds of
 * watching it chases whatever the rolls say. A missing target sends it to the idle state.
 */
using UnityEngine;
using VeldaVel.Util;

namespace VeldaVel.Base.AI
{
    /// <summary>
    /// 观察敌人的状态
    /// </summary>
    public class AIStateWatchEnemy : ABaseAIState
    {
		private const float const_fThinkDelay = 1.0f;
		private float m_fThinkDelay = const_fThinkDelay;
		private float m_fWatchEnemyDelay = 10.0f;

		#region 行为树
		public override void Create( IAICoreControl core )
		{
			base.Create( core );
		}
		#endregion

		#region 单状态基础函数
		public override void OnEnter()
		{
			m_fWatchEnemyDelay = 10.0f;
			// The first decision waits 3 seconds; later ones wait the 1 second constant.
			m_fThinkDelay = 3.0f;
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
			// A target that is gone, destroyed or never chosen, sends the AI back to idle.
			GameChar attackTarget = aiCore.GetAttackTarget();
			if( !attackTarget )
			{
				m_aiCore.ChangeState( aiCore.GetIdleState() );
				return;
			}
			Vector3 vTarget = attackTarget.transform.position;
			Turn.TurnUpdate( aiCore.GetOwner(), vTarget );

			m_fWatchEnemyDelay -= Time.deltaTime;
			if( m_fWatchEnemyDelay <= 0.0f )
			{	//观察时间结束，追踪目标
				aiCore.TraceCurTarget();
				return;
			}

			m_fThinkDelay -= Time.deltaTime;
			if( m_fThinkDelay > 0.0f )
				return;

			m_fThinkDelay = const_fThinkDelay;
			Think();
		}
		#endregion

		void Think()
		{
			if( aiCore.IsInAttackRange( aiCore.GetAttackTarget() ) )
			{
				m_aiCore.ChangeState( AIState.enumAIState.AIState_AttackTarget );
				return;
			}

			// The int overload of Random.Range leaves out its upper bound, so the roll is 1 to 98.
			// With WatchToWalkAround at 10, this branch is taken on rolls 1 to 9.
			if( Random.Range( 1, 99 ) < m_aiCore.GetSpeciality().WatchToWalkAround )
			{
				m_aiCore.ChangeState( AIState.enumAIState.AIState_WETurnAround );
				return;
			}

			if( Random.Range( 1, 99 ) < m_aiCore.GetSpeciality().WatchToTraceFactor )
			{
				aiCore.SetTraceTimeOut( m_aiCore.GetSpeciality().fTraceTimeout );
				aiCore.TraceCurTarget();
			}
		}
    }
}
