/*
 * Chases the attack target until it is in range. Each Update switches to AIStateAttackTarget when
 * in range, then runs an optional timeout that stops and re-enters the combat state, and otherwise
 * reissues a move to the target's position. OnEnter runs Update at once, so a target already in
 * range is attacked without a frame of chasing.
 */
using UnityEngine;

namespace VeldaVel.Base.AI
{
	public class AIStateTraceTarget : ABaseAIState
	{
		private Vector3 m_vLastTarget = default(Vector3);

		private float m_fTimeOut = -1f;

		public override void Create(IAICoreControl core)
		{
			base.Create(core);
		}

		public void SetTimeOut(float fTimeOut)
		{
			this.m_fTimeOut = fTimeOut;
		}

		public override void OnEnter()
		{
			this.Update();
		}

		public override void OnLeave()
		{
		}

		public override void Update()
		{
			GameChar attackTarget = this.aiCore.GetAttackTarget();
			if (!attackTarget)
			{
				this.m_aiCore.ChangeState(this.aiCore.GetIdleState());
				return;
			}
			if (this.CheckCanAttack())
			{
				return;
			}
			// -1 means no timeout. It is stored after the timeout fires, which keeps it from firing
			// again.
			if (-1f != this.m_fTimeOut)
			{
				this.m_fTimeOut -= Time.deltaTime;
				if (this.m_fTimeOut <= 0f)
				{
					this.aiCore.GetMoveCtrl().Stop();
					// With TraceTarget as the combat state, the default, ChangeState ignores this
					// call and chasing resumes next frame with no timeout.
					this.aiCore.AttackCurTarget();
					this.m_fTimeOut = -1f;
					return;
				}
			}
			this.TryTraceTarget();
		}

		private void TryTraceTarget()
		{
			GameChar attackTarget = this.aiCore.GetAttackTarget();
			if (!attackTarget)
			{
				return;
			}
			bool bRetrace = false;
			// A last target with x and z at 0 counts as unset and forces a move; otherwise a
			// horizontal shift of 0.1 units or more (squared 0.01) does.
			if (this.m_vLastTarget.x == 0f && this.m_vLastTarget.z == 0f)
			{
				bRetrace = true;
			}
			else
			{
				Vector3 vMoved = this.m_vLastTarget;
				vMoved -= attackTarget.transform.position;
				vMoved.y = 0f;
				if (vMoved.sqrMagnitude >= 0.01f)
				{
					bRetrace = true;
				}
			}
			if (bRetrace)
			{
				this.TraceTarget();
			}
		}

		private void TraceTarget()
		{
			GameChar attackTarget = this.aiCore.GetAttackTarget();
			if (!attackTarget)
			{
				return;
			}
			this.aiCore.GetMoveCtrl().MoveTo(attackTarget.transform.position);
		}

		private bool CheckCanAttack()
		{
			GameChar attackTarget = this.aiCore.GetAttackTarget();
			if (!attackTarget)
			{
				return false;
			}
			if (this.aiCore.IsInAttackRange(attackTarget))
			{
				this.aiCore.GetMoveCtrl().Stop();
				this.aiCore.ChangeState(AIState.enumAIState.AIState_AttackTarget);
				return true;
			}
			return false;
		}
	}
}
