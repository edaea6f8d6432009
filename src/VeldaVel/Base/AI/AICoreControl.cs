/*
 * Drives one character's AI as a state machine. Init caches the owner's controllers, creates a
 * BaseSpeciality and enters the given idle state; Update and OnBeAttacked pass through to the
 * current state object. ChangeState swaps state objects through AIState.CreateAIState, calling
 * OnLeave on the old one and OnEnter on the new. AttackTarget picks a target and enters the combat
 * state, which defaults to TraceTarget; BackToNormal returns to combat if a target is held, else
 * to idle.
 */
using UnityEngine;

namespace VeldaVel.Base.AI
{
	public class AICoreControl : IAICoreControl
	{
		private AIState m_aiState;

		private AIState.enumAIState m_state;

		private GameChar m_charOwner;

		private AnimController m_ctrlAnim;

		private MoveController m_ctrlMove;

		private FightController m_ctrlFight;

		private VeldaVel.Skill.SkillController m_ctrlSkill;

		private VeldaVel.Base.Oper.OperController m_ctrlOper;

		private BaseSpeciality m_speciality;

		private GameChar m_charTarget;

		private AIState.enumAIState m_stateIdle = AIState.enumAIState.AIState_Idle;

		/// <summary>
		/// Entered by AttackTarget, AttackCurTarget and BackToNormal; SetCombatState changes which
		/// state that is.
		/// </summary>
		private AIState.enumAIState m_stateCombat = AIState.enumAIState.AIState_TraceTarget;

		private float m_fTraceTimeOut = -1f;

		public AnimController GetAnimCtrl()
		{
			return this.m_ctrlAnim;
		}

		public MoveController GetMoveCtrl()
		{
			return this.m_ctrlMove;
		}

		public FightController GetFightController()
		{
			return this.m_ctrlFight;
		}

		public VeldaVel.Skill.SkillController GetSkillCtrl()
		{
			return this.m_ctrlSkill;
		}

		public GameChar GetOwner()
		{
			return this.m_charOwner;
		}

		public GameChar GetAttackTarget()
		{
			return this.m_charTarget;
		}

		public override BaseSpeciality GetSpeciality()
		{
			return this.m_speciality;
		}

		public AIState.enumAIState GetIdleState()
		{
			return this.m_stateIdle;
		}

		public AIState.enumAIState GetCombatState()
		{
			return this.m_stateCombat;
		}

		public void SetCombatState(AIState.enumAIState state)
		{
			this.m_stateCombat = state;
		}

		public void SetTraceTimeOut(float fTimeOut)
		{
			this.m_fTraceTimeOut = fTimeOut;
		}

		public float GetTraceTimeOut()
		{
			// Supplies the timeout handed to AIStateTraceTarget by TraceCurTarget, so Init must
			// have created m_speciality first.
			return this.m_speciality.fTraceTimeout;
		}

		public override void ChangeState(AIState.enumAIState aiIn)
		{
			// m_state starts as AIState_null, so the first real state always gets through; asking
			// for the current state again keeps the existing object and its timers.
			if (this.m_state == aiIn)
			{
				return;
			}
			if (this.m_aiState != null)
			{
				this.m_aiState.OnLeave();
			}
			this.m_state = aiIn;
			// Each change builds a fresh state object, so fields such as timers start from zero on
			// every entry.
			this.m_aiState = AIState.CreateAIState(this, aiIn);
			this.m_aiState.OnEnter();
		}

		public override void Init(GameChar charIn, AIState.enumAIState stateIdle)
		{
			this.m_charOwner = charIn;
			this.m_ctrlAnim = charIn.GetAnimCtrl();
			this.m_ctrlMove = charIn.GetMoveCtrl();
			this.m_ctrlFight = charIn.GetFightCtrl();
			this.m_ctrlSkill = charIn.GetSkillCtrl();
			this.m_ctrlOper = charIn.GetOperCtrl();
			this.m_speciality = new BaseSpeciality();
			this.m_stateIdle = stateIdle;
			this.ChangeState(stateIdle);
		}

		public override void Update()
		{
			if (this.m_aiState != null)
			{
				this.m_aiState.Update();
			}
		}

		public override void OnDead()
		{
			this.ChangeState(AIState.enumAIState.AIState_Dead);
		}

		public override void OnBeAttacked(GameChar charAttacker)
		{
			if (this.m_aiState != null)
			{
				this.m_aiState.OnBeAttacked(charAttacker);
			}
		}

		public void BackToNormal()
		{
			if (this.m_charTarget != null)
			{
				this.AttackCurTarget();
			}
			else
			{
				this.ChangeState(this.GetIdleState());
			}
		}

		public override void BeAttackFreeze(float fFreezeTime)
		{
			// If the character is already frozen, ChangeState does nothing, but SetFreezeTime
			// below still restarts the countdown on the existing state.
			this.ChangeState(AIState.enumAIState.AIState_BeAttackFreeze);
			AIStateBeAttackFreeze stateFreeze = this.m_aiState as AIStateBeAttackFreeze;
			if (stateFreeze != null)
			{
				stateFreeze.SetFreezeTime(fFreezeTime);
			}
		}

		public void FollowTarget(Transform tran)
		{
			this.ChangeState(AIState.enumAIState.AIState_FollowTarget);
			AIStateFollow stateFollow = this.m_aiState as AIStateFollow;
			Debug.Log("AICorControl FollowTarget:");
			Debug.Log(stateFollow);
			stateFollow.SetFollowTarget(tran);
		}

		public void TraceCurTarget()
		{
			this.ChangeState(AIState.enumAIState.AIState_TraceTarget);
			AIStateTraceTarget stateTrace = this.m_aiState as AIStateTraceTarget;
			if (stateTrace != null)
			{
				stateTrace.SetTimeOut(this.GetTraceTimeOut());
			}
		}

		public override void AttackTarget(GameObject obj)
		{
			GameChar charTarget = obj.GetComponent<GameChar>();
			// Unity's bool conversion treats a missing or destroyed component as false.
			if (!charTarget)
			{
				return;
			}
			if (!this.GetFightController().IsEnemy(charTarget.GetFightCtrl()))
			{
				return;
			}
			if (this.GetFightController().IsDead())
			{
				return;
			}
			this.m_charTarget = charTarget;
			// When already in the combat state, ChangeState ignores this, so only the target
			// switches and the running state continues.
			this.ChangeState(this.GetCombatState());
		}

		public void AttackCurTarget()
		{
			if (!this.m_charTarget)
			{
				return;
			}
			this.ChangeState(this.GetCombatState());
		}

		public bool IsInAttackRange(GameChar charTarget)
		{
			Vector3 v = this.GetOwner().transform.position;
			v -= charTarget.transform.position;
			// Squared distances avoid a square root and include height. Example: range 3 gives 9;
			// an offset of (2, 0, 2) gives 8, so the target is in range.
			return v.sqrMagnitude <= this.m_ctrlFight.GetAttackRange() * this.m_ctrlFight.GetAttackRange();
		}
	}
}
