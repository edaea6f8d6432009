/*
 * Counter for one character state, active while adds exceed releases; releases below zero aren't
 * blocked.
 */
namespace Game.CharState
{
    public class StateRef
    {
        int m_iRefCount;

        public StateRef()
        {
        }

        public void AddRef()
        {
            m_iRefCount++;
        }

        public void ReleaseRef()
        {
            m_iRefCount--;
        }

        public bool IsInState()
        {
            return m_iRefCount > 0;
        }
    }
}
