/*
 * Sets no destination itself: it waits for movement already started by the move controller to end,
 * then returns to idle.
 */
using UnityEngine;

namespace VeldaVel.Base.AI
{
	public class AIStateMoveTo : ABaseAIState
	{
		public override void Create(IAICoreControl core)
		{
			base.Create(core);
		}

		public override void OnEnter()
		{
		}

		public override void OnLeave()
		{
		}

		public override void Update()
		{
			if (!this.aiCore.GetMoveCtrl().IsMoving())
			{
				this.aiCore.ChangeState(this.aiCore.GetIdleState());
			}
		}
	}
}
