/*
 * Counts time since entering and, once 10 seconds have passed, destroys the owner's GameObject.
 */
using System;
using UnityEngine;

namespace VeldaVel.Base.AI
{
	public class AIStateDead : ABaseAIState
	{
		/// <summary>
		/// Starts at zero because each entry creates a new state object.
		/// </summary>
		private float m_fDeadTime;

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
			this.m_fDeadTime += Time.deltaTime;
			if (this.m_fDeadTime >= 10f)
			{
				UnityEngine.Object.Destroy(this.aiCore.GetOwner().gameObject);
			}
		}
	}
}
