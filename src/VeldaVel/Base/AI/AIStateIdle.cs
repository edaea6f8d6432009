/*
 * Default idle for AICoreControl characters: every 5 seconds it may wander or play a special idle,
 * and every second it looks for the nearest enemy within 30 units and attacks it.
 */
using VeldaVel.Util;
using System;
using UnityEngine;

namespace VeldaVel.Base.AI
{
	public class AIStateIdle : ABaseAIState
	{
		private float m_fTimeLastIdle1;

		private float m_fTimeLastSearch;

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
			this.m_fTimeLastIdle1 += Time.deltaTime;
			if (this.m_fTimeLastIdle1 >= 5f)
			{
				// Range(1, 100) on ints yields 1 to 99, so 79 in 99 rolls wander; otherwise a
				// second roll plays the animation 19 times in 99.
				if (UnityEngine.Random.Range(1, 100) < 80)
				{
					this.aiCore.ChangeState(AIState.enumAIState.AIState_IdleMove);
				}
				else if (UnityEngine.Random.Range(1, 100) < 20)
				{
					this.aiCore.GetAnimCtrl().PlayAnim("bat_specialidle", 0f);
				}
				this.m_fTimeLastIdle1 = 0f;
			}
			this.m_fTimeLastSearch += Time.deltaTime;
			if (this.m_fTimeLastSearch >= 1f)
			{
				this.m_fTimeLastSearch = 0f;
				GameChar charEnemy = this.SearchEnemyNearest();
				if (charEnemy)
				{
					this.aiCore.AttackTarget(charEnemy.gameObject);
				}
			}
		}

		private GameChar SearchEnemyNearest()
		{
			return SearchTarget.SearchEnemyNearest(this.aiCore.GetOwner(), 30f);
		}
	}
}
