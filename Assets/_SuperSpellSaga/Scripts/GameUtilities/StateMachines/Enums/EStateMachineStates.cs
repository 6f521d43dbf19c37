/*
 * The two run states of a state machine: stopped or running.
 */
namespace GameUtilities.StateMachines.Enums
{
    public enum EStateMachineStates
    {
        Stopped,
        Running
    }
}
