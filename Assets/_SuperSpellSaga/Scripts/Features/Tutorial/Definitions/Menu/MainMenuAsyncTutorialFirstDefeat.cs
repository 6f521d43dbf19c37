/*
 * Defines a tutorial asset that becomes ready when the player's lost-match stat is exactly 1 and
 * is skipped once that stat is above 1. With 0 losses it is neither ready nor skippable, and with
 * 2 losses it is skipped. Besides the base class steps, it adds one guided UI step that starts on
 * the first-fight matchmaking check and then re-enables main dialog interaction. Only the Map tab
 * is allowed, and scrolling stays locked.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Services;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.Match;
using GameUtilities.Communication.Registries.impl;
using _SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Menu
{
    [CreateAssetMenu(fileName = "Tutorial_", menuName = "SuperSpellSaga/Tutorial/Menu Async/First Defeat")]
    public class MainMenuAsyncTutorialFirstDefeat : AMainMenuAsyncTutorial
    {
        // PRIVATE MEMBERS

        [SerializeField, AssetPath(typeof(TutorialUIPanelScript))]
        private string uiPanelPrefab;
        [SerializeField, AssetPath(typeof(TutorialUiContextPanelScript))]
        private string fightPanelContextPrefab;

        // AMainMenuAsyncTutorial

        protected override IEnumerable<ITutorialStep> GetAdditionalTutorialSteps(object interactionAnchor, ITutorialController controller)
        {
            // The executionListener reuses the interactionAnchor that the base class passes in, so
            // interaction is re-enabled for the same anchor the rest of the sequence uses.
            yield return new GuidedUiTutorialStep(
                    uiPanelPrefab: this.uiPanelPrefab,
                    contextPrefab: this.fightPanelContextPrefab,
                    startChecker: MainMenuTutorialFirstFight.IsMatchmakingOpened,
                    executionListener: () =>
                    {
                        GlobalContext.GetService<TutorialService>().SetMainDialogInteraction(interactionAnchor, true);
                    })
                    .SetInputDelay(0.25f);
        }

        protected override EMainDialogTabs[] GetAllowedTabs()
        {
            return new[] { EMainDialogTabs.Map };
        }

        public override bool CanBeSkipped()
        {
            // The test is strictly above 1, so this check and IsReadyToStart never hold for the
            // same loss count.
            return GlobalContext.GetModel<IGameState>().User.PublicProfile.GetStat(EPlayerStatTypes.MatchLost).Score > 1;
        }

        public override bool IsReadyToStart()
        {
            return GlobalContext.GetModel<IGameState>().User.PublicProfile.GetStat(EPlayerStatTypes.MatchLost).Score == 1;
        }

        protected override bool DoLockScrolling() => true;
    }
}
