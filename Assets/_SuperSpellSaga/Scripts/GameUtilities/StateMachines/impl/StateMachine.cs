/*
 * A graph state machine. States are registered with AddState and linked by AddStateTransition into
 * per-state lists of transitions, each with a target; Start enters DefaultState. A switch can
 * happen along two paths: Update checks the active state's transitions flagged
 * InterruptPreviousState on every call, and a state's StateFinishedEvent makes OnStateFinished
 * check all of that state's transitions. On both paths the transition is handed the shared
 * StateSwitch, whose SwitchState exits the source, swaps activeState and enters the target.
 */
using System;
using System.Collections.Generic;
using GameUtilities.StateMachines.api;
using GameUtilities.StateMachines.Enums;

namespace GameUtilities.StateMachines.impl
{
    public class StateMachine : IStateMachine
    {
        #region Public Properties

        public EStateMachineStates State { get; private set; }
        public bool IsRunning => State == EStateMachineStates.Running;

        /// <summary>
        /// Null before the first Start; Stop does not clear it, so the last active state is still
        /// reported afterwards.
        /// </summary>
        public IState ActiveState => activeState?.State;
        public IState DefaultState { get; private set; }

        public IEnumerable<IState> States => states.Keys;



        #endregion

        #region Private Properties

        private StateVO activeState;
        /// <summary>
        /// Pairs each registered state with its outgoing transitions and with the finish handler
        /// added for it.
        /// </summary>
        private readonly Dictionary<IState, StateVO> states;
        /// <summary>
        /// One StateSwitch is reused for every transition; its source and target are overwritten
        /// just before each TransitToState call.
        /// </summary>
        private readonly StateSwitch stateSwitch;
        
        #endregion

        #region Constructor

        public StateMachine()
        {
            states = new Dictionary<IState, StateVO>();
            State = EStateMachineStates.Stopped;
            stateSwitch = new StateSwitch(this);
        }

        #endregion

        #region Interface

        public void Start()
        {
            if (!IsRunning)
            {
                if (DefaultState == null)
                {
                    throw new NullReferenceException("The default state is null!");
                }
                State = EStateMachineStates.Running;
                // Each Start enters DefaultState again, not the state that was active at the last
                // Stop.
                activeState = states[DefaultState];
                activeState.State.EnterState();
            }
        }
        
        public void Stop()
        {
            if (IsRunning)
            {
                State = EStateMachineStates.Stopped;
                
                if (activeState != null)
                {
                    activeState.State.ExitState();
                }
            }
        }
        
        public void Update()
        {
            if (IsRunning)
            {
                activeState.State.UpdateState();
                
                // A transition whose TransitToState does not actually switch leaves activeState
                // equal to currentState, so the loop goes on to the next transition.
                var currentState = activeState;
                foreach (var transition in currentState.Transitions)
                {
                    // Transitions without InterruptPreviousState are skipped here and are only
                    // tried when the state finishes.
                    if (transition.Transition.InterruptPreviousState && transition.Transition.AreRequirementsFullfilled())
                    {
                        stateSwitch.SourceState = activeState.State;
                        stateSwitch.TargetState = transition.TargetState;
                        // The first matching transition that switches the state ends the pass.
                        transition.Transition.TransitToState(stateSwitch);
                        if (activeState != currentState)
                        {
                            break;
                        }
                    }
                }
            }
        }

        public void AddState(IState state)
        {
            if (!states.ContainsKey(state))
            {
                state.StateMachine = this;
                var stateVo = new StateVO(state);
                // A state that is already registered is ignored. The handler closes over stateVo
                // so OnStateFinished knows which state finished, and it is kept in Delegate so
                // Dispose can unsubscribe it. Whichever state is added while DefaultState is null
                // becomes the default.
                var stateFinishEvent = new StateFinishedEventDelegate(() => OnStateFinished(stateVo));
                state.StateFinishedEvent += stateFinishEvent;
                stateVo.Delegate = stateFinishEvent;
                states.Add(state, stateVo);
                if (DefaultState == null)
                {
                    DefaultState = state;
                }
            }
        }

        public bool RemoveState(IState state)
        {
            // The running active state cannot be removed: false is returned and nothing changes.
            if (State == EStateMachineStates.Running && activeState.State == state)
            {
                return false;
            }
            
            if (states.TryGetValue(state, out var stateVo))
            {
                // Dispose detaches the state: its StateMachine is set to null and the finish
                // handler is unsubscribed.
                stateVo.Dispose();
                // Transitions from other states pointing at this state are kept; DefaultState is
                // cleared if it names it.
                if (DefaultState == state)
                {
                    DefaultState = null;
                }
                return states.Remove(state);
            }
            return false;
        }

        public void SetDefaultState(IState state)
        {
            if (!states.ContainsKey(state))
            {
                throw new Exception("The state is not part of the state machine!");
            }
            DefaultState = state;
        }
        
        public void AddStateTransition(IStateTransition transition, IState sourceState, IState targetState)
        {
            if (!states.TryGetValue(sourceState, out var sourceStateVo))
            {
                throw new Exception("The source state is not part of the state machine!");
            }
            
            if (!states.TryGetValue(targetState, out var targetStateVo))
            {
                throw new Exception("The target state is not part of the state machine!");
            }

            // The same transition object may be added for several source states. Each call appends
            // a new TransitionVO, and transitions are tried in the order they were added.
            transition.StateMachine = this;
            var targetTransition = new TransitionVO(transition, targetState);
            sourceStateVo.Transitions.Add(targetTransition);
        }

        public bool RemoveTransition(IStateTransition transition, IState sourceState, IState targetState)
        {
            if (!states.TryGetValue(sourceState, out var sourceStateVo))
            {
                throw new Exception("The source state is not part of the state machine!");
            }

            for (int i = 0; i < sourceStateVo.Transitions.Count; i++)
            {
                var t = sourceStateVo.Transitions[i];
                // Matches both the transition and the target by reference and removes only the
                // first such entry; a target with no entry just yields false.
                if (t.Transition == transition && t.TargetState == targetState)
                {
                    sourceStateVo.Transitions.RemoveAt(i);
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region Private Methods

        private void SwitchState(IState targetState)
        {
            // The target must still be registered, because the dictionary indexer throws
            // KeyNotFoundException otherwise.
            activeState = states[targetState];
        }

        private void OnStateFinished(StateVO stateVo)
        {
            // Unlike Update, this loop has no break and ignores InterruptPreviousState: every
            // transition whose requirements hold gets TransitToState, with SourceState set to
            // whichever state is active at that moment. Example: A finishes with transitions to B
            // and C, both ready. A→B exits A and enters B, then the C transition runs with
            // SourceState set to B, so it exits B and enters C.
            foreach (var transition in stateVo.Transitions)
            {
                if (transition.Transition.AreRequirementsFullfilled())
                {
                    stateSwitch.SourceState = activeState.State;
                    stateSwitch.TargetState = transition.TargetState;
                    transition.Transition.TransitToState(stateSwitch);
                }
            }
        }
        
        #endregion

        #region Internal Types

        private class StateVO : IDisposable
        {
            public readonly IState State;
            public readonly IList<TransitionVO> Transitions;
            /// <summary>
            /// Set by AddState after construction; Dispose only unsubscribes when it is non-null.
            /// </summary>
            public StateFinishedEventDelegate Delegate;
            
            public StateVO(IState state)
            {
                State = state;
                Transitions = new List<TransitionVO>();
            }

            public void Dispose()
            {
                State.StateMachine = null;
                if (Delegate != null)
                {
                    State.StateFinishedEvent -= Delegate;
                }
            }
        }

        /// <summary>
        /// Links one transition to the state it leads to; the source is the StateVO whose list
        /// holds it.
        /// </summary>
        private class TransitionVO
        {
            public readonly IStateTransition Transition;
            public readonly IState TargetState;
            
            public TransitionVO(IStateTransition transition, IState targetState)
            {
                Transition = transition;
                TargetState = targetState;
            }
        }
        
        private class StateSwitch : IStateSwitch
        {
            private readonly StateMachine stateMachine;
            public IState SourceState { get; set; }
            public IState TargetState { get; set; }

            public StateSwitch(StateMachine stateMachine)
            {
                this.stateMachine = stateMachine;
            }


            public void SwitchState()
            {
                // The source is exited before activeState changes and the target is entered only
                // afterwards, so ActiveState already reports the target during its EnterState.
                SourceState.ExitState();
                
                stateMachine.SwitchState(
                    TargetState);
                
                TargetState.EnterState();
            }
        }
        
        #endregion
    }
}
