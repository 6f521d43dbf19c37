/*
 * Defines a tutorial asset that guides the player to the shop's idle reward. Its steps run in this
 * order: force the idle-reward feature to unlocked, show a guided panel, and open the Shop tab.
 * Next it freezes shop content updates and focuses the idle reward package, with 0.5 delays
 * between these steps, then re-enables main dialog interaction. It then loops while a collectable
 * idle reward remains, and finally restores content updates and dragging. The tutorial is ready
 * once the score reaches minVP and some hero is above level 1. It can be skipped while the idle
 * reward cooldown runs or once the score passes maxVP.
 */
using System.Collections;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Services;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Services;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.Match;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Menu
{
    [CreateAssetMenu(fileName = "Tutorial_", menuName = "SuperSpellSaga/Tutorial/Menu Async/Free Spellbook")]
    public class MainMenuAsyncTutorialFreeSpellbook : AMainMenuAsyncTutorial
    {
        // PRIVATE MEMBERS

        [SerializeField]
        private int minVP;

        [SerializeField]
        private int maxVP;

        [SerializeField, AssetPath(typeof(TutorialUIPanelScript))]
        private string uiPanelPrefab;
        [SerializeField, AssetPath(typeof(TutorialUiContextPanelScript))]
        private string openShopContextPrefab;

        // AMainMenuAsyncTutorial

        protected override IEnumerable<ITutorialStep> GetAdditionalTutorialSteps(object interactionAnchor, ITutorialController controller)
        {
            // Runs before the shop is opened, so the idle reward feature is already unlocked when
            // the tab is shown.
            yield return CustomTutorialStep.Create(UnlockFreeSpellbook);

            yield return new GuidedUiTutorialStep(uiPanelPrefab, null, null, openShopContextPrefab);

            // open shop and collect idle reward
            yield return CustomTutorialStep.Create(() =>
            {
                // Dragging is enabled only around ShowTab and is turned off right after. The
                // dialog stays non-draggable until the final step turns dragging back on.
                var dialog = GetMainDialog();
                dialog.SetDragable(true);
                dialog.ShowTab(EMainDialogTabs.Shop, true);
                dialog.SetDragable(false);
            });

            yield return new DelayTutorialStep(0.5f);

            yield return CustomTutorialStep.Create(() =>
            {
                var shopTabPanel = GetMainDialog().Tabs.ShopTab;
                // Content updates stay disabled from here until the last step, so they remain off
                // while the idle reward package is focused and collected.
                shopTabPanel.SetContentUpdateEnabled(false);
                shopTabPanel.FocusIdleRewardPackage(0.5f);
            });

            yield return new DelayTutorialStep(0.5f);

            yield return CustomTutorialStep.Create(() =>
            {
                GlobalContext.GetService<TutorialService>().SetMainDialogInteraction(interactionAnchor, true);
            });

            // The coroutine is wrapped as a single step, and its loop keeps running while a
            // collectable idle reward remains.
            yield return new GroupedTutorialStep(ShowCollectKeyDialog(controller));
            yield return CustomTutorialStep.Create(() =>
            {
                GetMainDialog().Tabs.ShopTab.SetContentUpdateEnabled(true);
                GetMainDialog().SetDragable(true);
            });
        }

        // PRIVATE METHODS

        private static void UnlockFreeSpellbook()
        {
            GlobalContext.GetService<FeatureService>().OverrideStatus(EFeatures.SHOP_IDLE_REWARD, EFeatureStatus.UNLOCKED);
        }

        // AMainMenuTutorialSequenceDefinition

        protected override bool DoLockScrolling() => false;

        // MainMenuAsyncTutorialFreeSpellbook

        private IEnumerator ShowCollectKeyDialog(ITutorialController controller)
        {
            // Each pass re-applies the unlock override. It shows the hint only while the shop tab
            // is open in the foreground; otherwise it yields null and checks again. Example: if
            // the shop is behind another dialog, IsNotInShop is true, so the pass only yields
            // null.
            while (this.IsIdleRewardAvailable())
            {
                yield return CustomTutorialStep.Create(() =>
                {
                    UnlockFreeSpellbook();
                });

                if (!IsNotInShop())
                {
                    // IsNotInShop is passed as the hint step's last argument, and the result of
                    // the step's Execute is yielded into this coroutine.
                    yield return new GuidedUiTutorialStep(uiPanelPrefab, "tutorial_freespellbook_hint1_title", "tutorial_freespellbook_hint1_text", null, null, IsNotInShop).Execute(controller);
                }
                else
                {
                    yield return null;
                }
            }
        }

        private bool IsNotInShop()
        {
            var dialog = GlobalContext.GetService<DialogControllerService>().Controller.GetDialog<MainDialog>(false);
            // True when the main dialog is missing, the Shop tab is closed, or the dialog is not
            // in the foreground. It is false only when the shop is open and on top.
            return dialog == null || !dialog.IsTabOpened(EMainDialogTabs.Shop) || !dialog.IsForeground;
        }

        private bool IsIdleRewardCollected()
        {
            return !IsIdleRewardAvailable();
        }

        // AMainMenuAsyncTutorialDefinition

        protected override EMainDialogTabs[] GetAllowedTabs()
        {
            return new[] { EMainDialogTabs.Map, EMainDialogTabs.HeroSelection };
        }

        private bool IsIdleRewardAvailable()
        {
            return GlobalContext.GetService<ShopUIService>().GetCollectableIdleRewardCount() > 0;
        }

        // ITutorialSequenceDefinition

        public override bool IsReadyToStart()
        {
            // Example: with minVP 100, a score of 120 and heroes at levels 1 and 2, the result is
            // true. A score of 90 returns false before any hero is checked. If every hero is at
            // level 1, the result is also false.
            var user = GlobalContext.GetModel<IGameState>().User;

            if (user == null)
            {
                return false;
            }

            if (user.Score.Score.Value < this.minVP)
            {
                return false;
            }

            foreach (var hero in user.HeroStorage.GetHeroes())
            {
                if (hero.Level > 1)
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

            // A running idle reward cooldown skips the tutorial whatever the score is. Only when
            // no cooldown is left does the maxVP check decide, and a score equal to maxVP does not
            // skip.
            if (user.IdleRewardStorage.Cooldown.SecondsLeft > 0f)
            {
                return true;
            }

            return user.Score.Score.Value > this.maxVP;
        }

        private static MainDialog GetMainDialog()
        {
            return GlobalContext.GetService<DialogControllerService>().Controller.GetDialog<MainDialog>(false);
        }
    }
}
