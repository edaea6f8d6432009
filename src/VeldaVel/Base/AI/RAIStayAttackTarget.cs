/*
 * Attack without moving. On entry it faces the target and starts the core's skill, or returns to
 * the combat state when there is no target. Once no skill is playing, it calls Combat_BackToWait.
 */
using UnityEngine;

namespace VeldaVel.Base.AI
{
    public class RAIStayAttackTarget : RBaseAIState
    {
		float _fAttackDelay = 0;

		#region 行为树
		public override void Create( IAICoreControl core )
		{
			base.Create( core );
		}
		#endregion
		
		#region 单状态基础函数
		public override void OnEnter()
		{
			GameChar gcTarget = aiCore.GetAttackTarget();
			if( gcTarget == null )
			{
				// ChangeState from OnEnter works because the core sets its state fields before
				// calling OnEnter.
				aiCore.ChangeState( aiCore.GetCombatState() );
				return;
			}
			
			Attack();
		}
		
		public override void OnLeave()
		{
		}
		
		public override void Update()
		{
			if( aiCore.IsDoingSkill() == false )
			{	//技能播放完毕
				aiCore.Combat_BackToWait();
			}
		}
		#endregion

        void Attack()
        {
            GameChar gcTarget = aiCore.GetAttackTarget();
            if( gcTarget == null )
                return;

			aiCore.GetOwner().transform.LookAt( gcTarget.transform.position );
            aiCore.GetSkillCtrl().WF_StartSkill( aiCore.GetSkillID(), gcTarget );
        }
    }
}
