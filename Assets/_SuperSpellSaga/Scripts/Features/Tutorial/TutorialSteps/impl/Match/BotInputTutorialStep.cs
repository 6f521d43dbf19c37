/*
 * Tutorial step that plays the opponent's input. It selects each given coordinate on the
 * opponent's grid with a SelectEntryAction, pausing between selections when a delay is set, and
 * then sends a LockInSelectionAction. Every action goes out through ScheduleActionSignal rather
 * than being applied here.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.Schema;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Schema;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Schema;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.Match
{
    public class BotInputTutorialStep : ITutorialStep
    {
        private readonly float inputDelay;
        private readonly GridCoordinates[] inputCoordinates;

        /// <summary>
        /// Through params, callers list coordinates inline; with none, the step only schedules the
        /// lock-in.
        /// </summary>
        public BotInputTutorialStep (float inputDelay, params GridCoordinates[] inputCoordinates)
        {
            this.inputDelay = inputDelay;
            this.inputCoordinates = inputCoordinates;
        }

        public IEnumerator Execute (ITutorialController controller)
        {
            SuperSpellPlayer opponent = GlobalContext.GetService<PlayerService>().GetOpponentOfLocalPlayer();

            IGridEntry tempEntry;
            SelectEntryAction tempAction;

            foreach (GridCoordinates inputCoordinate in this.inputCoordinates)
            {
                tempEntry = GlobalContext.GetModel<IGridModel>().GetGrid(opponent).GetEntry(inputCoordinate);
                
                // Each action targets the turn before the next possible execution turn; for
                // example, if that turn is 7, the selection is scheduled for turn 6. The turn is
                // queried again for each action, so it follows changes in the service during the
                // delays.
                tempAction = new SelectEntryAction(
                    opponent, 
                    GlobalContext.GetService<MatchActionService>().GetNextPossibleExecutionTurn() - 1, 
                    tempEntry.Id);

                GlobalContext.GetSignal<ScheduleActionSignal>().Dispatch(tempAction);

                // With a delay of zero or less, all selections are dispatched in the same frame.
                if (this.inputDelay > 0)
                {
                    yield return new WaitForSeconds(this.inputDelay);
                }
            }

            // Sent after every selection has been dispatched, so the lock-in is always scheduled
            // last.
            LockInSelectionAction endAction = new LockInSelectionAction(
                opponent,
                GlobalContext.GetService<MatchActionService>().GetNextPossibleExecutionTurn() - 1);
            GlobalContext.GetSignal<ScheduleActionSignal>().Dispatch(endAction);
        }
    }
}
