/*
 * Base class and factory for AI states. CreateAIState turns an enum value into a new state object,
 * stores the value and binds it to the core; cores then drive it through OnEnter, Update,
 * OnBeAttacked and OnLeave, whose base versions do nothing.
 */
namespace VeldaVel.Base.AI
{
	public class AIState
	{
		public enum enumAIState
		{
			AIState_null,
			AIState_Idle,
			AIState_IdleMove,
			AIState_MoveTo,
			AIState_Dead,
			AIState_FollowTarget,
			AIState_RoleIdle,
			AIState_AttackTarget,
			AIState_TraceTarget,
			AIState_WatchEnemy,
			AIState_WETurnAround,
			AIState_BeAttackFreeze,
			AIState_BeAttackRaise,
			RAIState_Idle,
			RAIState_Dead,
			RAIState_CombatWait,
			RAIState_MoveTo,
			RAIState_DoAction,
			RAIState_MeleeTraceTarget,
			RAIState_MeleeAttackTarget,
			RAIState_AttackTarget
		}

		/// <summary>
		/// Set by Create; ABaseAIState and AIStateBeAttackFreeze cast it back to their concrete
		/// core type.
		/// </summary>
		protected IAICoreControl m_aiCore;

		private AIState.enumAIState m_stateType;

		/// <summary>
		/// Values without a case, such as AIState_null, leave aiState null, so the method returns
		/// null and neither setter runs.
		/// </summary>
		public static AIState CreateAIState(IAICoreControl aiCore, AIState.enumAIState state)
		{
			AIState aiState = null;
			switch (state)
			{
			case AIState.enumAIState.AIState_Idle:
				aiState = new AIStateIdle();
				break;
			case AIState.enumAIState.AIState_IdleMove:
				aiState = new AIStateIdleMove();
				break;
			case AIState.enumAIState.AIState_FollowTarget:
				aiState = new AIStateFollow();
				break;
			case AIState.enumAIState.AIState_RoleIdle:
				aiState = new AIStateRoleIdle();
				break;
			case AIState.enumAIState.AIState_MoveTo:
				aiState = new AIStateMoveTo();
				break;
			case AIState.enumAIState.AIState_AttackTarget:
				aiState = new AIStateAttackTarget();
				break;
			case AIState.enumAIState.AIState_TraceTarget:
				aiState = new AIStateTraceTarget();
				break;
			case AIState.enumAIState.AIState_Dead:
				aiState = new AIStateDead();
				break;
			case AIState.enumAIState.AIState_WatchEnemy:
				aiState = new AIStateWatchEnemy();
				break;
			case AIState.enumAIState.AIState_WETurnAround:
				aiState = new AIStateWETurnAround();
				break;
			case AIState.enumAIState.AIState_BeAttackFreeze:
				aiState = new AIStateBeAttackFreeze();
				break;
			case AIState.enumAIState.AIState_BeAttackRaise:
				aiState = new AIStateBeAttackRaise();
				break;
			case AIState.enumAIState.RAIState_Idle:
			// RAIState_Dead builds the same RAIStateIdle class as RAIState_Idle; the stored type
			// still tells them apart.
			case AIState.enumAIState.RAIState_Dead:
				aiState = new RAIStateIdle();
				break;
			case AIState.enumAIState.RAIState_MoveTo:
				aiState = new RAIStateMoveTo();
				break;
			case AIState.enumAIState.RAIState_DoAction:
				aiState = new RAIStateDoAction();
				break;
			case AIState.enumAIState.RAIState_CombatWait:
				aiState = new RAIStateCombatWait();
				break;
			case AIState.enumAIState.RAIState_MeleeAttackTarget:
				aiState = new RAIMeleeAttackTarget();
				break;
			case AIState.enumAIState.RAIState_MeleeTraceTarget:
				aiState = new RAIMeleeTraceTarget();
				break;
			case AIState.enumAIState.RAIState_AttackTarget:
				aiState = new RAIStayAttackTarget();
				break;
			}
			if (aiState != null)
			{
				aiState.SetStateType(state);
				aiState.Create(aiCore);
			}
			return aiState;
		}

		protected void SetStateType(AIState.enumAIState state)
		{
			this.m_stateType = state;
		}

		/// <summary>
		/// Overrides must call base.Create before using the core; AIStateFollow reads aiCore
		/// straight after that call.
		/// </summary>
		public virtual void Create(IAICoreControl core)
		{
			this.m_aiCore = core;
		}

		/// <summary>
		/// Called by ChangeState after the previous state's OnLeave.
		/// </summary>
		public virtual void OnEnter()
		{
		}

		public virtual void OnLeave()
		{
		}

		public virtual void Update()
		{
		}

		public virtual void OnBeAttacked(GameChar charAttacker)
		{
		}
	}
}
