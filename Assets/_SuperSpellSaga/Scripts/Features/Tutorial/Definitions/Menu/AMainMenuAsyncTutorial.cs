/*
 * Builds the shared step order for main-menu asynchronous tutorials. It waits for the main dialog
 * to reach an allowed tab, which also locks its interaction, optionally freezes scrolling, and
 * shows the opening dialogue. It then runs the subclass steps, unlocks interaction and scrolling
 * again and reports completion. Subclasses customize it only through the three virtual hooks. A
 * single anchor object links the lock and the unlock.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.Match;
using System.Collections.Generic;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.Events;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Services;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Menu
{
    public abstract class AMainMenuAsyncTutorial : AMainMenuTutorialSequenceDefinition
    {
        /// <summary>
        /// Dialogue shown right after the main dialog transition and before any subclass steps.
        /// </summary>
        [SerializeField] protected DialogueTutorialStep openingDialogue;

        public override IEnumerable<ITutorialStep> GetTutorialSteps(ITutorialController controller)
        {
            // Created fresh per enumeration; the same instance goes to the lock inside
            // WaitForMainDialogTransition and to the unlock step below.
            var interactionAnchor = new object();
            // reEnableInteraction is false, so the dialog stays non-interactive until the unlock
            // step near the end. A null result from GetAllowedTabs falls back to waiting for the
            // Map tab.
            foreach (var step in GlobalContext.GetService<TutorialService>().WaitForMainDialogTransition(interactionAnchor, false, GetAllowedTabs()))
            {
                yield return step;
            }

            if (DoLockScrolling())
            {
                yield return CustomTutorialStep.Create(() =>
                {
                    MainMenuTutorialStartQuest.GetMainDialog().SetScrollable(false);
                });    
            }

            yield return openingDialogue;

            // A null result from the hook means no extra steps, and null entries inside the
            // sequence are skipped.
            var additionalTutSteps = GetAdditionalTutorialSteps(interactionAnchor, controller);
            if (additionalTutSteps != null)
            {
                foreach (var step in additionalTutSteps)
                {
                    if (step != null)
                    {
                        yield return step;    
                    }
                }
            }

            // Restores main dialog interaction under the same anchor that locked it.
            yield return CustomTutorialStep.Create(() =>
            {
                GlobalContext.GetService<TutorialService>().SetMainDialogInteraction(interactionAnchor, true);
            });
            
            // DoLockScrolling is called again here instead of being stored. If it returns a
            // different value than at the start, scrolling stays locked or is unlocked without
            // having been locked.
            if (DoLockScrolling())
            {
                yield return CustomTutorialStep.Create(() =>
                {
                    MainMenuTutorialStartQuest.GetMainDialog().SetScrollable(true);
                });
            }

            // Last step, reached only after every earlier step has been yielded.
            yield return new NotifyFinishedAsyncTutorialStep(this);
        }

        protected virtual bool DoLockScrolling()
        {
            return false;
        }

        /// <summary>
        /// Extra steps run between the opening dialogue and the unlock; null here means none.
        /// </summary>
        protected virtual IEnumerable<ITutorialStep> GetAdditionalTutorialSteps(object interactionAnchor, ITutorialController controller)
        {
            return null;
        }

        /// <summary>
        /// Null or empty means the wait step uses the Map tab.
        /// </summary>
        protected virtual EMainDialogTabs[] GetAllowedTabs()
        {
            return null;
        }
    }
}
