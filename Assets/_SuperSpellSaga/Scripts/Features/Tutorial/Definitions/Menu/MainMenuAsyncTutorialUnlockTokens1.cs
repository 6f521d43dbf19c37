/*
 * Runs the unlock-token tutorial once that feature's status is UNLOCKED. The sequence first
 * overrides the feature back to LOCKED and then yields the inherited steps. It also supplies a
 * guided hint through GetAdditionalTutorialSteps, and that hint's action restores UNLOCKED and
 * animates the player's token count into the currency bar. Both step lists are lazy iterators, so
 * their GlobalContext lookups happen only when the tutorial walks the sequence.
 */
using System.Collections;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.RewardAnimation;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Services;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.Match;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General;
using Assets._SuperSpellSaga.Scripts.Features.UnlockTokens;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Signals;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Definitions.Menu
{
    [CreateAssetMenu(fileName = "Tutorial_", menuName = "SuperSpellSaga/Tutorial/Menu Async/Unlock Token 1")]
    public class MainMenuAsyncTutorialUnlockTokens1 : AMainMenuAsyncTutorial
    {
        [SerializeField] private float textDelay = 2f;
        [SerializeField, AssetPath(typeof(TutorialUIPanelScript))] private string uiPanelPrefab;
        [SerializeField, AssetPath(typeof(TutorialUiContextPanelScript))] private string essenceUiContextPanel;

        public override bool IsReadyToStart()
        {
            var user = GlobalContext.GetModel<IGameState>().User;
            if (user == null)
            {
                return false;
            }

            var featureService = GlobalContext.GetService<FeatureService>();
            if (featureService.GetFeatureStatus(EFeatures.UNLOCK_TOKENS) == EFeatureStatus.UNLOCKED)
            {
                return true;
            }

            return false;
        }

        public override IEnumerable<ITutorialStep> GetTutorialSteps(ITutorialController controller)
        {
            // Locks the feature before the inherited steps. The action in
            // GetAdditionalTutorialSteps sets it back to UNLOCKED, so the two overrides must stay
            // paired or the feature keeps the LOCKED override.
            yield return CustomTutorialStep.Create(
                () =>
                {
                    var featureService = GlobalContext.GetService<FeatureService>();
                    featureService.OverrideStatus(EFeatures.UNLOCK_TOKENS, EFeatureStatus.LOCKED);
                });

            // The inherited steps follow the lock step in their own order and are forwarded one at
            // a time, which keeps the whole sequence lazy.
            foreach (var step in base.GetTutorialSteps(controller))
            {
                yield return step;
            }
        }

        protected override IEnumerable<ITutorialStep> GetAdditionalTutorialSteps(object interactionAnchor, ITutorialController controller)
        {
            yield return new GuidedUiTutorialStep(uiPanelPrefab,
                "tutorial_unlocktoken1_hint1_title",
                "tutorial_unlocktoken1_hint1_text",
                essenceUiContextPanel,
                null,
                null,
                () =>
                {
                    var featureService = GlobalContext.GetService<FeatureService>();
                    featureService.OverrideStatus(EFeatures.UNLOCK_TOKENS, EFeatureStatus.UNLOCKED);
                    // The displayed token amount is set to 0 first. The collection animation is
                    // then dispatched with the full count returned by UnlockTokenService, so the
                    // animated amount is the whole balance.
                    CurrencyBarWidgetController.Instance.Widget.SetAmount(ERewardType.UNLOCK_TOKENS, 0);
                    var unlockTokens = GlobalContext.GetService<UnlockTokenService>().GetUnlockTokens();
                    var data = CurrencyAnimationData.CreateStatic().Add(ERewardType.UNLOCK_TOKENS, unlockTokens, true);
                    GlobalContext.GetSignal<AnimateCurrencyCollectionSignal>().Dispatch(data);
                    // Hands main-dialog interaction back through the anchor this method received.
                    GlobalContext.GetService<TutorialService>().SetMainDialogInteraction(interactionAnchor);
                }).SetTextDelay(textDelay);
        }

        /// <summary>
        /// Requests scroll locking from the base tutorial for this sequence.
        /// </summary>
        protected override bool DoLockScrolling()
        {
            return true;
        }
    }
}
