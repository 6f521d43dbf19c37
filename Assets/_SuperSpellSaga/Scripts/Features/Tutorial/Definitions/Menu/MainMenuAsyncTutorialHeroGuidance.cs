/*
 * Defines a tutorial asset that extends the hero-unlock dialog to guide the player to the
 * configured hero. It first points at the hero tab, using a context chosen by whether the Shop tab
 * is open, and re-enables main dialog interaction. It then opens HeroSelection scrolled to the
 * active hero. Next it shows a hint tied to IsCharacterActive, followed by a closing dialogue, and
 * finally restores scrolling. Readiness comes from the base class, and the tutorial is also
 * skipped as soon as the configured hero is the active one.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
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
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Menu
{
    [CreateAssetMenu(fileName = "Tutorial_", menuName = "SuperSpellSaga/Tutorial/Menu Async/Hero Unlock Guidance")]
    public class MainMenuAsyncTutorialHeroGuidance : MainMenuAsyncTutorialHeroUnlockedDialog
    {
        // PRIVATE MEMBERS

        [SerializeField, AssetPath(typeof(TutorialUIPanelScript))]
        private string uiPanelPrefab;

        [SerializeField, AssetPath(typeof(TutorialUiContextPanelScript))]
        private string selectHeroTabContextPrefab;
        /// <summary>
        /// Used instead of selectHeroTabContextPrefab when the Shop tab is open at the moment the
        /// first guided step is built.
        /// </summary>
        [SerializeField, AssetPath(typeof(TutorialUiContextPanelScript))]
        private string selectHeroTabFromShopContextPrefab;
        [SerializeField, AssetPath(typeof(TutorialUiContextPanelScript))]
        private string tabHeroContextPrefab;
        [SerializeField, AssetPath(typeof(TutorialUiContextPanelScript))]
        private string selectHeroContextPrefab;

        [SerializeField]
        private DialogueTutorialStep closingDialog;

        // AMainMenuAsyncTutorial

        protected override IEnumerable<ITutorialStep> GetAdditionalTutorialSteps(object interactionAnchor, ITutorialController controller)
        {
            // open hero selection and focus active character
            const float inputDelay = 0.1f;

            // GetHeroTabContext runs when the iterator reaches this yield, not when the sequence
            // is defined, so it sees the tab state at that moment.
            yield return new GuidedUiTutorialStep(
                    uiPanelPrefab: this.uiPanelPrefab,
                    contextPrefab: GetHeroTabContext(),
                    startChecker: null,
                    executionListener: () =>
                    {
                        GlobalContext.GetService<TutorialService>().SetMainDialogInteraction(interactionAnchor, true);
                    })
                    .SetInputDelay(inputDelay);

            // Scrolling is enabled only for the tab switch and the call to ScrollToActiveHero with
            // 0. It is then locked until the last step unlocks it.
            yield return CustomTutorialStep.Create(() =>
            {
                var dialog = GetMainDialog();
                dialog.SetScrollable(true);
                dialog.ShowTab(EMainDialogTabs.HeroSelection, true);
                dialog.Tabs.HeroSelectionTab.HeroList.ScrollToActiveHero(0f);
                dialog.SetScrollable(false);
            });

            // Character introduction
            yield return new GuidedUiTutorialStep(uiPanelPrefab,
                "tutorial_herounlocked_hint2_title", "tutorial_herounlocked_hint2_text",
                selectHeroContextPrefab, null, IsCharacterActive);

            // closingDialog is a serialized step yielded as it is, so every run of this sequence
            // uses the same instance.
            yield return closingDialog;
            yield return CustomTutorialStep.Create(() => GetMainDialog().SetScrollable(true));
        }

        public override bool CanBeSkipped()
        {
            // If the configured hero is already active, the tutorial is skipped at once; otherwise
            // the base unlock and progress rules decide.
            if (this.IsCharacterActive())
            {
                return true;
            }

            return base.CanBeSkipped();
        }

        // PRIVATE METHODS

        private string GetHeroTabContext()
        {
            if (GetMainDialog().IsTabOpened(EMainDialogTabs.Shop))
            {
                return this.selectHeroTabFromShopContextPrefab;
            }

            return this.selectHeroTabContextPrefab;
        }

        protected override EMainDialogTabs[] GetAllowedTabs()
        {
            return new[] { EMainDialogTabs.Map, EMainDialogTabs.Shop };
        }

        private bool IsCharacterActive()
        {
            var user = GlobalContext.GetModel<IGameState>().User;

            if (user == null)
            {
                return false;
            }

            // Compares the active hero's definition id with the inherited hero field. A missing
            // user counts as not active.
            return user.HeroStorage.ActiveHero.Definition.Id == this.hero.Id;
        }

        private static MainDialog GetMainDialog()
        {
            return GlobalContext.GetService<DialogControllerService>()
                .Controller.GetDialog<MainDialog>(false);
        }
    }
}
