/*
 * Defines the base character control, whose hooks are empty and whose GetSpeciality returns null.
 * Also defines a role variant that only stores the owner, its move controller and a fresh
 * speciality.
 */
namespace VeldaVel.Base.AI
{
    public class CoreControl
    {
        public CoreControl()
        {
        }

        public virtual void Init(GameChar charIn, AIState.enumAIState stateIdle)
        {
        }

        public virtual void Update()
        {
        }

        public virtual void AttackTarget(UnityEngine.GameObject obj)
        {
        }

        public virtual BaseSpeciality GetSpeciality()
        {
            return null;
        }

        public virtual void OnDead()
        {
        }

        public virtual void OnBeAttacked(GameChar charAttacker)
        {
        }

        public virtual void BeAttackFreeze(float fFreezeTime)
        {
        }

    }

    /// <summary>
    /// Overrides only Init, GetSpeciality and AttackTarget. Update, OnDead, OnBeAttacked and
    /// BeAttackFreeze stay the empty base versions.
    /// </summary>
    public class RoleCoreControl : CoreControl
    {
        private GameChar m_charOwner = null;
        private MoveController m_ctrlMove = null;
        private BaseSpeciality m_speciality = null;

        public RoleCoreControl()
        {
        }

        /// <summary>
        /// Keeps the owner, its move controller and a new speciality. stateIdle is ignored and no
        /// state is entered.
        /// </summary>
        public override void Init(GameChar charIn, AIState.enumAIState stateIdle)
        {
            m_charOwner = charIn;
            m_ctrlMove = charIn.GetMoveCtrl();
            // Each Init call replaces the speciality, so values set on the earlier object no
            // longer reach this control.
            m_speciality = new BaseSpeciality();
        }

        public override BaseSpeciality GetSpeciality()
        {
            return m_speciality;
        }

        public override void AttackTarget(UnityEngine.GameObject obj)
        {
        }
    }
}
