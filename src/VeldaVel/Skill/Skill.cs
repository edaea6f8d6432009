/*
 * Runs timed skills for a game character. A SkillController holds the live Skill objects. It
 * creates new ones through a static factory when the character's state allows, and ticks each one
 * once per frame. When a skill has nothing left to run, the controller tells the owner, cleans the
 * skill and hands it to the shared object pool. Each Skill holds pooled BaseSkillAction objects: a
 * queue of actions waiting for their delay, and a list of started actions that run over a
 * duration. Actions leave a Skill only by being freed, after they are started, ended or broken.
 */
using System;
using System.Collections.Generic;
using VeldaVel.Sound;
using VeldaVel.Res;
using UnityEngine;

namespace VeldaVel.Skill
{
    public class BaseSkillAction : SimplePoolObj
    {
        /// <summary>
        /// Seconds on the owning skill's clock, m_fTimePassed, after which this action may start.
        /// </summary>
        public float m_fDelay;
        /// <summary>
        /// Zero marks an instant action, which is started and freed at once. Any other value keeps
        /// the action running until m_fExecuted reaches it.
        /// </summary>
        public float m_fDuration;
        public float m_fExecuted;

        public bool IsDurationAction()
        {
            return m_fDuration != 0;
        }
        /// <summary>
        /// Example: with a duration of 0.5 and frames of 0.2 s, m_fExecuted goes 0.2, 0.4, 0.6, so
        /// the action ends on its third Execute.
        /// </summary>
        public bool IsOver()
        {
            return m_fExecuted >= m_fDuration;
        }

        /// <summary>
        /// Timing is reset on every pool init, so a reused action starts with no elapsed time.
        /// </summary>
        public override void spoInit()
        {
            m_fDelay = 0;
            m_fDuration = 0;
            m_fExecuted = 0;

            base.spoInit();
        }

        public override void spoCleanup()
        {
        }
        public virtual void Start(Skill skill)
        {
        }
        /// <summary>
        /// Overrides must call this base method or advance m_fExecuted themselves; otherwise IsOver
        /// never turns true for a positive duration.
        /// </summary>
        public virtual void Execute(Skill skill)
        {
            m_fExecuted += Time.deltaTime;
        }
        public virtual void OnEnd(Skill skill)
        {
        }
        public virtual void OnBreak(Skill skill)
        {
        }
    }

    /// <summary>
    /// StartSkillEx calls CreateSkill on the controller's static factory. This base version yields
    /// null, which AddSkill ignores.
    /// </summary>
    public class ISkillFactory
    {
        public virtual Skill CreateSkill(SkillController ctrl, object[] args)
        {
            return null;
        }
    }
    public class Skill
    {
        object _skillID;
        public object GetSkillID()
        {
            return _skillID;
        }

        int m_iActionTemplateID;

        public void SetOwner(GameChar c)
        {
            this.m_char = c;
        }
        GameChar m_char;
        GameChar m_cCastTarget = null;


        /// <summary>
        /// Actions waiting to start, in start order. Only the head is checked, so entries must be
        /// sorted by delay.
        /// </summary>
        List<BaseSkillAction> m_queueSkillAcion = new List<BaseSkillAction>();
        float _fLastActionDelay = 0;


        /// <summary>
        /// Started actions with a non-zero duration, executed every frame until they are over.
        /// </summary>
        List<BaseSkillAction> m_listSkillAcionDuration = new List<BaseSkillAction>();


        /// <summary>
        /// Breaks first so pending actions get OnBreak and go back to the pool before the owner and
        /// targets are dropped. The clock starts over for a pooled reuse.
        /// </summary>
        public void Cleanup()
        {
            BreakSkill();
            m_fTimePassed = 0;
            m_char = null;
            m_cCastTarget = null;
            m_listTargets.Clear();
        }

        float m_fTimePassed = 0;
        /// <summary>
        /// Duration actions run before queued ones start, so an action started in this frame gets
        /// its first Execute on the next Update.
        /// </summary>
        public void Update()
        {
            m_fTimePassed += Time.deltaTime;

            ExecuteDuration();

            StartQueuedSkillAction();
        }


        void StartQueuedSkillAction()
        {
            if (m_queueSkillAcion.Count == 0) return;

            do
            {
                BaseSkillAction sa = m_queueSkillAcion[0];

                // Stops at the first action not yet due; later entries wait even if their own
                // delay is smaller. Example: delays 0.3 then 0.1 both start at 0.3 s.
                if (sa.m_fDelay > m_fTimePassed) break;

                sa.Start(this);
                if (sa.IsDurationAction())
                    m_listSkillAcionDuration.Add(sa);
                else
                    sa.Free();

                m_queueSkillAcion.RemoveAt(0);
            }
            while (m_queueSkillAcion.Count != 0);
        }

        void ExecuteDuration()
        {
            if (m_listSkillAcionDuration.Count == 0) return;

            int i = 0;
            do
            {
                BaseSkillAction sa = m_listSkillAcionDuration[i];

                sa.Execute(this);

                if (sa.IsOver())
                {
                    sa.OnEnd(this);
                    sa.Free();
                    // Removing at i shifts the next action into slot i, so i is advanced only when
                    // nothing was removed.
                    m_listSkillAcionDuration.RemoveAt(i);
                }
                else
                {
                    ++i;
                }
            } while (i < m_listSkillAcionDuration.Count);
        }

        /// <summary>
        /// A skill that holds no actions at all counts as ended, so the controller retires it on
        /// its next update.
        /// </summary>
        public bool IsAllEnd()
        {
            return m_listSkillAcionDuration.Count == 0 && m_queueSkillAcion.Count == 0;
        }



        /// <summary>
        /// Running actions get OnBreak before they are freed. Queued actions were never started, so
        /// they are freed without a callback.
        /// </summary>
        public void BreakSkill()
        {
            for (int i = 0; i < m_listSkillAcionDuration.Count; ++i)
            {
                BaseSkillAction sa = m_listSkillAcionDuration[i];
                sa.OnBreak(this);
                sa.Free();
            }
            m_listSkillAcionDuration.Clear();

            for (int i = 0; i < m_queueSkillAcion.Count; ++i)
            {
                m_queueSkillAcion[i].Free();
            }
            m_queueSkillAcion.Clear();
        }
        
        List<GameChar> m_listTargets = new List<GameChar>();
    }

    /// <summary>
    /// Holds the owner's active skills. Init must run before StartSkillEx, because StartSkillEx
    /// reads the state controller that Init stores.
    /// </summary>
    public class SkillController
    {
        static ISkillFactory _skillFactory = null;
        GameChar m_owner;
        Game.CharState.StateController m_ctrlState = null;
        SoundController m_ctrlSound = null;

        bool m_bCanStartSkill = true;

        List<Skill> m_skill = new List<Skill>();
        public SkillController()
        {
        }
        public bool Init(GameChar c)
        {
            m_owner = c;
            m_ctrlState = m_owner.GetStateCtrl();
            m_ctrlSound = m_owner.GetSoundCtrl();
            return true;
        }



        public bool IsDoingSkill()
        {
            return m_skill.Count > 0;
        }



        public void StartSkill(int iSkillID)
        {

        }


        public void OnDead()
        {
            Stop();
        }
        /// <summary>
        /// Unlike a natural end, Stop breaks each skill without calling Char_OnPostSkill or Cleanup
        /// and without returning it to the pool.
        /// </summary>
        public void Stop()
        {
            for (int i = 0; i < m_skill.Count; i++)
            {
                m_skill[i].BreakSkill();
            }
            m_skill.Clear();
        }

        public void Update()
        {
            UpdateSkill();
        }

        void UpdateSkill()
        {
            // The owner gets the finished skill's id before Cleanup clears the skill's owner.
            // Indexing works as in Skill.ExecuteDuration: i is not advanced after a removal.
            if (m_skill.Count == 0) return;
            int i = 0;
            do
            {
                Skill s = m_skill[i];
                s.Update();

                if (s.IsAllEnd())
                {
                    if (m_owner != null)
                    {
                        m_owner.Char_OnPostSkill(s.GetSkillID());
                    }
                    s.Cleanup();

                    VeldaVel.Struct.Singleton<SimpleObjectPool>.It.Free(s);

                    m_skill.RemoveAt(i);
                }
                else
                {
                    ++i;
                }
            }
            while (i < m_skill.Count);
        }

        /// <summary>
        /// Packs the id and the target, in that order, into the params array passed to the factory.
        /// </summary>
        public void WF_StartSkill(object skillID, GameChar cTarget)
        {
            StartSkillEx(skillID, cTarget);
        }
        public void StartSkillEx(params object[] args)
        {
            // Characters in the state that forbids initiative skills start nothing.
            if (m_ctrlState.IsState(Game.CharState.enumCharState.CharState_CanNotCharStartInitiativeSkill))
            {//晕、冰冻 不能主动攻击了
                return;
            }
            if (_skillFactory == null) return;
            Skill skill = _skillFactory.CreateSkill(this,args);
            AddSkill(skill);
        }
        public void AddSkill(Skill skill)
        {
            // A null from the factory is dropped here. A kept skill gets this controller's
            // character as owner before its first update.
            if (skill == null) return;
            skill.SetOwner(m_owner);
            m_skill.Add(skill);
        }
    }
}
