/*
 * Runs a list of states one after another. Each state is entered and then updated through Update,
 * and when it raises StateFinishedEvent the machine moves to the next index. StartSequence
 * restarts from the first state, and Stop exits the active state. OnStateMachineFinishedEvent is
 * raised once the index passes the last state.
 */
using System.Collections.Generic;
using GameUtilities.StateMachines.api;
using GameUtilities.StateMachines.Enums;
using UnityUtilities.Extensions;

namespace GameUtilities.StateMachines.Linear
{
    public class LinearStateMachine : IStateMachine
    {
        private readonly List<IState> sequence;
        private int currentIndex;
        
        public EStateMachineStates State { get; private set; }
        public bool IsRunning => State == EStateMachineStates.Running;
        public IEnumerable<IState> States => sequence;
        public IState ActiveState { get; private set; }
        
        public event System.Action OnStateMachineFinishedEvent;

        public LinearStateMachine()
        {
            sequence = new List<IState>();
        }
        
        public void AddState(IState state)
        {
            sequence.Add(state);
        }

        public void StartSequence()
        {
            Stop();
            if (!IsRunning)
            {
                // Starts at -1 because NextState increments before indexing, so the first state
                // entered is sequence[0].
                currentIndex = -1;
                State = EStateMachineStates.Running;
                NextState();
            }
        }
        
        public void Stop()
        {
            if (IsRunning)
            {
                ActiveState.ExitState();
                ActiveState = null;
            }
            State = EStateMachineStates.Stopped;
        }

        public void Reset()
        {
            Stop();
            // ResetState is called on every state in list order, after the active one has been
            // exited by Stop.
            foreach (var state in sequence)
            {
                state.ResetState();
            }
        }
        
        public void Update()
        {
            if (IsRunning)
            {
                ActiveState.UpdateState();
            }
        }

        #region Private Methods

        private void NextState()
        {
            currentIndex++;
            if (currentIndex < sequence.Count)
            {
                EnterState(sequence[currentIndex]);
            }
            else
            {
                // For an empty sequence this runs straight from StartSequence, with no state
                // entered.
                OnStateMachineFinishedEvent.TryInvoke();
            }
        }

        private void EnterState(IState state)
        {
            if (ActiveState != null)
            {
                // Unsubscribe before ExitState so a Finish raised while the old state exits cannot
                // advance the index a second time.
                ActiveState.StateFinishedEvent -= OnStateFinished;
                ActiveState.ExitState();
            }
            ActiveState = state;
            state.StateFinishedEvent += OnStateFinished;
            state.EnterState();
        }

        private void OnStateFinished()
        {
            NextState();
        }

        #endregion
    }
}
