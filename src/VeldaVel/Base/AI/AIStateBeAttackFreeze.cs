/*
 * Hit-stun state: it adds the BeAttackFreeze character state on entry and removes it on leave. The
 * core sets the duration after entering; when it runs out the state hands control back through
 * AICoreControl.BackToNormal or RoundAICoreControl.Combat_BackToWait, depending on the core type.
 */
using Game;
using UnityEngine;

namespace VeldaVel.Base.AI
{
	public class AIStateBeAttackFreeze : ABaseAIState
	{
		private float m_fFreezeTime = -1f;

		public override void Create(IAICoreControl core)
		{
			base.Create(core);
		}

		public void SetFreezeTime(float fTime)
		{
			this.m_fFreezeTime = fTime;
		}

		public override void OnEnter()
		{
			this.GetOwner().GetStateCtrl().AddState(Game.CharState.enumCharState.CharState_BeAttackFreeze);
		}

		public override void OnLeave()
		{
			this.GetOwner().GetStateCtrl().RemoveState(Game.CharState.enumCharState.CharState_BeAttackFreeze);
		}

		public override void Update()
		{
			// -1 means no duration was set, and then the state stays until the core changes it.
			if (-1f != this.m_fFreezeTime)
			{
				this.m_fFreezeTime -= Time.deltaTime;
				if (this.m_fFreezeTime <= 0f)
				{
					if (this.aiCore != null)
					{
						this.aiCore.BackToNormal();
					}
					else
					{
						(this.m_aiCore as RoundAICoreControl).Combat_BackToWait();
					}
				}
			}
		}

		/// <summary>
		/// RoundAICoreControl.BeAttackFreeze enters this state too, and its core is not an
		/// AICoreControl, so aiCore is null there.
		/// </summary>
		private GameChar GetOwner()
		{
			if (this.aiCore != null)
			{
				return this.aiCore.GetOwner();
			}
			return (this.m_aiCore as RoundAICoreControl).GetOwner();
		}
	}
}
