/*
 * Presents the outcome of a match. On initialization it loads three result widgets (victory, draw,
 * defeat) from the asset paths in the configured game mode's result config, and all three start
 * inactive. On open it reads a MatchResultDialogContext, keeps only the matching widget active and
 * plays its intro. For game modes with rewards it either waits for the match-reward signal
 * (victory) or shows a null reward at once (defeat). When the widget reports it has finished, the
 * context's callback runs. Closing destroys the shown widget and schedules map transitions for any
 * stored opponent and player rewards.
 */
using System;
using Assets.Prefabed.Runtime;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.IngameNotifications;
using Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult
{
    public class MatchResultDialog : ADialog, INotifyableDialog
    {
        [SerializeField]
        private Transform widgetContainer;

        [SerializeField]
        private EMatchTypes fallbackGameMode = EMatchTypes.BotMatch;

        /// <summary>
        /// These are created once in InitializeView and reused each time the dialog opens.
        /// </summary>
        [NonSerialized] private MatchResultWidget victoryWidget;
        [NonSerialized] private MatchResultWidget drawWidget;
        [NonSerialized] private MatchResultWidget defeatWidget;

        /// <summary>
        /// The one widget chosen in OnOpen. It also receives the back-button steps and the reward
        /// display.
        /// </summary>
        private MatchResultWidget resultWidget;

        private Action resultShownCallback;
        /// <summary>
        /// Set only by OnRewardReceived. It stays null when the match was a draw or the mode has no
        /// rewards, and OnClose reads it to schedule map transitions.
        /// </summary>
        private MatchReward reward;

        /// <inheritdoc />
        protected override void DestroyView()
        {
            base.DestroyView();
            // Removes a reward listener that may still be pending, for example after a victory
            // whose reward never arrived.
            GlobalContext.GetSignal<MatchRewardReceivedSignal>().RemoveListener(OnRewardReceived);
        }

        protected override void InitializeView()
        {
            base.InitializeView();

            // The widget set comes from the game mode configured when the view is initialized, not
            // from the GameMode passed in the context at open.
            var resultConfig = GlobalContext.GetModel<IMatchConfigurationModel>().GameMode.ResultConfig;
            victoryWidget = InstantiateResultWidget(resultConfig.VictoryWidgetAssetPath);
            drawWidget = InstantiateResultWidget(resultConfig.DrawWidgetAssetPath);
            defeatWidget = InstantiateResultWidget(resultConfig.DefeatWidgetAssetPath);
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            
            // hide other notifications
            GlobalContext.GetSignal<HideIngameNotificationsSignal>().Dispatch(ENotificationType.Challenge, false);
            
            var context = GetContext<MatchResultDialogContext>();
            resultShownCallback = context.ResultShownCallback;

            // Victory and Draw each get their own widget. Any other result value falls through to
            // the defeat widget, and the two unused widgets are deactivated.
            if (context.MatchResult == EMatchResults.Victory)
            {
                resultWidget = victoryWidget;
                drawWidget.gameObject.SetActive(false);
                defeatWidget.gameObject.SetActive(false);
            }
            else if (context.MatchResult == EMatchResults.Draw)
            {
                resultWidget = drawWidget;
                victoryWidget.gameObject.SetActive(false);
                defeatWidget.gameObject.SetActive(false);
            }
            else
            {
                resultWidget = defeatWidget;
                victoryWidget.gameObject.SetActive(false);
                drawWidget.gameObject.SetActive(false);
            }

            resultWidget.gameObject.SetActive(true);
            // OnResultFinished relays the widget's finish to the context's ResultShownCallback.
            resultWidget.OnFinished += OnResultFinished;
            resultWidget.ShowIntro(context.Hero);

            // On a victory the reward arrives later through MatchRewardReceivedSignal. On a defeat
            // ShowReward is called at once with null, which also stores null as the reward. A
            // draw, or any mode without rewards, shows no reward at all.
            if (context.MatchResult == EMatchResults.Victory && context.GameMode.WithRewards)
            {
                GlobalContext.GetSignal<MatchRewardReceivedSignal>().AddListenerOnce(OnRewardReceived);
            }
            else if (context.MatchResult == EMatchResults.Defeat && context.GameMode.WithRewards)
            {
                OnRewardReceived(null);
            }
        }

        protected override void OnClose()
        {
            base.OnClose();

            // The caller's callback is dropped so it is not held after the dialog closes.
            resultShownCallback = null;

            if (resultWidget != null)
            {
                // Only the shown widget is destroyed here. The other two stay as inactive children
                // of widgetContainer.
                Destroy(resultWidget.gameObject);
            }

            GlobalContext.GetSignal<MatchRewardReceivedSignal>().RemoveListener(OnRewardReceived);

            // The opponent's reward transition is scheduled before the player's own. Each one is
            // skipped when null, so nothing is scheduled if no reward arrived.
            if (reward?.OpponentReward != null)
            {
                GlobalContext.GetSignal<ScheduleRewardMapTransitionSignal>().Dispatch(reward.OpponentReward);
            }

            if (reward?.Reward != null)
            {
                GlobalContext.GetSignal<ScheduleRewardMapTransitionSignal>().Dispatch(reward.Reward);
            }
        }

        private void OnResultFinished()
        {
            resultShownCallback.TryInvoke();
        }

        private void OnRewardReceived(MatchReward reward)
        {
            this.reward = reward;
            // The listener is removed whichever way this was reached. In the defeat path no
            // listener was added beforehand.
            GlobalContext.GetSignal<MatchRewardReceivedSignal>().RemoveListener(OnRewardReceived);
            resultWidget.ShowReward(reward);
        }

        private MatchResultWidget InstantiateResultWidget(string path)
        {
            // The widget is loaded through AssetLoadingService, instantiated under
            // widgetContainer, initialized and then deactivated. None of them is visible until
            // OnOpen picks one.
            var asset = GlobalContext.GetService<AssetLoadingService>().LoadAsset<MatchResultWidget>(path);
            var matchResultWidget = PrefabInstantiator.Instantiate(asset, widgetContainer);
            matchResultWidget.Initialize();
            matchResultWidget.gameObject.SetActive(false);
            return matchResultWidget;
        }

        protected override void OnBackButtonPressed()
        {
            // prevent default behavior (closing the dialog)
            if (resultWidget != null)
            {
                // The back press advances the shown widget by one step instead of closing the
                // dialog. When no widget has been chosen it does nothing.
                resultWidget.Step();
            }
        }

        /// <inheritdoc />
        public bool NotificationAllowed(ENotificationType type)
        {
            // Challenge notifications are refused while this dialog is open, matching the hide
            // dispatched in OnOpen. Every other type is allowed.
            return type != ENotificationType.Challenge;
        }
    }
}
