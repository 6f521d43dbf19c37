/*
 * Presents the end-of-match flow. A base widget routes the back button to Step and reports
 * completion through OnFinished, and PvPVictoryWidget runs a state machine over a banner and a
 * queue of result widgets. ShowIntro snapshots the hero and shows the banner, while ShowReward
 * builds the queue; the continue overlay appears only once both have happened. Each pointer down
 * or back press calls Step, which hides the banner or current widget and shows the next, forwards
 * the click to a widget that is showing, or finishes when the queue is empty.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Chests.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.World.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MapSelection;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MapSpecific;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.HelperWidgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Popups.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.UISystem.Extensions;
using Assets._SuperSpellSaga.Scripts.UISystem.Settings;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets.Source.Prefabed;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityUtilities.Extensions;
using _SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult
{
    public class MatchResultWidget : AWidget
    {
        /// <summary>
        /// Raised by Finish once the whole result presentation is over.
        /// </summary>
        public event Action OnFinished;

        protected override void Start()
        {
            base.Start();
        }

        protected override void OnDestroy()
        {
            // Removes the back button listener that ShowIntro added.
            GlobalContext.GetSignal<BackButtonPressedSignal>().RemoveListener(Step);
            base.OnDestroy();
        }

        /// <summary>
        /// Overrides call this base method so that back presses reach Step.
        /// </summary>
        public virtual void ShowIntro(Hero hero)
        {
            GlobalContext.GetSignal<BackButtonPressedSignal>().AddListener(Step);
        }

        public virtual void ShowReward(MatchReward reward)
        {
        }

        public virtual void Step()
        {
        }

        protected void Finish()
        {
            OnFinished.TryInvoke();
        }
    }

    /// <summary>
    /// Win presentation: a banner intro, then map progress, chests, and an opponent reward when the
    /// match produced one.
    /// </summary>
    public sealed class PvPVictoryWidget : MatchResultWidget, IPointerDownHandler
    {
        /// <summary>
        /// Hidden until ShowIntro runs, and WaitForClick while the continue overlay is up.
        /// ShowReward and HideReward cover a queued widget animating in or out, and HideIntro
        /// covers the banner hiding.
        /// </summary>
        private enum EStates
        {
            Hidden,
            Intro,
            HideIntro,
            ShowReward,
            HideReward,
            WaitForClick,
        }

        [SerializeField] private BannerResultWidget bannerWidget;
        [SerializeField] private MapProgressResultWidget mapProgressWidget;
        [SerializeField] private ChestResultWidget chestWidget;
        [SerializeField] private OpponentRewardResultWidget opponentRewardWidget;

        [SerializeField] private HeroAnchor heroAnchor;

        [PrefabLink]
        [SerializeField] private ContinueOverlay continueOverlay;

        private Hero hero;
        /// <summary>
        /// Hero values captured at ShowIntro, compared with the live hero once the reward arrives
        /// to detect rank and key changes.
        /// </summary>
        private HeroSnapshot previousHeroState;

        [NonSerialized]private EStates state = EStates.Hidden;

        /// <summary>
        /// Both flags must be true before the continue overlay appears, since the banner animation
        /// and the reward can complete in either order.
        /// </summary>
        private bool introFinished = false;
        private bool rewardsReceived = false;
        /// <summary>
        /// True when there is no opponent reward, so the last widget waits for a click instead of
        /// finishing on its own.
        /// </summary>
        private bool showContinueOnFinish = false;

        /// <summary>
        /// Filled by BuildQueue; Step uses its count to choose between showing the next widget and
        /// finishing.
        /// </summary>
        private Queue<ResultFlowWidget> widgetQueue;
        /// <summary>
        /// Null while the banner is up, which is how Step tells the banner apart from a result
        /// widget.
        /// </summary>
        private ResultFlowWidget currentWidget;

        /// <summary>
        /// Sets up the continue overlay and keeps it hidden until the presentation is ready.
        /// </summary>
        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            continueOverlay.Initialize();
            continueOverlay.SetDefaultContinueText();
            continueOverlay.Hide(true);
        }

        /// <summary>
        /// Resets the flow for a new result; the queue is only filled when ShowReward is called.
        /// </summary>
        public override void ShowIntro(Hero hero)
        {
            continueOverlay.Hide(true);

            this.hero = hero;
            this.previousHeroState = new HeroSnapshot(hero);
            state = EStates.Intro;
            currentWidget = null;
            introFinished = false;
            rewardsReceived = false;

            // Spawns the hero's skin UI prefab and places it in the anchor.
            var headCrop = Instantiate(hero.ActiveSkin.LoadUiPrefab());

            heroAnchor.SetHero(headCrop, -1f);

            bannerWidget.Show(OnBannerShown);
        }

        private void OnBannerShown()
        {
            introFinished = true;
            
            CheckPresentationStart();
        }

        /// <summary>
        /// Forces the match-won achievement update on every call, then opens the overlay only when
        /// the intro and the rewards are both done.
        /// </summary>
        private void CheckPresentationStart()
        {
            GlobalContext.GetService<GlobalAchievementService>().ForceAchievementUpdate(EPlayerStatTypes.MatchWon);
            if (introFinished && rewardsReceived)
            {
                ShowContinueOverlay();
            }
        }

        private void OnBannerHidden()
        {
            ShowNextWidget();
        }

        /// <summary>
        /// Dequeues without checking the count; this runs only after Step has seen a non-empty
        /// queue.
        /// </summary>
        private void ShowNextWidget()
        {
            state = EStates.ShowReward;
            currentWidget = widgetQueue.Dequeue();
            currentWidget.Show(OnWidgetShown);
        }

        private void ShowContinueOverlay()
        {
            state = EStates.WaitForClick;
            continueOverlay.Show(false);
        }

        /// <summary>
        /// With widgets left, or with no opponent reward, the player must click to continue. When
        /// the opponent reward widget is the last one shown, the flow finishes by itself.
        /// </summary>
        private void OnWidgetShown()
        {
            if (showContinueOnFinish || widgetQueue.Count > 0)
            {
                ShowContinueOverlay();
                return;
            }
            Finish();
        }

        private void OnWidgetHidden()
        {
            ShowNextWidget();
        }

        public override void ShowReward(MatchReward reward)
        {
            widgetQueue = BuildQueue(reward, hero, previousHeroState);
            showContinueOnFinish = reward.OpponentReward == null;
            rewardsReceived = true;

            CheckPresentationStart();
        }

        /// <summary>
        /// Returns the highest rank among the user's other heroes, never below 1.
        /// </summary>
        private int GetHighestHeroRank(Hero excludedHero)
        {
            int result = 1;
            foreach (Hero h in GlobalContext.GetModel<IGameState>().User.HeroStorage.GetHeroes())
            {
                if (h == excludedHero)
                    continue;

                if (h.Rank > result)
                    result = h.Rank;
            }

            return result;
        }

        /// <summary>
        /// Builds the result widgets in display order (map progress, chests, then the optional
        /// opponent reward), handing each its data before queuing it.
        /// </summary>
        private Queue<ResultFlowWidget> BuildQueue(MatchReward reward, Hero hero, HeroSnapshot previousHeroState)
        {
            Queue<ResultFlowWidget> queue = new Queue<ResultFlowWidget>();
            

            MapProgressResultWidget.MapProgressData mapProgress = new MapProgressResultWidget.MapProgressData();
            AreaWorldState previous = reward.Reward.PreviousProfileState.WorldState;
            AreaWorldState state = reward.Reward.NewProfileState.WorldState;

            mapProgress.Hero = hero;
            mapProgress.HeroRank = previousHeroState.Rank;

            // Stage and team bonus come from the pre-match snapshot, while stage points come from
            // the STAGE_POINTS reward amount.
            mapProgress.StageId = reward.Reward.PreviousProfileState.WorldState.StageId;
            mapProgress.StagePoints = reward.Reward.GetRewardAmount(ERewardType.STAGE_POINTS);
            mapProgress.PreviousTeamBonus = reward.Reward.PreviousProfileState.TeamBonus;
            mapProgress.ConsumedTeamBonus = reward.ConsumedTeamBonus;

            // A stage id that changed between the two world states means a new stage was unlocked.
            // Boss status is checked on the previous area and stage.
            mapProgress.IsNewStageUnlock = previous.StageId != state.StageId;
            mapProgress.IsBossStage = GlobalContext.GetModel<GameDatabaseModel>().Database.GetAreaDefinition(previous.AreaId).IsLastStage(previous.StageId);

            // The first team bonus applies only when the previous bonus was at most 1 and no hero,
            // including this one before the match, was above rank 1. For example, another hero at
            // rank 3 makes it false.
            if (reward.Reward.PreviousProfileState.TeamBonus > 1)
            {
                mapProgress.IsFirstTeamBonus = false;
            }
            else
            {
                int previousHighestRank = Mathf.Max(GetHighestHeroRank(hero), previousHeroState.Rank);
                mapProgress.IsFirstTeamBonus = previousHighestRank <= 1;
            }            

            MapProgressResultWidget.HeroRankUpData heroRankUp = null;
            // Rank-up data is built only when the live rank exceeds the snapshot rank; otherwise
            // null is passed.
            if (hero.Rank > previousHeroState.Rank)
            {
                heroRankUp = new MapProgressResultWidget.HeroRankUpData();
                heroRankUp.NewTeamBonus = reward.Reward.NewProfileState.TeamBonus;
                heroRankUp.IsNewMaxHeroRank = reward.NewHighestRankReached;
                heroRankUp.NewHeroRank = hero.Rank;
            }
            mapProgressWidget.SetData(mapProgress, heroRankUp, reward.Reward.PreviousProfileState.WorldState.StagePoints, reward.Reward.NewProfileState.WorldState.StagePoints);

            queue.Enqueue(mapProgressWidget);

            ChestResultWidget.ChestData chestData = new ChestResultWidget.ChestData();

            // Keys compare the snapshot with the live hero, which by now holds the post-match
            // count.
            chestData.PreviousKeys = previousHeroState.Keys;
            chestData.NewKeys = (int)hero.Keys;
            chestData.SoftCurrency = reward.Reward.GetRewardAmount(ERewardType.SOFT_CURRENCY);
            chestData.HardCurrency = reward.Reward.GetRewardAmount(ERewardType.HARD_CURRENCY);

            chestWidget.SetData(chestData);
            queue.Enqueue(chestWidget);

            // The opponent widget is queued only when the reward carries an opponent reward, and
            // its details come from the reward definition looked up by id.
            if (reward.OpponentReward != null)
            {
                OpponentRewardResultWidget.RewardData rewardData = new OpponentRewardResultWidget.RewardData();
                rewardData.Reward = reward.OpponentReward;
                var def = GlobalContext.GetModel<GameDatabaseModel>().Database.GetRewardDefinition(reward.OpponentRewardDefinitionId);
                rewardData.Definition = def.OpponentRewardDetails;
                
                opponentRewardWidget.SetData(rewardData);
                queue.Enqueue(opponentRewardWidget);
            }
            
            return queue;
        }

        /// <summary>
        /// Any pointer down on this widget advances the flow just like the back button.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            Step();
        }

        /// <summary>
        /// Clicks in any other state, such as while the banner is still animating in, are ignored.
        /// </summary>
        public override void Step()
        {
            if (state == EStates.WaitForClick)
            {
                if (widgetQueue.Count > 0)
                {
                    continueOverlay.Hide(false);
                    // No current widget means the banner is still up, so the banner is hidden
                    // first and the match input UI is hidden with it.
                    if (currentWidget == null) //ShowIntro
                    {
                        state = EStates.HideIntro;
                        bannerWidget.Hide(OnBannerHidden);
                        GlobalContext.GetSignal<SetMatchInputUIVisibilitySignal>().Dispatch(false);
                    }
                    else
                    {
                        state = EStates.HideReward;
                        currentWidget.Hide(OnWidgetHidden);
                    }
                }
                else
                {
                    // Nothing is left to show, so this click ends the presentation.
                    Finish();
                }
            }
            else if (state == EStates.ShowReward)
            {
                // While a widget animates in, the click is forwarded so the widget can react, and
                // the achievement update is forced again.
                if (currentWidget != null)
                    currentWidget.OnClicked();

                GlobalContext.GetService<GlobalAchievementService>().ForceAchievementUpdate(EPlayerStatTypes.MatchWon);
            }
            else if (state == EStates.HideReward)
            {
                // finish the old one fast
                currentWidget.HideInstantly();
                Debug.Log("HIDE REWARD!");

                // The next widget is shown and clicked at once, so a click during hiding skips
                // ahead.
                ShowNextWidget();
                currentWidget.OnClicked();
            }
        }
    }
}
