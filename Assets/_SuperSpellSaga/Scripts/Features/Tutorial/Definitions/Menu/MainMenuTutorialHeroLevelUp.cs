/*
 * Defines the short hero level-up tutorial. It waits until the spell tree dialog is interactable,
 * plays the opening dialogue, reports completion and then waits one second. It becomes ready once
 * the active hero is above level 1. CanBeSkipped reuses the deckbuild checks and the dialog
 * controller's state to decide whether to skip.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree;
using Assets._SuperSpellSaga.Scripts.Features.Notifications;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.MainMenu;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.Match;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Menu
{
    [CreateAssetMenu(fileName = "Tutorial_", menuName = "SuperSpellSaga/Tutorial/Menu/04 Hero Leveup")]
    public class MainMenuTutorialHeroLevelUp : AMainMenuTutorialSequenceDefinition
    {
        [SerializeField]
        private DialogueTutorialStep openingDialogue;

        public override IEnumerable<ITutorialStep> GetTutorialSteps(ITutorialController controller)
        {
            // Nothing else runs until the spell tree dialog can take input.
            yield return new WaitForMenuInteractibleTutorialStep<SpellTreeDialog>();
            yield return openingDialogue;
              yield return new NotifyFinishedTutorialStep();
              yield return new DelayTutorialStep(1.0f);
        }

        public override bool IsReadyToStart()
        {
          Hero hero = GlobalContext.GetModel<IGameState>().User.HeroStorage.ActiveHero;
          if (hero != null && hero.Level > 1)
            return true;
          return false;
        }

        /// <summary>
        /// The checks run in order, and the first match decides the result.
        /// </summary>
        public override bool CanBeSkipped()
        {
          // Skipped when the active hero has an unlocked spell with DefaultSlotIndex -1 that is
          // not yet activated and at least one event-1 notification exists. That is the state the
          // deckbuild tutorial marks and works through.
          if (MainMenuTutorialDeckbuild.HasHeroUnlockedSpells() == true 
             && MainMenuTutorialDeckbuild.IsActiveHeroCustomized() == false 
             && GlobalContext.GetService<NotificationService>().GetNotificationCountOfEvent(1) > 0)
            return true;
          // Before the hero is above level 1 the tutorial is not skipped; it simply is not ready
          // yet.
          if (IsReadyToStart() == false)
            return false;

          DialogController dialogs = GlobalContext.GetService<DialogControllerService>().Controller;
          // With no dialog controller, or one that is not started, the tutorial is skipped.
          if (dialogs == null || dialogs.IsStarted() != true)
            return true;
          SpellTreeDialog spellTreeDialog = dialogs.GetDialog<SpellTreeDialog>();
          // Skipped unless the spell tree dialog exists and is open. Only an open spell tree
          // dialog keeps it, and it returns false.
          if (spellTreeDialog == null || spellTreeDialog.IsOpen != true)
            return true;
          return false;
        }
    }
}
