/*
 * Holds at most one queued operation for a character. Each Update asks whether it can execute now;
 * if so, it runs and is cleared. If not, it stays queued and is retried on the next Update.
 */
#region

using VeldaVel.Base.Oper;
using UnityEngine;

#endregion

namespace VeldaVel.Base.Oper
{
    public class OperController
    {
        private GameChar m_charOwner;

        private BaseOper m_operQueued;

        public OperController()
        {
        }

        public void Init(GameChar charIn)
        {
            m_charOwner = charIn;
        }

        public void Update()
        {
            TryExecuteOperQueued();
        }

        private void TryExecuteOperQueued()
        {
            if (m_operQueued == null)
            {
                return;
            }

            if (m_operQueued.CanExecute())
            {
                m_operQueued.Execute();
                m_operQueued = null;
            }
        }
    }
}
