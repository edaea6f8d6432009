/*
 * Attacks the current target in a loop: a cooldown from the fight controller's attack interval,
 * then a wind-up of the speciality's AttackPrepareTime while in range, then skill 0 aimed at the
 * target. Out of range it returns to tracing, and with no target it returns to idle.
 */
using UnityEngine;

namespace VeldaVel.Base.AI
{
	public class AIStateAttackTarget : ABaseAIState
	{
		private float m_fTimeAttacked;

		private float m_fTimePrepared;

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
			GameChar attackTarget = this.aiCore.GetAttackTarget();
			if (!attackTarget)
			{
				this.aiCore.ChangeState(this.aiCore.GetIdleState());
				return;
			}
			this.m_fTimeAttacked -= Time.deltaTime;
			if (this.aiCore.IsInAttackRange(attackTarget))
			{
				if (this.m_fTimeAttacked > 0f)
				{
					return;
				}
				this.m_fTimePrepared += Time.deltaTime;
				if (this.m_fTimePrepared >= this.aiCore.GetSpeciality().AttackPrepareTime)
				{
					this.Attack();
					this.m_fTimeAttacked = this.aiCore.GetFightController().GetAttackInterval();
					this.m_fTimePrepared = 0f;
				}
			}
			else
			{
				// Tracing waits for the cooldown to end, which counts down whether the target is
				// in range or not.
				if (this.m_fTimeAttacked > 0f)
				{
					return;
				}
				this.aiCore.TraceCurTarget();
			}
		}

		private void Attack()
		{
			GameChar attackTarget = this.aiCore.GetAttackTarget();
			if (!attackTarget)
			{
				return;
			}
			this.aiCore.GetOwner().transform.LookAt(attackTarget.transform.position);
			this.aiCore.GetSkillCtrl().StartSkill(0);
		}
	}
}
