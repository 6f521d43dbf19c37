/*
 * Runs every action scheduled for the current match turn, earliest creation tick first, with ties
 * between players broken by player index. Each picked action leaves the scheduled set, is
 * visualized if it has not been yet, and then executes. A failed execution marks its chain id as
 * canceled for that owner, advances the owner's chain id and cancels the action, so later actions
 * of that chain this turn are skipped. An action that finishes a chain clears that mark and the
 * owner's preview for it, and every run or skip is logged.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using ClassExtensions.Extensions;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Commands.api;
using Registries = GameUtilities.Communication.Registries;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Commands
{
    public class ExecutePlayerActionsCommand : ICommand
    {
        private readonly MatchActionModel actionModel;
        private readonly MatchPlayerInputModel inputModel;

        private readonly List<IAction> actionList;

        public ExecutePlayerActionsCommand(MatchActionModel actionModel, MatchPlayerInputModel inputModel)
        {
            this.actionModel = actionModel;
            this.inputModel = inputModel;

            // Reused on each Execute and cleared at its start; 10 is only the starting capacity.
            actionList = new List<IAction>(10);
        }

        public void Execute()
        {
            ObscuredInt turn = Registries.impl.GlobalContext.GetModel<IMatchStateModel>().CurrentTurn;
            actionList.Clear();
            // The due actions are gathered once, so actions scheduled while this loop runs wait
            // for a later call.
            CollectActions(turn, actionList);
            // GetNextAction removes what it returns, so the list shrinks by one per pass and the
            // loop ends when it is empty.
            while (actionList.Count > 0)
            {
                IAction action = GetNextAction(actionList);
                actionModel.ScheduledActions.Remove(action);

                // Canceled chain ids are kept per owner, so one player's failure never skips
                // another player's actions.
                HashSet<ObscuredInt> canceledChainIds = actionModel.CanceledActionChains.GetOrAdd(action.Owner);
                if (!canceledChainIds.Contains(action.ActionChainId))
                {
                    if (!action.HasBeenVisualized)
                    {
                        action.Visualize();
                    }
                    bool success = ExecuteAction(action);
                    if (!success)
                    {
                        canceledChainIds.Add(action.ActionChainId);
                        actionModel.IncrementActionChainId(action.Owner);
                        action.Cancel();
                    }
                    Registries.impl.GlobalContext.GetService<MatchLogger>()
                              .Log(new PlayerActionExecutedEvent(action.ActionType, action.ActionChainId, action.CreationTick, success),
                                  action.Owner);
                }
                else
                {
                    Registries.impl.GlobalContext.GetService<MatchLogger>()
                              .Log(new PlayerActionSkippedEvent(action.ActionType, action.ActionChainId, action.CreationTick), action.Owner);
                }

                // Checked for skipped actions too, so a canceled chain's mark is dropped once its
                // finishing action comes up.
                if (action.FinishesActionChain)
                {
                    canceledChainIds.Remove(action.ActionChainId);
                    inputModel.InputStates[action.Owner].PreviewSpellChains.Remove(action.ActionChainId);
                }
            }
        }

        /// <summary>
        /// Only actions whose ExecutionTurn equals the given turn are copied; others stay
        /// scheduled.
        /// </summary>
        private void CollectActions(int turn, List<IAction> container)
        {
            foreach (IAction action in actionModel.ScheduledActions)
            {
                if (action.ExecutionTurn == turn)
                {
                    container.Add(action);
                }
            }
        }

        /// <summary>
        /// Linear scan for the lowest CreationTick. Example: ticks 5 (index 1), 3 (index 2), 3
        /// (index 0) select the third, because its tick ties and its owner's index 0 is lower. For
        /// equal ticks of one owner, the earlier list entry stays selected.
        /// </summary>
        private IAction GetNextAction(List<IAction> actionList)
        {
            IAction selected = actionList[0];
            for (int i = 1; i < actionList.Count; i++)
            {
                IAction current = actionList[i];
                if (current.CreationTick < selected.CreationTick)
                {
                    selected = current;
                }
                else if (current.CreationTick == selected.CreationTick && current.Owner != selected.Owner)
                {
                    PlayerService playerService = Registries.impl.GlobalContext.GetService<PlayerService>();
                    if (playerService.GetPlayerIndex(current.Owner) < playerService.GetPlayerIndex(selected.Owner))
                    {
                        selected = current;
                    }
                }
            }
            actionList.Remove(selected);
            return selected;
        }

        private bool ExecuteAction(IAction action)
        {
            return action.Execute();
        }
    }
}
