/*
 * Walks to a random point, then returns to idle once the move controller stops.
 */
using System;
using UnityEngine;

namespace VeldaVel.Base.AI
{
	public class AIStateIdleMove : ABaseAIState
	{
		public override void Create(IAICoreControl core)
		{
			base.Create(core);
		}

		public override void OnEnter()
		{
			Vector3 vDest = default(Vector3);
			Vector3 vSelf = this.aiCore.GetOwner().transform.position;
			// Integer range 0 to 999 over 100 gives 0 to 9.99 units, only in +x and +z; y stays 0.
			vDest.x = vSelf.x + UnityEngine.Random.RandomRange(0, 1000) / 100f;
			vDest.z = vSelf.z + UnityEngine.Random.RandomRange(0, 1000) / 100f;
			this.aiCore.GetMoveCtrl().MoveTo(vDest);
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
