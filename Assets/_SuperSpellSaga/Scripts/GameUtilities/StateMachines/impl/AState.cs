/*
 * Base class for states. The machine calls the IState methods, which track IsActive and forward to
 * protected virtual hooks that subclasses override.
 */
using GameUtilities.StateMachines.api;

namespace GameUtilities.StateMachines.impl
{
    public class AState : IState
    {
        public event StateFinishedEventDelegate StateFinishedEvent;
        public IStateMachine StateMachine { get; set; }
        public bool IsActive { get; private set; }
        
        void IState.EnterState()
        {
            IsActive = true;
            EnterState();
        }

        void IState.ExitState()
        {
            // Cleared before the ExitState hook runs, so a Finish call from inside that hook
            // raises nothing.
            IsActive = false;
            ExitState();
        }
        
        void IState.UpdateState()
        {
            UpdateState();
        }
        
        protected virtual void EnterState()
        {
            
        }

        protected virtual void ExitState()
        {
            
        }

        protected virtual void UpdateState()
        {

        }

        public void ResetState()
        {
            
        }
        
        public void Finish()
        {
            // Finish is ignored unless the state is active and has a subscriber.
            if (IsActive && StateFinishedEvent != null)
            {
                StateFinishedEvent();
            }
        }
    }
}
