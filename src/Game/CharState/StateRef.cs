namespace Game.CharState
{
    public class StateRef
    {
        int m_iState;

        public StateRef()
        {
        }

        public void AddRef()
        {
            m_iState++;
        }

        public void ReleaseRef()
        {
            // The count can drop below zero, and then it takes more than one add to re-enter.
            m_iState--;
        }

        public bool IsInState()
        {
            return m_iState > 0;
        }
    }
}
