/*
 * Idle round AI state whose hooks are all empty, so the AI stays here until a call such as
 * AttackTarget changes state.
 */
using UnityEngine;

namespace VeldaVel.Base.AI
{
    public class RAIStateIdle : RBaseAIState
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
		}
		#endregion
    }
}
