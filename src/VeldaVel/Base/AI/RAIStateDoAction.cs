/*
 * Waits for the owner's current animation action to end, then returns the round AI to its combat
 * state. Entering and leaving do nothing.
 */
using UnityEngine;

namespace VeldaVel.Base.AI
{
    public class RAIStateDoAction : RBaseAIState
    {
		float m_fTimeAttacked = 0.0f;
		float m_fTimePrepared = 0.0f;

		#region 行为树
		public override void Create( IAICoreControl core )
		{
            base.Create( core );
		}
		#endregion

		#region 单状态基础函数
		public override void OnEnter()
		{
		}
		
		public override void OnLeave()
		{
		}
		
		public override void Update()
		{
			if( aiCore.GetAnimCtrl().IsActionPlaying() == false )
			{
				aiCore.ChangeState( aiCore.GetCombatState() );
			}
		}
		#endregion
    }
}
