namespace BrariVex
{
    /// <summary>
    /// A character driven by one current state: switching exits the old state before the new one
    /// enters, and each update runs the current state.
    /// </summary>
    public class CharacterFSM
    {
        public class State
        {
            public void Enter()
            {
                OnEnter();
            }

            public void Exit()
            {
                OnExit();
            }

            public void Update(float deltaTime)
            {
                OnUpdate(deltaTime);
            }

            protected virtual void OnEnter()
            {
            }

            protected virtual void OnExit()
            {
            }

            protected virtual void OnUpdate(float deltaTime)
            {
            }
        }

        private State m_CurrentState;

        /// <summary>
        /// A state may switch again from its OnEnter; the last switch wins.
        /// </summary>
        protected void SwitchFSM(State state)
        {
            if (m_CurrentState != null)
            {
                m_CurrentState.Exit();
            }
            m_CurrentState = state;
            if (m_CurrentState != null)
            {
                m_CurrentState.Enter();
            }
        }

        protected void UpdateFSM(float deltaTime)
        {
            if (m_CurrentState != null)
            {
                m_CurrentState.Update(deltaTime);
            }
        }
    }
}
