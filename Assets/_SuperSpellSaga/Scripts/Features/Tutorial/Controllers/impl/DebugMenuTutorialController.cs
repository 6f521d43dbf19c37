/*
 * Editor-driven tutorial controller for running one main menu tutorial sequence outside the normal
 * flow. Its exposed actions reset the user's tutorial progress, log whether the assigned
 * definition is ready, and run the definition's steps through the base TutorialController. While a
 * run is going, it counts finished steps in the debug log. The step counters are only reset by
 * DebugTutorialStep, so they describe the run it started.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Menu;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl;
using GameUtilities.Communication.Registries.impl;
using Packages.Syrarel.Runtime.Attributes;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.impl
{
    public class DebugMenuTutorialController : TutorialController
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(DebugMenuTutorialController));

        public AMainMenuTutorialSequenceDefinition TutorialDefinition;
        private int finishedSteps;
        private int totalSteps;

        [ExposeToEditor]
        public void ResetTutorialProgress()
        {
            User user = GlobalContext.GetModel<IGameState>().User;
            // Clears both the asynchronous tutorial ids and the linear progress on the local model
            // only; no backend request is sent here.
            user.AsynchronousTutorialProgress.Clear();
            user.TutorialProgress.Value = 0;
            LOGGER.LogInfo("Tutorial progress reset.");
        }

        [ExposeToEditor]
        public void IsReadyToStart()
        {
            LOGGER.LogInfo("Ready to start: " + this.TutorialDefinition.IsReadyToStart());
        }

        [ExposeToEditor]
        public void DebugTutorialStep()
        {
            // Refuses to register a second set of steps while a sequence is running.
            if (this.IsRunning)
            {
                LOGGER.LogWarning("Tutorial already running!");
                return;
            }
            // Copied into a list so the step count is known before the steps are handed to
            // RegisterSteps.
            List<ITutorialStep> steps = new List<ITutorialStep>(this.TutorialDefinition.GetTutorialSteps(this));
            this.finishedSteps = 0;
            this.totalSteps = steps.Count;
            this.RegisterSteps(steps);
            this.StartTutorial();
        }

        protected override void FinishTutorialStep()
        {
            base.FinishTutorialStep();
            // Counted after the base call, so once the first of four steps completes the log shows
            // "Finished 1/4 steps".
            this.finishedSteps++;
            LOGGER.LogDebug("<color='green'>Finished {0}/{1} steps</color>", this.finishedSteps, this.totalSteps);
        }

        protected override void FinishTutorial()
        {
            base.FinishTutorial();
            LOGGER.LogDebug("Debug Tutorial finished.");
        }
    }
}
