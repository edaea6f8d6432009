/*
 * This state starts no move itself. Each Update returns the AI to the core's combat state as soon
 * as the move controller reports it is not moving.
 */
using UnityEngine;

namespace VeldaVel.Base.AI
{
    public class RAIStateMoveTo : RBaseAIState
    {
        #region 行为树
        public override void Create( IAICoreControl core )
        {
            base.Create(core);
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
			if( aiCore.GetMoveCtrl().IsMoving() == false )
				aiCore.ChangeState( aiCore.GetCombatState() );
		}
		#endregion
    }
}
