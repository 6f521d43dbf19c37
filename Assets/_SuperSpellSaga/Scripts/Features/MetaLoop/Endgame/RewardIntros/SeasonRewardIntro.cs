/*
 * Plays the season-end reward intro. Setup fills in the season, player, winner, rank, score and
 * percentage texts and spawns the reward chest. Play then starts the panel animator, and animator
 * state callbacks move a small state machine from Intro through Idle and WaitForClick to Hidden. A
 * tap is accepted only while the panel waits for a click: it opens the chest and starts hiding the
 * panel. When the animator leaves its Hide state, the intro reports itself finished.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.HelperWidgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.UISystem.Extensions;
using Assets.Source.Prefabed;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityUtilities.Animation;
using UnityUtilities.Animation.AnimationEvents.Helpers;
using UnityUtilities.Extensions;
using Object = UnityEngine.Object;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.RewardIntros
{
    public class SeasonRewardIntro : RewardIntro<SeasonRewardIntroSetup>, IPointerDownHandler
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(SeasonRewardIntro));

        [SerializeField]
        private LocalizedTextComponent seasonNameText;

        [SerializeField]
        private LocalizedTextComponent playerNameText;

        [SerializeField]
        private LocalizedTextComponent winnerNameText;
        
        [SerializeField]
        private LocalizedTextComponent topXPercentText;
        
        [SerializeField]
        private LocalizedTextComponent rankText;
        
        [SerializeField]
        private LocalizedTextComponent scoreText;
        
        [SerializeField]
        private LocalizedTextComponent winnerScoreText;

        [SerializeField]
        private Transform chestContainer;

        [SerializeField]
        private Animator animator;

        [PrefabLink]
        [SerializeField]
        private ContinueOverlay continueOverlay;

        private ChestResultAnimator chestAnimator;

        /// <summary>
        /// Starts as Hidden, the enum's default value. It is changed only by Play, OnPointerDown
        /// and the animator callbacks.
        /// </summary>
        [NonSerialized]
        private EStates state;

        private enum EStates
        {
            Hidden,
            Intro,
            Idle,
            WaitForClick,
            Hiding
        }

        /// <summary>
        /// The callbacks are keyed by state hashes, so they fire only if the controller has states
        /// named Idle, WaitForClick and Hide. The animator stays disabled here so nothing plays
        /// before Play.
        /// </summary>
        protected override void InitializeWidget() {
            base.InitializeWidget();
            continueOverlay.SetText(new LocalizedText("label_tapToOpen_seasonChest"));
            continueOverlay.Hide(true);
            animator.AddEventListener(EAnimatorStateEventTypes.StateEntered, AnimationParameters.IdleState, OnIntroShown);
            animator.AddEventListener(EAnimatorStateEventTypes.StateEntered, AnimationParameters.WaitForClickState, OnWaitForClick);
            animator.AddEventListener(EAnimatorStateEventTypes.StateLeft, AnimationParameters.HideState, OnHidden);
            animator.enabled = false;
        }

        /// <summary>
        /// GameEvent.Month selects the season name, so a month outside 1 to 12 shows January's
        /// name. Each Setup call instantiates a new chest from the reward's intro prefab under
        /// chestContainer.
        /// </summary>
        protected override void Setup(SeasonRewardIntroSetup setup) {
            base.Setup(setup);
            var gameDatabase = GlobalContext.GetModel<GameDatabaseModel>();
            var endgameDatabase = gameDatabase.Database.EndgameDatabase;
            var seasonDefinition = endgameDatabase.GetSeason(setup.GameEvent.Month);
            LOGGER.LogInfo($"Showing intro for SeasonID={setup.SeasonResult.SeasonId}, Month={setup.GameEvent.Month}, MinPlayerPosition={setup.RewardDefinition.SeasonEndRewardDetails.MinPlayerPosition}, ActualPosition={setup.SeasonResult.TopXPercent}");
            
            playerNameText.SetText(new FixedLocalizedText(GlobalContext.GetModel<IGameState>().PlayerName));
            seasonNameText.SetText(new LocalizedText(seasonDefinition.SeasonName));
            winnerNameText.SetText(new FixedLocalizedText(setup.GameEvent.Result.WinnerName));
            winnerScoreText.SetText(new LocalizedNumber(setup.GameEvent.Result.WinnerScore));
            topXPercentText.SetText(new LocalizedPercentage(setup.SeasonResult.TopXPercent, 1, 100));
            rankText.SetText(new LocalizedNumber(setup.SeasonResult.Rank));
            scoreText.SetText(new LocalizedNumber(setup.SeasonResult.Score));
            
            var chestPrefab = GlobalContext.GetService<AssetLoadingService>().LoadAsset<ChestResultAnimator>(setup.RewardDefinition.SeasonEndRewardDetails.IntroChestPrefab);
            chestAnimator = Object.Instantiate(chestPrefab, chestContainer, false);
            chestAnimator.OnShown += OnChestShown;

            // The three bools are reset so the animator begins hidden, with the chest closed and
            // no reward flag, whatever values it held before.
            animator.SetBool(AnimationParameters.IsVisible, false);
            animator.SetBool(AnimationParameters.ChestOpened, false);
            animator.SetBool(AnimationParameters.HasReward, false);
        }

        /// <summary>
        /// The hashes are computed once. The strings must match the parameter and state names in
        /// the animator controller.
        /// </summary>
        private static class AnimationParameters
        {
            public static readonly int IsVisible = Animator.StringToHash("IsVisible");
            public static readonly int ChestOpened = Animator.StringToHash("ChestOpened");
            public static readonly int HasReward = Animator.StringToHash("HasReward");
            public static readonly int IdleState = Animator.StringToHash("Idle");
            public static readonly int WaitForClickState = Animator.StringToHash("WaitForClick");
            public static readonly int HideState = Animator.StringToHash("Hide");
        }
        
        private static class ChestAnimator
        {
            public static readonly int OpenState = Animator.StringToHash("Open");
            public static readonly int OpenParam = Animator.StringToHash("Open");
        }

        /// <summary>
        /// Taps in any other state are ignored, including taps during the intro. Switching to
        /// Hiding first means a second tap before the animator reacts does nothing.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData) {
            if (state == EStates.WaitForClick) {
                state = EStates.Hiding;
                LOGGER.LogInfo("Clicked");
                continueOverlay.Hide();
                // The chest's own animator gets the Open trigger, while setting IsVisible to false
                // starts the panel's hide transition.
                chestAnimator.Animator.SetTrigger(ChestAnimator.OpenParam);
                animator.SetBool(AnimationParameters.IsVisible, false);
            }
        }

        /// <summary>
        /// Playback starts only when the animator is enabled here, using the bools that Setup
        /// reset.
        /// </summary>
        protected override void Play() {
            state = EStates.Intro;
            animator.enabled = true;
            animator.SetBool(AnimationParameters.IsVisible, true);
        }

        /// <summary>
        /// Nothing closes here. This only sets HasReward, and the widget finishes only once the
        /// animator leaves its Hide state.
        /// </summary>
        public override void Hide() {
            LOGGER.LogInfo("Hide requested");
            animator.SetBool(AnimationParameters.HasReward, true);
        }

        private void OnIntroShown() {
            state = EStates.Idle;
        }
        
        private void OnWaitForClick() {
            LOGGER.LogInfo("OnWaitForClick");
            state = EStates.WaitForClick;
            continueOverlay.Show();
        }

        /// <summary>
        /// This is the only caller of OnFinished, so an animator that never passes through Hide
        /// never finishes the intro.
        /// </summary>
        private void OnHidden() {
            LOGGER.LogInfo("OnHidden");
            state = EStates.Hidden;
            OnFinished();
        }

        /// <summary>
        /// Subscribed to the chest's OnShown event in Setup. It tells the panel animator that the
        /// chest has appeared.
        /// </summary>
        private void OnChestShown() {
            LOGGER.LogInfo("Chest opened");
            animator.SetBool(AnimationParameters.ChestOpened, true);
        }
        
        /// <summary>
        /// chestAnimator exists only after Setup, so neither chest event handler can work before
        /// Setup has run.
        /// </summary>
        private void Event_ShowChest()
        {
            chestAnimator.Show();
        }
        
        private void Event_HideChest()
        {
            chestAnimator.Hide();
        }
    }
    
    /// <summary>
    /// Bundles the season result, reward definition and game event that Setup reads. The condition
    /// type is fixed to the season-end reward, and the constructor leaves CustomIntro null.
    /// </summary>
    public class SeasonRewardIntroSetup : IRewardIntroSetup
    {
        public EConditionType RewardConditionType => EConditionType.SEASON_END_REWARD;
        
        public SeasonResult SeasonResult { get; set; }

        public RewardIntro CustomIntro { get; set; }
        
        public RewardDefinition RewardDefinition { get; set; }
        
        public GameEvent GameEvent { get; set; }

        public SeasonRewardIntroSetup(SeasonResult seasonResult, RewardDefinition rewardDefinition, GameEvent gameEvent) {
            SeasonResult = seasonResult;
            RewardDefinition = rewardDefinition;
            GameEvent = gameEvent;
        }
    }
}
