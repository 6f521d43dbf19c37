/*
 * Defines a tutorial asset that shows one opening dialogue after the main dialog transition and
 * then marks itself finished. It is ready when any hero's rank equals the configured rank, and
 * skippable when any hero's rank is above it. For example, with rank 3, heroes at ranks 2 and 3
 * make it ready, while heroes at ranks 2 and 4 make it only skippable.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Services;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.Match;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Menu
{
    [CreateAssetMenu(fileName = "Tutorial_", menuName = "SuperSpellSaga/Tutorial/Menu Async/Rank Up Dialog")]
    public class MainMenuAsyncTutorialRanUpDialog : AMainMenuTutorialSequenceDefinition
    {
        // PRIVATE MEMBERS

        [SerializeField]
        private int rank;

        /// <summary>
        /// Yielded directly as the only content step between the transition wait and the finished
        /// notification.
        /// </summary>
        [SerializeField]
        private DialogueTutorialStep openingDialogue;

        // AMainMenuTutorialSequenceDefinition

        public override IEnumerable<ITutorialStep> GetTutorialSteps(ITutorialController controller)
        {
            // A fresh object is created for each run. The same instance goes to
            // WaitForMainDialogTransition here and to SetMainDialogInteraction at the end, which
            // pairs the two calls.
            var interactionAnchor = new object();

            foreach (var transitionStep in GlobalContext.GetService<TutorialService>().
                WaitForMainDialogTransition(interactionAnchor, false))
            {
                yield return transitionStep;
            }

            yield return this.openingDialogue;

            yield return new NotifyFinishedAsyncTutorialStep(this);

            // Interaction is restored only after the finished notification, as the last step of
            // the sequence.
            yield return CustomTutorialStep.Create(() =>
            {
                GlobalContext.GetService<TutorialService>().SetMainDialogInteraction(interactionAnchor, true);
            });
        }

        // ITutorialSequenceDefinition

        public override bool IsReadyToStart()
        {
            var user = GlobalContext.GetModel<IGameState>().User;

            if (user == null)
            {
                return false;
            }

            // Returns false if the user is missing or no hero has exactly this rank.
            foreach (var hero in user.HeroStorage.GetHeroes())
            {
                if (hero.Rank == this.rank)
                {
                    return true;
                }
            }

            return false;
        }

        public override bool CanBeSkipped()
        {
            var user = GlobalContext.GetModel<IGameState>().User;

            if (user == null)
            {
                return false;
            }

            foreach (var hero in user.HeroStorage.GetHeroes())
            {
                if (hero.Rank > this.rank)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
