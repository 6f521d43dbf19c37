/*
 * Defines the first main-menu tutorial. It waits for the main dialog transition, freezes
 * main-dialog scrolling, shows the welcome dialogue and then a guided hint toward starting a
 * fight. That hint is tied to a matchmaking or game options dialog reaching the foreground, and
 * its callback re-enables main-dialog interaction under the same anchor passed to the transition
 * wait. Scrolling is then restored and completion reported. IsReadyToStart always returns true.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Matchmaking;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Services;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.Match;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Menu
{
    [CreateAssetMenu(fileName = "Tutorial_", menuName = "SuperSpellSaga/Tutorial/Menu/01 FirstFight")]
    public class MainMenuTutorialFirstFight : AMainMenuTutorialSequenceDefinition
    {
        [SerializeField]
        [AssetPath(typeof(TutorialUIPanelScript))]
        private string uiPanelPrefab;
        [SerializeField]
        private DialogueTutorialStep welcomeDialogue;

        [SerializeField]
        [AssetPath(typeof(TutorialUiContextPanelScript))]
        private string startFightUiContextPrefab;

        public override IEnumerable<ITutorialStep> GetTutorialSteps(ITutorialController controller)
        {
            // Identity object passed to the transition wait and again to the interaction
            // re-enable, so both refer to the same caller.
            object interactionAnchor = new object();
            foreach (ITutorialStep waitingStep in GlobalContext.GetService<TutorialService>().WaitForMainDialogTransition(interactionAnchor))
                yield return waitingStep;
            // Scrolling stays off for the welcome dialogue and the guided hint, and is turned back
            // on only after the hint step.
            yield return CustomTutorialStep.Create(() =>
            {
                GetMainDialog().SetScrollable(false);
            });
            yield return welcomeDialogue;
            // The sixth argument, IsMatchmakingOpened, is the condition tied to this hint, and the
            // last argument restores main-dialog interaction.
            yield return new GuidedUiTutorialStep(uiPanelPrefab, null, null,
                    startFightUiContextPrefab,
                    null,
                    IsMatchmakingOpened,
                    () =>
                    {
                        GlobalContext.GetService<TutorialService>().SetMainDialogInteraction(interactionAnchor, true);
                    })
                .SetInputDelay(0.25f);
            yield return CustomTutorialStep.Create(() =>
            {
                GetMainDialog().SetScrollable(true);
            });
            yield return new NotifyFinishedTutorialStep();
        }

        /// <summary>
        /// True when the foreground dialog is either a DefaultMatchmakingDialog or a
        /// GameOptionsDialog; any other foreground dialog, or none, gives false.
        /// </summary>
        public static bool IsMatchmakingOpened()
        {
            DefaultMatchmakingDialog matchmakingDialog = GlobalContext.GetService<DialogControllerService>().Controller.GetForegroundDialog() as DefaultMatchmakingDialog;
            GameOptionsDialog gameOptionsDialog = GlobalContext.GetService<DialogControllerService>().Controller.GetForegroundDialog() as GameOptionsDialog;
            return matchmakingDialog != null || gameOptionsDialog != null;
        }

        public override bool IsReadyToStart()
        {
            return true;
        }

        private static MainDialog GetMainDialog()
        {
            return GlobalContext.GetService<DialogControllerService>().Controller.GetDialog<MainDialog>();
        }
    }
}
