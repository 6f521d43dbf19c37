using System.Collections.Generic;
using GameUtilities.StateMachines.Enums;

namespace GameUtilities.StateMachines.api
{
    /// <summary>
    /// Runs a set of states, one of them active at a time.
    /// </summary>
    public interface IStateMachine
    {
        EStateMachineStates State { get; }
        bool IsRunning { get; }
        IState ActiveState { get; }
        IEnumerable<IState> States { get; }

        void AddState(IState state);
        void Stop();
        void Update();
    }
}
