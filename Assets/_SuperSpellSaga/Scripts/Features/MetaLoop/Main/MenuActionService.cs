/*
 * Runs queued menu actions one at a time in the order they were scheduled; each action gets a
 * callback, and the next action starts only when that callback fires. Scheduling starts a run at
 * once only while the game state is MainMenu; otherwise actions wait until ExecuteActions is
 * called. IsExecuting blocks a second run, and actions queued during a run are picked up by the
 * callback chain.
 */
using System.Collections.Generic;

using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Helper;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MenuActions;
using Assets._SuperSpellSaga.Scripts.Meta.EventSystem.Plugins;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main
{
    public class MenuActionService : IService
    {
        private readonly Queue<IMenuAction> actions;
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(MenuActionService));

        public bool IsExecuting { get; private set; }

        public MenuActionService()
        {
            actions = new Queue<IMenuAction>();
        }

        public void ScheduleAction(IMenuAction action)
        {
            LOGGER.LogInfo("Menu action scheduled.");
            actions.Enqueue(action);

            if (GlobalContext.GetModel<IGameState>().State == EGameStates.MainMenu)
            {
                ExecuteActions();
            }
        }

        public void ExecuteActions()
        {
            // Returns while a run is in progress, so scheduling during a run only enqueues the
            // action.
            if (IsExecuting || actions.Count == 0)
            {
                return;
            }

            IsExecuting = true;
            LOGGER.LogInfo("Executing menu actions.");
            ExecuteNextAction();
        }

        private void ExecuteNextAction()
        {
            LOGGER.LogInfo("Executing next menu action.");
            IMenuAction action = actions.Dequeue();
            // If an action never invokes its callback, IsExecuting stays true and later actions
            // wait in the queue.
            action.Execute(OnActionFinished);
        }

        private void OnActionFinished()
        {
            LOGGER.LogInfo("Menu action finished.");
            if (actions.Count > 0)
            {
                ExecuteNextAction();
                return;
            }

            FinishExecution();
        }

        private void FinishExecution()
        {
            LOGGER.LogInfo("Menu actions finished.");
            IsExecuting = false;
        }
    }
}
