/*
 * Melee attack for the round AI. On entry it starts the core's skill on the attack target and
 * waits for the skill to finish. It then jumps the owner back to the battle position given by its
 * GetCharOwner. After 0.15 seconds, once movement has stopped, it calls Combat_BackToWait.
 */
using UnityEngine;

namespace VeldaVel.Base.AI
{
    public class RAIMeleeAttackTarget : RBaseAIState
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
			_state = enumState.State_Attack;
			Attack();
		}
		
		public override void OnLeave()
		{
		}
		
		public override void Update()
		{
			if( _state == enumState.State_Attack )
			{
				if( aiCore.IsDoingSkill() == false )
				{	//技能播放完毕
					// Direction changes stay off during the jump back and are switched on again
					// only after the move has stopped.
					aiCore.GetMoveCtrl().SetChangeDir( false );
					aiCore.GetMoveCtrl().JumpTo(
						aiCore.GetOwner().GetCharOwner().GetCharBattlePos(),
						0.0f,
						0.15f );
					_state = enumState.State_AttackBack;
					_fDelay = 0.15f;
				}
			}
			else
			{
				_fDelay -= Time.deltaTime;
				if( _fDelay <= 0 )
				{
					if( aiCore.GetMoveCtrl().IsMoving() == false )
					{
						aiCore.GetMoveCtrl().SetChangeDir( true );
						aiCore.Combat_BackToWait();
					}
				}
			}
		}
		#endregion

		enum enumState
		{
			State_Attack,
			State_AttackBack,
		}
		enumState	_state;

		float		_fDelay;

        void Attack()
        {
            GameChar gcTarget = aiCore.GetAttackTarget();
            // With no target no skill starts, and Update then goes by IsDoingSkill alone.
            if( gcTarget == null )
                return;

            aiCore.GetSkillCtrl().WF_StartSkill( aiCore.GetSkillID(), gcTarget );
        }

    }
}
