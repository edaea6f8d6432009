/*
 * Runs round-based combat AI through one current state object, which ChangeState replaces by
 * leaving the old state, creating the new one and entering it. Init caches the owner's controllers
 * and a new speciality, then enters the given idle state. Update runs the current state and then
 * the task queue each frame. AttackTarget picks an enemy and enters the combat state. Attack
 * states finish through Combat_BackToWait, which may run one queued operation command. Melee
 * checks use a fixed range of 1.5 on the ground plane.
 */
using UnityEngine;

using VeldaVel.Util;
using VeldaVel.Base.Oper;
using VeldaVel.Skill;
using VeldaVel.Struct;
using QueuedTaskQueue;

namespace VeldaVel.Base.AI
{
    /// <summary>
    /// AI核心控制模块
    /// 管理AI的状态
    /// </summary>
    public class RoundAICoreControl : IAICoreControl
    {		
        //存储AI状态
        private AIState         m_aiState           = null;
		/// <summary>
		/// Starts at the enum's zero value. If the first ChangeState asks for that value, it
		/// returns early and no state object is created.
		/// </summary>
		private AIState.enumAIState	m_state;
		
		//基础的接口控制
		private GameChar        m_charOwner         = null;		//拥有AI控制的角色
		private AnimController  m_ctrlAnim          = null;		//动画控制
		private MoveController  m_ctrlMove          = null;		//移动控制
		private FightController m_ctrlFight         = null;		//战斗属性控制
		private SkillController	m_ctrlSkill			= null;		//技能控制
        private OperController  m_ctrlOper          = null;     //操作控制
		
		//AI使用的数据
		private BaseSpeciality  m_speciality        = null;		//AI控制表
		private GameChar		m_charTarget		= null;		//攻击对象
        private AIState.enumAIState   m_stateIdle         = AIState.enumAIState.AIState_Idle;
        /// <summary>
        /// The state that AttackTarget and Combat_BackToWait enter; SetCombatState replaces it.
        /// </summary>
        private AIState.enumAIState   m_stateCombat       = AIState.enumAIState.AIState_TraceTarget;

        //存储自动操作命令队列
        private COperCmdQueue m_queueOPCmd = new COperCmdQueue();
        //存储AI操作命令队列
        private QueuedTaskQueue.TaskQueue m_queueAIState = new QueuedTaskQueue.TaskQueue();

		//对首次跟踪的等待时间
		float		m_fTraceTimeOut = -1.0f;
		#region 获取动画接口的控制类
		public AnimController GetAnimCtrl()
		{
			return m_ctrlAnim;
		}
		#endregion
		
		#region 获取移动接口的控制类
		public MoveController GetMoveCtrl()
		{
			return m_ctrlMove;
		}
		#endregion
		
		#region 获取属性接口的控制类
		public FightController GetFightController()
		{
			return m_ctrlFight;
		}
		#endregion
		
		#region 获取到技能控调
		public SkillController GetSkillCtrl()
		{
			return m_ctrlSkill;
		}
		#endregion
		
		/// <summary>
		/// 获取AI控制的角色类
		/// </summary>
		/// <returns></returns>
		public GameChar GetOwner()
		{
			return m_charOwner;
		}
		
		/// <summary>
		/// 获取攻击目标
		/// </summary>
		/// <returns></returns>
		public GameChar GetAttackTarget()
		{
			return m_charTarget;
		}
		
		#region SkillID
		object _skillID;
		public object GetSkillID()
		{
			return _skillID;
		}
		#endregion

		/// <summary>
		/// 获取AI控制的专长信息
		/// </summary>
		/// <returns></returns>
		public override BaseSpeciality GetSpeciality()
		{
			return m_speciality;
		}

		//存储战斗状态
		bool	_bIsRoundEnd = false;
		public AIState.enumAIState GetCombatState()
		{
			return m_stateCombat;
		}
		public void SetCombatState( AIState.enumAIState state )
		{
			m_stateCombat = state;
		}
		
		public float GetTraceTimeOut()
		{
			// Reads the speciality created in Init, so Init must have run first.
			return m_speciality.fTraceTimeout;
		}
		
		/// <summary>
		/// 创建AI状态
		/// </summary>
		/// <param name="aiIn"></param>
		public override void ChangeState( AIState.enumAIState aiIn )
		{
			// Asking for the current state does nothing: the state is neither left nor re-entered.
			if( m_state == aiIn )
				return;
			
			if( m_aiState != null )
				m_aiState.OnLeave();
			
			//关闭旧状态
			m_state = aiIn;
			//创建新状态
			m_aiState = AIState.CreateAIState( this, aiIn );
			
			// m_state and m_aiState are already updated here, so a state may call ChangeState from
			// its own OnEnter. RAIStayAttackTarget does this when it has no target.
			m_aiState.OnEnter();
		}
		
		#region 初始化
		/// <summary>
		/// 初始化AI
		/// </summary>
		/// <param name="charIn"></param>
		public override void Init( GameChar charIn, AIState.enumAIState stateIdle )
        {
            m_charOwner         = charIn;
            m_ctrlAnim          = charIn.GetAnimCtrl();
            m_ctrlMove          = charIn.GetMoveCtrl();
            m_ctrlFight         = charIn.GetFightCtrl();
            m_ctrlSkill         = charIn.GetSkillCtrl();
            m_ctrlOper          = charIn.GetOperCtrl();
			
            m_speciality        = new BaseSpeciality();
            
            // The idle state is entered last, so its OnEnter can already use every cached
            // controller.
            m_stateIdle = stateIdle;
            //设置AI不同的初始化模式
            ChangeState( stateIdle );
		}
		#endregion

		#region 更新
		/// <summary>
		/// 帧更新函数
		/// </summary>
		public override void Update()
        {
            if( m_aiState != null )
                m_aiState.Update();

            if( m_queueAIState != null )
                m_queueAIState.Update();
        }
		#endregion

		#region 量招营到死亡的时候
		/// <summary>
		/// 死亡
		/// </summary>
		public override void OnDead()
        {

        }
		#endregion

		#region 受攻击的动作
		public override void OnBeAttacked( GameChar charAttacker )
		{
			if( m_aiState != null )
			{
				m_aiState.OnBeAttacked( charAttacker );
			}
		}
		#endregion

        /// <summary>
        /// 被对方控制
        /// </summary>
        /// <param name="fFreezeTime"></param>
        public override void BeAttackFreeze( float fFreezeTime )
        {
			// If the AI is already frozen, ChangeState returns early and the existing freeze state
			// just gets the new time.
			ChangeState( AIState.enumAIState.AIState_BeAttackFreeze );
			AIStateBeAttackFreeze stateFreeze = ( m_aiState as AIStateBeAttackFreeze );
			if( stateFreeze == null )
				return;
			
			stateFreeze.SetFreezeTime( fFreezeTime );
        }

		/// <summary>
		/// 追踪目标
		/// </summary>
		public void TraceCurTarget()
		{
			// The round AI traces with its own melee state: AIStateTraceTarget reads its core as an
			// AICoreControl and fails on this one. The melee trace keeps its own timeout, so the cast
			// below gives null and no timeout is set.
			ChangeState( AIState.enumAIState.RAIState_MeleeTraceTarget );
			AIStateTraceTarget stateTrace = ( m_aiState as AIStateTraceTarget );
			if( stateTrace == null )
				return;
			
			stateTrace.SetTimeOut( GetTraceTimeOut() );
		}

		#region 攻击目标
		/// <summary>
		/// 攻击目标
		/// </summary>
		/// <param name="obj"></param>
		public override void AttackTarget( GameObject obj )
        {
            GameChar target = obj.GetComponent<GameChar>();
            if( target == null )
                return;

			if( GetFightController().IsEnemy( target.GetFightCtrl() ) == false )
				return;

			if( GetFightController().IsDead() )
				return;

			// When the combat state is already current, only the target changes and the state is
			// not re-entered.
			m_charTarget = target;
			ChangeState( GetCombatState() );
        }
		#endregion

        #region 快捷判断是否执行技能
        public bool IsDoingSkill()
        {
            return GetSkillCtrl().IsDoingSkill();
        }
        #endregion

        #region 判断是否有新操作指示
        public bool HasNewOP()
        {
            return m_queueOPCmd.HasNewOper();
        }
        #endregion

        public bool IsRoundEnd()
        {
            return _bIsRoundEnd;
        }

        #region 回到等待状态的大循环
        public void Combat_BackToWait()
        {
			// The later ChangeState calls to the same state return at once, unless the combat
			// state's OnEnter has moved the AI elsewhere. The net effect is to enter the combat
			// state, then run one queued command if the round has not ended.
			ChangeState( GetCombatState() );

            if( IsRoundEnd() )
            {	//回合结束
                ChangeState( GetCombatState() );
                return;
            }

            if( HasNewOP() )
            {	//该player按下了命令的命令
                ContinueNextCmd();
                return;
            }

            ChangeState( GetCombatState() );
        }
        #endregion

        #region 继续下一个命令
        private void ContinueNextCmd()
        {
            // HasNewOP has confirmed the queue is not empty. The popped command runs against this
            // core.
            OperCmd op = m_queueOPCmd.PopCmd();
            op.Execute( this );
        }
        #endregion

		// Vv ---- 近战攻击的逻辑方法
		#region 获取近战距离
		/// <summary>
		/// 获取近战距离
		/// </summary>
		/// <returns></returns>
		public float GetMeleeAttackRange()
		{
			// The range is 0 when there is no target, so Melee_RangeCanAttack then passes only at
			// zero distance.
			if( GetAttackTarget() == null )
				return 0.0f;
			
			//目前是固定1.5
			return 1.5f;
		}
		#endregion
		
		#region 近战攻击
		public bool Melee_RangeCanAttack( GameChar cTarget )
        {
            Vector3 vSelf    = GetOwner().transform.position;
            Vector3 vTarget  = cTarget.transform.position;
            Vector3 vBetween = vTarget - vSelf;
            // Height is dropped. Example: self at (0,0,0), target at (1,2,1). The flat distance is
            // about 1.41, within 1.5, so the check passes.
            vBetween.y = 0.0f;
            float fBetween = vBetween.magnitude;
            
            float fAttackRange = GetMeleeAttackRange();
            if( fAttackRange >= fBetween )
                return true;
            
            return false;
        }
		#endregion
		
    }
}
