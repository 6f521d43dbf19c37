/*
 * Leads the player through collecting free keys in the shop. The sequence waits for the main
 * dialog transition and until keys can be collected, then unlocks the shop key pack and opens the
 * Shop tab with dragging and content updates frozen. It then focuses the free keys package and
 * repeats a hint until the user model reports keys collected, before restoring the dialog and
 * playing the closing dialogue. Each wait loop is a coroutine wrapped in GroupedTutorialStep that
 * polls once per frame, and IsReadyToStart doubles as the wait condition for key availability.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Services;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Services;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.Match;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.MainMenu;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Menu
{
    [CreateAssetMenu(fileName = "Tutorial_", menuName = "SuperSpellSaga/Tutorial/Menu/07 CollectKeys")]
    public class MainMenuTutorialCollectKeys : AMainMenuTutorialSequenceDefinition
    {
        /// <summary>
        /// When assigned, the tutorial can start only after this definition's id appears in the
        /// user's asynchronous tutorial progress.
        /// </summary>
        [SerializeField] private ADefinition noKeysTutorialDefinition;
        [SerializeField, AssetPath(typeof(TutorialUIPanelScript))] private string uiPanelPrefab;
        [SerializeField] private DialogueTutorialStep openDialog;
        [SerializeField] private DialogueTutorialStep closingDialog;
        [SerializeField, AssetPath(typeof(TutorialUiContextPanelScript))] private string openShopContextPrefab;

        public override IEnumerable<ITutorialStep> GetTutorialSteps(ITutorialController controller)
        {
            // Forwards every step from WaitForMainDialogTransition ahead of this tutorial's own
            // steps.
            foreach (var step in GlobalContext.GetService<TutorialService>().WaitForMainDialogTransition())
            {
                yield return step;
            }

            yield return new GroupedTutorialStep(this.WaitForKeysReadyToCollect());
            
            yield return CustomTutorialStep.Create(() =>
                                                       {
                                                           var featureService = GlobalContext.GetService<FeatureService>();

                                                           // The key pack is overridden to UNLOCKED only after
                                                           // keys are ready to collect, and before the opening
                                                           // dialogue points the player to the shop.
                                                           featureService.OverrideStatus(EFeatures.SHOP_KEY_PACK, EFeatureStatus.UNLOCKED);
                                                       });
            yield return openDialog;

            yield return new GuidedUiTutorialStep(uiPanelPrefab, null, null, openShopContextPrefab);
            
            yield return CustomTutorialStep.Create(() =>
                                                       {
                                                           var dialog = GetMainDialog();
                                                           // Dragging is switched on just for ShowTab and then
                                                           // off again. The main dialog therefore stays on the
                                                           // Shop tab until the step after key collection turns
                                                           // dragging back on, and shop content updates are
                                                           // frozen for the same span.
                                                           dialog.SetDragable(true);
                                                           dialog.ShowTab(EMainDialogTabs.Shop);
                                                           dialog.SetDragable(false);
                                                           dialog.Tabs.ShopTab.SetContentUpdateEnabled(false);
                                                       });
            yield return new DelayTutorialStep(0.5f);
            yield return CustomTutorialStep.Create(() => GetMainDialog().Tabs.ShopTab.FocusFreeKeysPackage(0.5f));
            yield return new DelayTutorialStep(0.5f);

            // Keys may already be collected during the shop steps, and after that IsReadyToStart
            // stays false. This wait therefore also ends on collection instead of polling forever.
            yield return new GroupedTutorialStep(this.WaitForKeysReadyOrCollected());
            yield return new GroupedTutorialStep(this.ShowCollectKeyDialog(controller));
            yield return new GroupedTutorialStep(this.WaitForKeysCollected());

            yield return CustomTutorialStep.Create(() =>
                                                   {
                                                       var dialog = GetMainDialog();
                                                       dialog.SetDragable(true);
                                                       dialog.Tabs.ShopTab.SetContentUpdateEnabled(true);
                                                   });
            // Completion is reported before the 2.5-second delay and the wait for an interactible
            // MainDialog, so the closing dialogue comes after the finish notice.
            yield return new NotifyFinishedAsyncTutorialStep(this);
            yield return new DelayTutorialStep(2.5f);
            yield return new WaitForMenuInteractibleTutorialStep<MainDialog>();
            yield return this.closingDialog;

        }

        private IEnumerator ShowCollectKeyDialog(ITutorialController controller)
        {
            // Repeats until keys are collected. While MainDialog is in the foreground, the hint
            // runs with IsCollectingRewards as its condition. When another dialog covers
            // MainDialog, the loop idles one frame at a time, so the hint reappears if the player
            // returns without collecting.
            while (!HasCollectedKeys())
            {
                if (!this.IsCollectingRewards())
                {
                    var step = new GuidedUiTutorialStep(uiPanelPrefab, "tutorial_collectkeys_hint1_title", "tutorial_collectkeys_hint1_text",
                                                        null, null, IsCollectingRewards);

                    yield return step.Execute(controller);
                }
                else
                {
                    yield return null;
                }
            }
        }

        private IEnumerator WaitForKeysReadyOrCollected()
        {
            while (!HasCollectedKeys() && !IsReadyToStart())
            {
                yield return null;
            }
        }

        private IEnumerator WaitForKeysReadyToCollect()
        {
            while (!IsReadyToStart())
            {
                yield return null;
            }
        }

        /// <summary>
        /// Collected keys count as collecting. Otherwise any foreground dialog other than
        /// MainDialog, including none at all, reads as collecting rewards.
        /// </summary>
        private bool IsCollectingRewards()
        {
            if (HasCollectedKeys())
            {
                return true;
            }

            var controller = GlobalContext.GetService<DialogControllerService>().Controller;

            return controller.GetForegroundDialog() as MainDialog == null;
        }

        private IEnumerator WaitForKeysCollected()
        {
            while (!HasCollectedKeys())
            {
                yield return null;
            }
        }

        private static MainDialog GetMainDialog()
        {
            return GlobalContext.GetService<DialogControllerService>().Controller.GetDialog<MainDialog>(false);
        }
        
        /// <summary>
        /// Reads the user from the game state without a null check, so a user must already be
        /// loaded.
        /// </summary>
        public static bool HasCollectedKeys()
        {
            return GlobalContext.GetModel<IGameState>().User.HasCollectedKeys;
        }

        /// <summary>
        /// Ready only when keys are uncollected and RewardHelper reports space for free keys. If
        /// noKeysTutorialDefinition is assigned, its id must also be in
        /// AsynchronousTutorialProgress; if it is unassigned, that check is skipped.
        /// </summary>
        public override bool IsReadyToStart()
        {
            if (HasCollectedKeys())
            {
                return false;
            }

            if (!RewardHelper.HasSpaceForFreeKeys())
            {
                return false;
            }

            if (this.noKeysTutorialDefinition != null)
            {
                var progress = GlobalContext.GetModel<IGameState>().User.AsynchronousTutorialProgress;
                var started = progress.Contains((int)this.noKeysTutorialDefinition.Id);

                if (!started)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
