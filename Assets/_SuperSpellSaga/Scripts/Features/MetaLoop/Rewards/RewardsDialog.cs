/*
 * Runs the reward dialog: an optional intro animation followed by a chain of reward widgets, shown
 * one at a time. On open it reads RewardsDialogContext, builds the intro, stores the callbacks and
 * listens to the reward promise. The presentation starts only once two gates are both passed: the
 * intro has finished (or there is none when the open animation ends), and the promise has
 * resolved. Both paths call CheckPresentationStart. Each widget's finished callback advances to
 * the next. After the last one, the dialog runs the finished callback and may close itself. A
 * rejected promise closes the dialog.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.IngameNotifications;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.QuestRewardDialog;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros.Shop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.RewardWidgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Contexts;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.SpellConversion;
using Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using RSG;
using Galbezo.Promises;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityEngine.Events;
using UnityUtilities.Extensions;
using Definitions = Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using RewardsReceivedSignal = Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals.RewardsReceivedSignal;
using RunesRewardRunes = Assets._SuperSpellSaga.Scripts.Meta.Rewards.HeroRunesReward;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards
{
    public class RewardsDialog : ADialog, INotifyableDialog, IRewardPresentationListener
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(RewardsDialog));

        //Serialized
        [SerializeField] private SerializedRewardIntros serializedIntros;
        /// <summary>
        /// Asset paths of the widget prefabs that BuildSequence loads.
        /// </summary>
        [SerializeField] private SerializedRewardWidgets serializedWidgets;
        /// <summary>
        /// Scaled to zero in OnOpen, and back to one in OnOpened only when an intro exists. This
        /// keeps the intro hidden during the open animation.
        /// </summary>
        [SerializeField] private Transform introContainer;
        [SerializeField] private Transform rewardWidgetContainer;

        //Data
        public ERewardPresentationStates PresentationState { get; private set; }

        //Logic
        private List<RewardWidget> sequence;
        /// <summary>
        /// Null while no widget is on screen, for example during the intro or after the last
        /// widget. Back presses are then ignored.
        /// </summary>
        private RewardWidget currentRewardWidget;
        /// <summary>
        /// Starts at -1 because ShowNextReward increments before indexing, so the first widget
        /// shown is index 0.
        /// </summary>
        private int currentRewardWidgetIndex;
        private RewardIntro intro;
        /// <summary>
        /// The two gates checked by CheckPresentationStart. Each is set by its own path, in either
        /// order.
        /// </summary>
        private bool rewardsReceived;
        private bool introFinished;
        private bool closeAfterPresentation;
        private Action presentationFinishedCallback;
        private Action dialogClosedCallback;

        //Promises
        private PromiseListener<Reward> rewardListener;

        #region Overrides of ADialog

        /// <summary>
        /// The listener is added here rather than in OnOpen, so it is registered once per view.
        /// </summary>
        protected override void InitializeView()
        {
            base.InitializeView();
            sequence = new List<RewardWidget>();

            //Register for when the animation in/out is finished. We then want to play our reward animation.
            Renderer.OnOpened.AddListener(OnOpened);
        }

        protected override void DestroyView()
        {
            base.DestroyView();
            GlobalContext.GetSignal<RewardsReceivedSignal>().RemoveListener(OnRewardsReceived);
        }

        protected override void OnOpen()
        {
            base.OnOpen();

            //Cleanup some notifications
            GlobalContext.GetSignal<HideIngameNotificationsSignal>().Dispatch(ENotificationType.Challenge, false);

            // Resetting the gates makes a reopened dialog wait again for both its intro and its
            // rewards.
            introFinished = false;
            rewardsReceived = false;
            intro = null;
            currentRewardWidgetIndex = -1;

            //Build on Context
            var context = this.GetContext<RewardsDialogContext>();
            // Without an intro setup, intro stays null, and OnOpened then counts the intro as
            // finished at once.
            if (context != null && context.IntroSetup != null)
            {
                BuildIntro(context.IntroSetup);
            }

            ApplyContext();
            // Hides the intro until OnOpened.
            introContainer.localScale = Vector3.zero;
            SetState(ERewardPresentationStates.Intro);
        }

        public void SetState(ERewardPresentationStates state)
        {
            LOGGER.LogDebug("Presentation state is now: {0}", state);
            PresentationState = state;
        }

        private void RegisterRewardPromise(IPromise<Reward> promise)
        {
            // Dropping the previous listener means a context change does not leave two listeners
            // that could each call SetupRewards.
            rewardListener?.Dispose();
            rewardListener = new PromiseListener<Reward>(promise, OnRewardsReceived, OnRewardReceivingFailed);
        }

        protected override void OnClose()
        {
            base.OnClose();

            if (rewardListener != null)
            {
                rewardListener.Dispose();
                rewardListener = null;
            }

            // Widgets are rebuilt from scratch when the next open's rewards arrive.
            DestroyRewardWidgets();

            if (intro != null)
            {
                Destroy(intro.gameObject);
                intro = null;
            }

            GlobalContext.GetSignal<RewardsReceivedSignal>().RemoveListener(OnRewardsReceived);
            // Both callbacks are cleared after the closed callback runs, so they do not fire again
            // for a later open whose context is null.
            dialogClosedCallback.TryInvoke();
            dialogClosedCallback = null;
            presentationFinishedCallback = null;
        }

        protected override void OnContextChanged()
        {
            base.OnContextChanged();

            // While closed, the new context is read only at the next OnOpen.
            if (IsOpen)
            {
                ApplyContext();
            }
        }

        private void ApplyContext()
        {
            var context = this.GetContext<RewardsDialogContext>();

            if (context != null)
            {
                closeAfterPresentation = context.CloseAutomatically;
                presentationFinishedCallback = context.PresentationFinishedCallback;
                dialogClosedCallback = context.DialogClosedCallback;
                RegisterRewardPromise(context.RewardPromise);
            }
        }

        /// <summary>
        /// Called from Renderer.OnOpened once the open animation has ended.
        /// </summary>
        private void OnOpened()
        {
            if (intro != null)
            {
                introContainer.localScale = Vector3.one;
                intro.PlayIntro(OnIntroFinished);
            }
            else
            {
                // No intro, so the intro gate is passed immediately.
                introFinished = true;
                CheckPresentationStart();
            }
        }

        private void CheckPresentationStart()
        {
            // Example: the rewards arrive while the intro is still playing, so SetupRewards calls
            // this with introFinished false and nothing happens. OnIntroFinished later calls it
            // again and the first widget starts.
            if (introFinished && rewardsReceived)
            {
                ShowNextReward();
            }
        }

        private void OnIntroFinished()
        {
            introFinished = true;
            // The intro is deactivated before the first widget is shown.
            intro.gameObject.SetActive(false);
            CheckPresentationStart();
        }

        private void SetupRewards(Reward rewards)
        {
            rewardsReceived = true;
            // Removes widgets from an earlier resolution, so a second Reward replaces the sequence
            // instead of adding to it.
            DestroyRewardWidgets();
            BuildSequence(rewards);

            // With an intro present, presentation starts here only if the intro has already ended.
            // Otherwise it starts from OnIntroFinished, which calls CheckPresentationStart.
            if (intro != null)
            {
                intro.Hide();
                CheckPresentationStart();
            }
            else
            {
                CheckPresentationStart();
            }
        }

        private void BuildIntro(IRewardIntroSetup setup)
        {
            // Null setup means no intro.
            if (setup == null)
            {
                intro = null;
                return;
            }

            string introPrefabPath;

            // A custom intro prefab skips both the condition switch and asset loading.
            if (setup.CustomIntro != null)
            {
                intro = Instantiate(setup.CustomIntro, introContainer, false);
                intro.Initialize();
                intro.Setup(setup);
                return;
            }

            // The intro prefab path is picked by condition type. For example, QUEST uses
            // serializedIntros.Quest, and SHOP is refined by SelectShopIntro.
            switch (setup.RewardConditionType)
            {
                case Definitions.EConditionType.QUEST:

                    introPrefabPath = serializedIntros.Quest;
                    break;

                case Definitions.EConditionType.WIN_COUNT_REWARD:

                    introPrefabPath = serializedIntros.WinCount;
                    break;

                case Definitions.EConditionType.FRIENDBONUS_REWARD:

                    introPrefabPath = serializedIntros.FriendBonus;
                    break;

                case Definitions.EConditionType.SHOP:

                    introPrefabPath = SelectShopIntro(setup);
                    break;
                case Definitions.EConditionType.SEASON_END_REWARD:

                    introPrefabPath = serializedIntros.Season;
                    break;
                case Definitions.EConditionType.NONE:

                    introPrefabPath = serializedIntros.Instant;
                    break;
                default:

                    // Other condition types get no intro. intro stays null, as OnOpen left it, so
                    // OnOpened treats the intro as finished.
                    return;
            }

            var projIntro = GlobalContext.GetService<AssetLoadingService>().LoadAsset<RewardIntro>(introPrefabPath);
            intro = Instantiate(projIntro, introContainer, false);
            intro.Initialize();
            intro.Setup(setup);
        }

        private string SelectShopIntro(IRewardIntroSetup setup)
        {
            // The checks run in order and the first matching context wins. For example, a package
            // with both area-pack and spellbook contexts gets the AreaPack intro.
            if (setup is ShopPackageRewardIntroSetup package)
            {
                if (package.Package.HasContext<AreaPackShopPackageContext>())
                {
                    return serializedIntros.AreaPack;
                }

                if (package.Package.HasContext<SpellbookShopPackageContext>())
                {
                    return serializedIntros.Spellbook;
                }

                if (package.Package.HasContext<SpellpointShopPackageContext>())
                {
                    return serializedIntros.SpellPoint;
                }
                if(package.Package.HasContext<KeyShopPackageContext>())
                {
                    return serializedIntros.KeyPack;
                }
            }

            // Setups that are not packages, and packages with none of the four contexts, get the
            // general shop intro.
            return serializedIntros.Shop;
        }

        /// <summary>
        /// The order of these checks is the order of the widgets on screen. Every widget receives
        /// the whole Reward.
        /// </summary>
        private void BuildSequence(Reward reward)
        {
            var rewards = reward.Rewards;

            if (rewards.GetCount(x => x is SimpleValueReward) > 0)
            {
                AddSequence(reward, serializedWidgets.Currencies);
            }

            if (rewards.GetCount(x => x is HeroKeysReward) > 0)
            {
                AddSequence(reward, serializedWidgets.HeroKeys);
            }

            // Runes are split by UnlockedHero. A Reward holding both kinds adds the HeroRunes
            // widget and then the HeroUnlocked widget.
            if (rewards.GetCount(x => x is RunesRewardRunes {UnlockedHero: false}) > 0)
            {
                AddSequence(reward, serializedWidgets.HeroRunes);
            }

            if (rewards.GetCount(x => x is RunesRewardRunes {UnlockedHero: true}) > 0)
            {
                AddSequence(reward, serializedWidgets.HeroUnlocked);
            }

            if (rewards.GetCount(x => x is SkinFragmentReward {UnlockedSkin: true}) > 0)
            {
                AddSequence(reward, serializedWidgets.SkinUnlocked);
            }

            if (rewards.GetCount(x => x is SkinFragmentReward {DiscoveredSkin: true}) > 0)
            {
                AddSequence(reward, serializedWidgets.SkinDiscovered);
            }

            // A fragment counts toward this widget only when both flags are false. One with both
            // flags true counts for both the SkinUnlocked and SkinDiscovered widgets.
            if (rewards.GetCount(x => x is SkinFragmentReward {UnlockedSkin: false, DiscoveredSkin: false}) > 0)
            {
                AddSequence(reward, serializedWidgets.SkinFragment);
            }

            var spCount = rewards.GetCount(x => x is SpellPointsReward);
            if (spCount > 0)
            {
                AddSequence(reward, serializedWidgets.SpellPoints);

                var conversionService = GlobalContext.GetService<SpellConversionService>();
                // Conversion needs the UNLOCK_TOKENS feature to be unlocked and the reward to
                // contain something the conversion service can convert.
                var canConvert = GlobalContext.GetService<Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.FeatureService>().GetFeatureStatus(Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums.EFeatures.UNLOCK_TOKENS) == Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums.EFeatureStatus.UNLOCKED &&
                                 conversionService.HasConvertibleReward(reward);

                // Example: a single SpellPointsReward with no conversion adds only the SpellPoints
                // widget. Two SpellPointsReward entries also add the summary, with conversion
                // turned off.
                if (canConvert || spCount > 1)
                {
                    var spSummary = AddSequence<SpellPointRewardSummaryWidget>(reward, serializedWidgets.SpellPointSummary);
                    if (canConvert)
                    {
                        var unlockToken = AddSequence<UnlockTokenRewardWidget>(reward, serializedWidgets.UnlockTokens);
                        // The token widget is added after the summary, so it shows later. The
                        // summary receives the token widget's SetConversionRequest.
                        spSummary.SetConversionAllowed(true, unlockToken.SetConversionRequest);
                    }
                    else
                    {
                        spSummary.SetConversionAllowed(false, null);
                    }
                }
            }
        }

        /// <summary>
        /// Generic so callers get back the concrete widget type for further setup.
        /// </summary>
        private T AddSequence<T>(Reward reward, string assetPath) where T : RewardWidget
        {
            var widgetFromPath = GlobalContext.GetService<AssetLoadingService>().LoadAsset<T>(assetPath);

            if (widgetFromPath == null)
            {
                // A missing prefab adds nothing to the sequence, and the caller receives null.
                LOGGER.LogError("Missing Prefab of type '{0}' at path '{1}'!", typeof(T).Name, assetPath);
                return null;
            }

            var widget = Instantiate(widgetFromPath, rewardWidgetContainer, false);
            widget.Initialize();
            // Registers the dialog as the widget's listener, so the widget's SetPresentationState
            // updates PresentationState here.
            widget.SetPresentationListener(this);
            widget.SetReward(reward);
            // Stays inactive until ShowNextReward reaches it.
            widget.gameObject.SetActive(false);
            sequence.Add(widget);
            return widget;
        }

        private RewardWidget AddSequence(Reward reward, string assetPath)
        {
            return AddSequence<RewardWidget>(reward, assetPath);
        }

        private void OnRewardsReceived(Reward rewards)
        {
            LOGGER.LogInfo("Reward received.");
            SetupRewards(rewards);
        }

        private void OnRewardReceivingFailed(Exception ex)
        {
            LOGGER.LogWarning("Failed to received reward: {0}", ex.Message);
            // On failure the dialog closes without showing any widget.
            RequestClose();
        }

        private void ShowNextReward()
        {
            // The previous widget is hidden before the next one is activated.
            if (currentRewardWidget != null)
            {
                currentRewardWidget.gameObject.SetActive(false);
                currentRewardWidget = null;
            }

            currentRewardWidgetIndex++;

            // Example: with three widgets, calls show indices 0, 1 and 2, and the fourth call
            // reaches 3 and finishes. With an empty sequence, the first call finishes at once.
            if (currentRewardWidgetIndex < sequence.Count)
            {
                currentRewardWidget = sequence[currentRewardWidgetIndex];
                currentRewardWidget.gameObject.SetActive(true);
                // OnRewardShown is this widget's finished callback, which chains straight back
                // into ShowNextReward.
                currentRewardWidget.ShowRewards(OnRewardShown);
            }
            else
            {
                OnAllRewardsShown();
            }
        }

        private void OnAllRewardsShown()
        {
            OnPresentationFinished();
        }

        private void OnOutroFinished()
        {
            OnPresentationFinished();
        }

        private void OnPresentationFinished()
        {
            // The state is set before the callback, so the callback sees Finished.
            SetState(ERewardPresentationStates.Finished);

            presentationFinishedCallback.TryInvoke();

            // Follows CloseAutomatically from the context, which defaults to true.
            if (closeAfterPresentation)
            {
                RequestClose();
            }
        }

        private void OnRewardShown()
        {
            ShowNextReward();
        }

        protected override void OnBackButtonPressed()
        {
            // Back presses are passed to the current widget's Step, and have no effect during the
            // intro or after the last widget.
            if (currentRewardWidget != null)
            {
                currentRewardWidget.Step();
            }
        }

        public bool NotificationAllowed(ENotificationType type)
        {
            // Challenge notifications are kept out while the dialog is in use, matching the hide
            // dispatched in OnOpen.
            return type != ENotificationType.Challenge;
        }

        #endregion

        #region Sequence Helper

        private void DestroyRewardWidgets()
        {
            foreach (var reference in sequence)
            {
                Destroy(reference.gameObject);
            }

            // Cleared so the list does not keep references to destroyed widgets.
            sequence.Clear();
        }

        public bool TryGetWidget<T>(out T widget) where T : RewardWidget
        {
            // Returns the first widget of type T in presentation order. It returns false before
            // rewards arrive and after close, when the sequence is empty.
            widget = sequence.Find(x => x is T) as T;
            return widget != null;
        }

        #endregion
    }
}
