/*
 * Idle without searching or wandering: every 5 seconds it plays the special idle animation with a
 * 19 in 99 chance, since Range(1, 100) yields 1 to 99.
 */
using System;
using UnityEngine;

namespace VeldaVel.Base.AI
{
	public class AIStateRoleIdle : ABaseAIState
	{
		private float m_fTimeLastIdle1;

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
				if (UnityEngine.Random.Range(1, 100) < 20)
				{
					this.aiCore.GetAnimCtrl().PlayAnim("bat_specialidle", 0f);
				}
				this.m_fTimeLastIdle1 = 0f;
			}
		}
	}
}
