/*
 * Base for character operations: CanExecute gates running (true by default) and Execute does
 * nothing.
 */
#region

using UnityEngine;

#endregion

namespace VeldaVel.Base.Oper
{
    public class BaseOper
    {
        private enumOperType m_operType;

        protected GameChar m_owner;

        public virtual bool CanExecute()
        {
            return true;
        }

        public virtual void Execute()
        {
        }
    }
}
