/*
 * Tracks character states as reference counts, one StateRef for each enumCharState value below
 * CharState_Max, so several sources can hold the same state at once. AddState and RemoveState
 * adjust the count and tell the owner GameChar when a state is entered or left, so Init must set
 * the owner before either is called.
 */
namespace Game.CharState
{
    public class StateController  
    {
        private const enumCharState const_stateBegin = Game.CharState.enumCharState.CharState_CanNotMove;

        public GameChar m_owner;
		protected StateRef[] m_states = new StateRef[(int)Game.CharState.enumCharState.CharState_Max];

        public StateController() 
        {
			for(int i=0; i<(int)Game.CharState.enumCharState.CharState_Max; i++ )
            {
                m_states[i] = new StateRef();
            }
        }

        public bool Init(GameChar c)
        {
			m_owner = c;
            return true;
        }
		
        public void AddState(Game.CharState.enumCharState state)
        {
			int iIndex = (int)(state);
            bool bWasInState = m_states[iIndex].IsInState();

            m_states[iIndex].AddRef();

            // 第一次进入状态
            if (!bWasInState && m_states[iIndex].IsInState())
            {
                OnEnterState(state);
            }
        }

        public void RemoveState(Game.CharState.enumCharState state)
        {
			int iIndex = (int)(state);

            m_states[iIndex].ReleaseRef();

            // 第一次脱离状态时
            if (m_states[iIndex].IsInState()== false)
            {
                OnLeaveState(state);
            }
        }

        public bool IsState(Game.CharState.enumCharState state )
        {
			int iIndex = (int)(state);

            return this.m_states[iIndex].IsInState();
        }

        // 进入状态时处理逻辑
        private void OnEnterState(Game.CharState.enumCharState state)
        {
            m_owner.OnEnterState(state);
        }

        private void OnLeaveState(Game.CharState.enumCharState state)
        {
            m_owner.OnLeaveState(state);
        }
    }
}
