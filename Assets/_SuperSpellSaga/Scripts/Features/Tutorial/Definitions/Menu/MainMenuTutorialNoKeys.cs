/*
 * Defines the main-menu tutorial shown when a hero has run out of keys. It waits for the main
 * dialog transition with interaction left disabled, plays the opening dialogue, re-enables
 * interaction under the same anchor and finishes through NotifyFinishedAsyncTutorialStep with this
 * definition. It becomes ready when any unlocked hero has zero keys, and is skipped once
 * MainMenuTutorialCollectKeys.HasCollectedKeys() returns true.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Services;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.Match;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Menu
{
    [CreateAssetMenu(fileName = "Tutorial_", menuName = "SuperSpellSaga/Tutorial/Menu/06 NoKeys")]
    public class MainMenuTutorialNoKeys : AMainMenuTutorialSequenceDefinition
    {
        [SerializeField]
        private DialogueTutorialStep openingDialogue;
        public override IEnumerable<ITutorialStep> GetTutorialSteps(ITutorialController controller)
        {
            // Identity object for the disable in the transition wait and the matching re-enable
            // after the dialogue.
            object interactionAnchor = new object();
            foreach (ITutorialStep waitingStep in GlobalContext.GetService<TutorialService>()
                .WaitForMainDialogTransition(interactionAnchor, reEnableInteraction: false))
                yield return waitingStep;
            yield return openingDialogue;
            // Interaction stays off for the whole opening dialogue and is restored only here.
            yield return CustomTutorialStep.Create(() =>
            {
                GlobalContext.GetService<TutorialService>().SetMainDialogInteraction(interactionAnchor, true);
            });
            yield return new NotifyFinishedAsyncTutorialStep(this);
        }

        /// <summary>
        /// Locked heroes are ignored. The first unlocked hero with Keys equal to 0 makes it ready;
        /// if none has zero keys, or there are no heroes, it returns false.
        /// </summary>
        public override bool IsReadyToStart()
        {
            foreach (Hero hero in GlobalContext.GetModel<IGameState>().User.HeroStorage.GetHeroes())
            {
              if (hero.IsLocked())
                continue;
              if (hero.Keys == 0)
                return true;
            }
            return false;
        }

        public override bool CanBeSkipped() {
          if(MainMenuTutorialCollectKeys.HasCollectedKeys())
            return true;
          return false;
        }
    }
}
