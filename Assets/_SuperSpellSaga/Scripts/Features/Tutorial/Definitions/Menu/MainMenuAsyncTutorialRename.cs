/*
 * Defines a menu tutorial asset that guides the player toward renaming. Its steps run in a fixed
 * order: a first hint, an action step that dispatches a request to open the game options dialog,
 * and a second hint. Skipping is decided by the player's renaming token count first and then by
 * the inherited stage-range check.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.Match;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Menu
{
    /// <summary>
    /// Rename tutorial shown within the inherited stage range, only if the player holds renaming
    /// tokens.
    /// </summary>
    [CreateAssetMenu(fileName = "Tutorial_", menuName = "SuperSpellSaga/Tutorial/Menu Async/Rename")]
    public class MainMenuAsyncTutorialRename : MainMenuAsyncTutorialStageRangeDialog
    {
        // PRIVATE MEMBERS

        [SerializeField, AssetPath(typeof(TutorialUIPanelScript))]
        private string uiPanelPrefab;

        /// <summary>
        /// Context panel for the first hint, shown before the options dialog is opened.
        /// </summary>
        [SerializeField, AssetPath(typeof(TutorialUiContextPanelScript))]
        private string openSettingsDialogContextPrefab;
        /// <summary>
        /// Context panel for the second hint, which is shown only after the options dialog open
        /// request has been dispatched.
        /// </summary>
        [SerializeField, AssetPath(typeof(TutorialUiContextPanelScript))]
        private string showRenamePanelScriptPrefab;

        // AMainMenuAsyncTutorial

        protected override IEnumerable<ITutorialStep> GetAdditionalTutorialSteps(object interactionAnchor, ITutorialController controller)
        {
            // This overload passes no start checker or execution listener, unlike the other menu
            // tutorials.
            yield return new GuidedUiTutorialStep(uiPanelPrefab,
                "tutorial_rename_hint1_title",
                "tutorial_rename_hint1_text",
                openSettingsDialogContextPrefab);

            // Opens the options dialog so the second hint can point to the rename panel.
            yield return new ActionTutorialStep(OpenGameDialog);

            yield return new GuidedUiTutorialStep(uiPanelPrefab,
                "tutorial_rename_hint2_title",
                "tutorial_rename_hint2_text",
                showRenamePanelScriptPrefab);
        }

        private void OpenGameDialog()
        {
            // The dialog is requested through the global signal, keyed by its type, rather than
            // opened directly.
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<GameOptionsDialog>();
        }

        public override bool CanBeSkipped()
        {
            // For example, 0 tokens skips the tutorial, while 2 tokens leaves the decision to the
            // base check.
            var user = GlobalContext.GetModel<IGameState>().User;

            // A null user falls through to the base stage-range check.
            if (user != null && user.RenamingTokens <= 0)
            {
                // no tokens? no tutorial!
                return true;
            }

            // With at least one token, the stage range alone decides.
            return base.CanBeSkipped();
        }
    }
}
