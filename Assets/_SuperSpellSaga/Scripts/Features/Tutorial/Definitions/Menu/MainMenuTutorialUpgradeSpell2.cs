/*
 * A shorter upgrade tutorial: after the main dialog transition it locks main-dialog scrolling and
 * shows a full-screen hint whose listener turns main-dialog interaction on. It then reports
 * finished and points the player to the character tab. Its last step restores scrolling and opens
 * hero selection. IsReadyToStart repeats the check that
 * MainMenuTutorialUpgradeSpell.CanUpgradeSpell makes with no filters, without the
 * foreground-dialog check. Skipping is left to MainMenuTutorialDeckbuild.HasHeroUnlockedSpells.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Services;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.Match;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UI.DialogSystem;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Menu
{
    [CreateAssetMenu(fileName = "Tutorial_", menuName = "SuperSpellSaga/Tutorial/Menu/03a UpgradeSpell2")]
    public class MainMenuTutorialUpgradeSpell2 : AMainMenuTutorialSequenceDefinition
    {
        [SerializeField, AssetPath(typeof(TutorialUIPanelScript))]
        string uiPanelPrefab;

        [SerializeField, AssetPath(typeof(TutorialUiContextPanelScript))]
        string fullscreenContextPrefab;

        [SerializeField, AssetPath(typeof(TutorialUiContextPanelScript))]
        string openCharacterContextPrefab;

        public override IEnumerable<ITutorialStep> GetTutorialSteps(ITutorialController controller)
        {
            // New per enumeration. It is the key for the transition steps and for the interaction
            // toggle in the first hint.
            object interactionAnchor = new object();

            foreach (var step in GlobalContext.GetService<TutorialService>().WaitForMainDialogTransition(interactionAnchor))
            {
                yield return step;
            }

            // Main-dialog scrolling stays locked until the final custom step turns it back on.
            yield return CustomTutorialStep.Create(() =>
            {
                GetMainDialog().SetScrollable(false);
            });

            yield return new GuidedUiTutorialStep(
                uiPanelPrefab:uiPanelPrefab,
                headerLocalisationKey: "tutorial_upgradespell2_hint1_title",
                messageLocalisationKey: "tutorial_upgradespell2_hint1_text",
                contextPrefab: fullscreenContextPrefab,
                executionListener: () => GlobalContext.GetService<TutorialService>().SetMainDialogInteraction(interactionAnchor, true));

            // Reported right after the first hint. The character-tab guidance that follows still
            // runs as part of this sequence.
            yield return new NotifyFinishedTutorialStep();

            var shortInputDelay = 0.1f;

            // uiPanelPrefab is passed positionally here. This step has no text keys or start
            // checker, only the context panel and the short input delay.
            yield return new GuidedUiTutorialStep(
                uiPanelPrefab,
                contextPrefab: openCharacterContextPrefab).SetInputDelay(shortInputDelay);

            // Scrolling is restored before the tab switch and left on, so no lock from this
            // sequence remains after it.
            yield return CustomTutorialStep.Create(() =>
            {
                var dialog = GetMainDialog();

                dialog.SetScrollable(true);
                dialog.ShowTab(EMainDialogTabs.HeroSelection);
            });
        }

        private static MainDialog GetMainDialog()
        {
            return GlobalContext.GetService<DialogControllerService>().Controller.GetDialog<MainDialog>(false);
        }

        /// <summary>
        /// Delegates to the deckbuild tutorial's static check, passing false.
        /// </summary>
        public override bool CanBeSkipped()
        {
            return MainMenuTutorialDeckbuild.HasHeroUnlockedSpells(false);
        }

        /// <summary>
        /// Example: the first spell of the active hero with enough spell points and a cost at or
        /// below the user's soft currency returns true. A null active hero or no such spell returns
        /// false.
        /// </summary>
        public override bool IsReadyToStart()
        {
            var user = GlobalContext.GetModel<IGameState>().User;
            var activeHero = user.HeroStorage.ActiveHero;

            if (activeHero != null)
            {
                foreach (var spellVo in activeHero.SpellTree.SpellList)
                {
                    if (spellVo.HasEnoughSpellPointsForUpgrade() && user.SoftCurrency >= spellVo.GetUpgradeCost().SoftCurrency)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
