/*
 * Declares a match input action: its type, owning player, action chain id and whether it ends that
 * chain, creation tick and execution turn, plus calls to visualize, execute or cancel it.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Helpers;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.api
{
    public interface IAction
    {
        EActionTypes ActionType { get; }

        ObscuredBool FinishesActionChain { get; } 

        ObscuredInt ActionChainId { get; }

        SuperSpellPlayer Owner { get; }

        ObscuredInt CreationTick { get; }

        ObscuredInt ExecutionTurn { get; }

        bool HasBeenVisualized { get; }

        ObscuredBool Visualize();

        ObscuredBool Execute();

        void Cancel();
    }
}
