/*
 * Shows the friend-bonus meter: the current reward tier, progress toward the next tier, a cooldown
 * timer, and a collect or info action. Reward tiers come from the current map area's
 * FRIENDBONUS_REWARD definitions and are ranked by MinScore. The user's FriendBonusScore and
 * FriendBonusTimeLeft observables feed the tier display and a local countdown. A repeating timer
 * added in OnUserUpdated calls OnUpdateTimer, which picks one of three panels and decrements the
 * countdown. The collect button, info area and info button all call
 * UserActionCollectFriendBonusReward, and a collected-bonus signal runs the whole user setup
 * again.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Social.Friends
{
    using System.Collections.Generic;
    using Assets._SuperSpellSaga.Scripts.Extensions;
    using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
    using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
    using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
    using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
    using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Services;
    using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
    using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
    using Assets._SuperSpellSaga.Scripts.Features.Social.Signals;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
    using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
    using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
    using Assets.Source.Prefabed;
    using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityUtilities.UI.impl;
    using CONTEXT = GameUtilities.Communication.Registries.impl.GlobalContext;

    public class FriendBonusWidget : AWidget
    {
        /// <summary>
        /// Passed as the completion callback to each FriendBonusCollector, so it fires when that
        /// collector's rewards presentation ends.
        /// </summary>
        public event System.Action OnCollect;

        [SerializeField] private LocalizedTextComponent timerTxt;
        [SerializeField] private ProgressBar levelupProgressSlider;
        [SerializeField] private LocalizedTextComponent levelupProgressTxt;
        [SerializeField] private List<Image> rewardLevelSegments;
        [SerializeField] private GameObject progressBarPanel;
        [SerializeField] private GameObject collectRewardPanel;
        [SerializeField] private GameObject cooldownPanel;
        [SerializeField] private PopupWidgetVisualizer infoVisualizer;
        [SerializeField] private Button collectButton;
        [SerializeField] private Button infoClickArea;
        [SerializeField] private Transform rewardSpawnAnchor;

        [PrefabLink] [SerializeField] private BaseButton infoButton;

        /// <summary>
        /// Repeating handle from TimerService, held so CleanupHandler can remove it before another
        /// one is added.
        /// </summary>
        private TimerHandle timer;
        private TimerHandle hideCurrencyBarTimer;
        /// <summary>
        /// Lowest tier above the current score, written through the out parameter in
        /// OnUpdateFriendBonusScore. Null means the top tier is reached, which also lifts the
        /// cooldown requirement for collecting.
        /// </summary>
        private RewardDefinition nextReward;
        /// <summary>
        /// Local countdown in seconds. It is reset from FriendBonusTimeLeft and decremented once
        /// per timer tick, and starting at -1 means no cooldown until the user is loaded.
        /// </summary>
        private int timeLeftSeconds = -1;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            InitUser();

            collectButton.onClick.AddListener(UserActionCollectFriendBonusReward);
            infoClickArea.onClick.AddListener(UserActionCollectFriendBonusReward);
            infoButton.AddListener(UserActionCollectFriendBonusReward);
            // The info popup starts hidden, without its hide animation.
            infoVisualizer.Hide(instant: true);
            CONTEXT.GetSignal<FriendBonusCollectedSignal>().AddListener(OnFriendBonusCollected);
        }

        protected override void DestroyWidget()
        {
            base.DestroyWidget();
            CONTEXT.GetSignal<UserUpdatedSignal>().RemoveListener(OnUserUpdated);
            CONTEXT.GetSignal<FriendBonusCollectedSignal>().RemoveListener(OnFriendBonusCollected);

            // Drops the observable subscriptions and the repeating timer tied to the current user.
            CleanupHandler(CONTEXT.GetModel<IGameState>().User);
        }

        /// <summary>
        /// Walks the tiers keeping prev. The first tier's MinScore seeds it, and a later MinScore
        /// replaces it when IsWithin reports it between prev and the current tier's MinScore. The
        /// result is the current MinScore minus that value, and it is used only for the top tier,
        /// where no next tier exists.
        /// </summary>
        private int GetRequiredLevelUpScore(RewardDefinition currentReward, List<RewardDefinition> friendBonusRewards)
        {
            int prev = -1;
            foreach (RewardDefinition reward in friendBonusRewards)
            {
                int num = (int)currentReward.FriendBonusDetails.MinScore;
                int val = (int)reward.FriendBonusDetails.MinScore;

                if (prev < 0 || val.IsWithin(prev, num))
                {
                    prev = (int)reward.FriendBonusDetails.MinScore;
                }
            }

            return (int)currentReward.FriendBonusDetails.MinScore - prev;
        }

        private void InitUser()
        {
            User user = CONTEXT.GetModel<IGameState>().User;

            // With friend data already present the setup runs now; otherwise it waits for the next
            // UserUpdatedSignal, subscribed once.
            if (user != null && user.FriendObject != null)
            {
                OnUserUpdated(user);
                return;
            }

            CONTEXT.GetSignal<UserUpdatedSignal>().AddListenerOnce(OnUserUpdated);
        }

        private void CleanupHandler(User user)
        {
            if (user == null)
            {
                return;
            }

            // Unsubscribing here, before OnUserUpdated subscribes again, keeps the score handler,
            // the time handler and the timer from being registered twice when setup reruns after a
            // collection.
            user.FriendObject.FriendBonusScore.Unsubscribe(OnUpdateFriendBonusScore);
            user.FriendObject.FriendBonusTimeLeft.Unsubscribe(OnTimeLeftUpdated);

            if (timer != null)
            {
                CONTEXT.GetService<TimerService>().RemoveTimer(timer);
                timer = null;
            }
        }

        private List<RewardDefinition> GetFriendBonusRewards()
        {
            return CONTEXT.GetService<MapProgressService>().GetCurrentArea().GetRewards(EConditionType.FRIENDBONUS_REWARD);
        }

        /// <summary>
        /// currentReward becomes the tier with the highest MinScore at or below newValue, and
        /// nextReward the tier with the lowest MinScore above it. With tiers at 0, 10 and 25 and a
        /// score of 16, current is 10 and next is 25. At 30, current is 25 and next is null. Below
        /// every MinScore, current is null.
        /// </summary>
        private void UpdateRewards(int newValue, out RewardDefinition nextReward, out RewardDefinition currentReward)
        {
            List<RewardDefinition> friendBonusRewards = GetFriendBonusRewards();
            nextReward = null;
            currentReward = null;

            foreach (RewardDefinition reward in friendBonusRewards)
            {
                if ((int)reward.FriendBonusDetails.MinScore <= newValue)
                {
                    if (currentReward == null ||
                        (int)currentReward.FriendBonusDetails.MinScore < (int)reward.FriendBonusDetails.MinScore)
                    {
                        currentReward = reward;
                    }
                }

                if ((int)reward.FriendBonusDetails.MinScore > newValue)
                {
                    if (nextReward == null ||
                        (int)nextReward.FriendBonusDetails.MinScore > (int)reward.FriendBonusDetails.MinScore)
                    {
                        nextReward = reward;
                    }
                }
            }
        }

        private void UpdateRewardTierProgress(RewardDefinition currentReward)
        {
            if (currentReward != null)
            {
                // The tier level is the integer before the first '/' in FriendBonusName, so for a
                // name such as 3/5 segments 0 to 2 are shown. If parsing fails the level stays 0
                // and every segment is hidden.
                string[] split = currentReward.FriendBonusDetails.FriendBonusName.Split('/');
                int.TryParse(split[0], out int currentLevel);

                for (int index = 0; index < rewardLevelSegments.Count; index++)
                {
                    rewardLevelSegments[index].gameObject.SetActive(index < currentLevel);
                }
            }
            else
            {
                Debug.LogError("Current Reward in Friend Bonus Widget is NULL");
            }
        }

        private void UpdateRewardProgressBar(int newValue, RewardDefinition currentReward)
        {
            bool hasReward = currentReward != null;
            // With no tier reached, the whole widget object is deactivated, not only the bar.
            gameObject.SetActive(hasReward);

            if (!hasReward)
            {
                return;
            }

            // Reads the nextReward field, so UpdateRewards must run before this call.
            if (nextReward == null)
            {
                List<RewardDefinition> friendBonusRewards = GetFriendBonusRewards();
                // At the top tier the bar is full and the text shows the last tier step as both
                // numbers, for example 15/15.
                int levelUpScore = GetRequiredLevelUpScore(currentReward, friendBonusRewards);
                levelupProgressTxt.SetText(new FixedLocalizedText(levelUpScore + "/" + levelUpScore));
                levelupProgressSlider.SetProgress(1f, true);
            }
            else
            {
                // Progress is measured within the current tier. A score of 16 between tiers at 10
                // and 25 shows 6/15 and a fill of 0.4.
                int currentValue = newValue - (int)currentReward.FriendBonusDetails.MinScore;
                int goalValue = (int)nextReward.FriendBonusDetails.MinScore -
                                (int)currentReward.FriendBonusDetails.MinScore;
                float percentage = currentValue / (float)goalValue;
                levelupProgressTxt.SetText(new FixedLocalizedText(currentValue + "/" + goalValue));
                levelupProgressSlider.SetProgress(percentage, false);
            }
        }

        private void OnTimeLeftUpdated(int oldValue, int newValue)
        {
            // Only the countdown value changes here; the panels are refreshed on the next timer
            // tick.
            timeLeftSeconds = newValue;
        }

        private void OnUserUpdated(User user)
        {
            CleanupHandler(user);
            // Called once with the present score as both arguments, so the display is filled
            // before any change arrives.
            OnUpdateFriendBonusScore(user.FriendObject.FriendBonusScore.Value, user.FriendObject.FriendBonusScore.Value);
            user.FriendObject.FriendBonusScore.Subscribe(OnUpdateFriendBonusScore);

            // Seeds the countdown from the stored time left before subscribing to its changes.
            OnTimeLeftUpdated(0, user.FriendObject.FriendBonusTimeLeft.Value);
            user.FriendObject.FriendBonusTimeLeft.Subscribe(OnTimeLeftUpdated);

            // Registered with an interval of 1f, and OnUpdateTimer subtracts one from
            // timeLeftSeconds on each call, so the countdown is treated as seconds.
            timer = CONTEXT.GetService<TimerService>()
                .AddTimer(OnUpdateTimer, 1f);

            // Also clears the one-time listener from InitUser, whether the user arrived by signal
            // or setup ran directly.
            CONTEXT.GetSignal<UserUpdatedSignal>().RemoveListener(OnUserUpdated);
        }

        private void OnUpdateFriendBonusScore(int oldValue, int newValue)
        {
            // Order matters: UpdateRewards sets the nextReward field that UpdateRewardProgressBar
            // reads.
            UpdateRewards(newValue, out nextReward, out RewardDefinition currentReward);
            UpdateRewardProgressBar(newValue, currentReward);
            UpdateRewardTierProgress(currentReward);
        }

        private void OnUpdateTimer()
        {
            User user = CONTEXT.GetModel<IGameState>().User;

            if (user == null)
            {
                return;
            }

            bool hasCooldown = timeLeftSeconds > 0;
            bool collectedReward = user.FriendObject.FriendBonusCollected.Value;
            // Collecting is allowed when the bonus is not yet collected and either the countdown
            // has run out or the top tier is reached. The same predicate appears in
            // UserActionCollectFriendBonusReward, and the two must stay in step.
            bool canCollect = !collectedReward &&
                                (!hasCooldown || nextReward == null);

            LocalizedTimerWithUnits time = new LocalizedTimerWithUnits(System.TimeSpan.FromSeconds(timeLeftSeconds));

            // There are three states. Collected and cooling down shows the cooldown panel with a
            // localized cooldown label. Otherwise, not collectible shows the progress bar with the
            // plain timer, and collectible shows the collect panel and hides the timer.
            if (hasCooldown && collectedReward)
            {
                timerTxt.SetText(new LocalizedText("label_friendBonus_cooldown", time.Localize()));
                timerTxt.gameObject.SetActive(true);

                collectRewardPanel.SetActive(false);
                progressBarPanel.SetActive(false);
                cooldownPanel.SetActive(true);
            }
            else if (!canCollect)
            {
                timerTxt.SetText(time);
                timerTxt.gameObject.SetActive(true);

                collectRewardPanel.gameObject.SetActive(false);
                progressBarPanel.SetActive(true);
                cooldownPanel.SetActive(false);
            }
            else
            {
                timerTxt.gameObject.SetActive(false);

                collectRewardPanel.gameObject.SetActive(true);
                progressBarPanel.SetActive(false);
                cooldownPanel.SetActive(false);
            }

            // Decremented after drawing, so it goes below zero once the cooldown ends, and
            // hasCooldown stays false until a new FriendBonusTimeLeft value arrives.
            timeLeftSeconds--;
        }

        private void OnFriendBonusCollected(Reward reward)
        {
            // Reruns the full setup after a collection; it cleans up the old subscriptions and
            // timer first.
            OnUserUpdated(CONTEXT.GetModel<IGameState>().User);
        }

        public void UserActionCollectFriendBonusReward()
        {
            User user = CONTEXT.GetModel<IGameState>().User;

            if (user == null)
            {
                return;
            }

            bool hasCooldown = timeLeftSeconds > 0;

            // Same predicate as in OnUpdateTimer, checked at click time.
            bool canCollect = !user.FriendObject.FriendBonusCollected.Value &&
                              (!hasCooldown || nextReward == null);

            if (canCollect)
            {
                // A new collector is made for each click. The anchor's world position converts to
                // Vector2, dropping z, and the current OnCollect delegate is handed over as the
                // callback.
                FriendBonusCollector collector = new FriendBonusCollector(rewardSpawnAnchor.position);
                collector.Collect(OnCollect);
            }
            else
            {
                // When collecting is not possible, every clickable area opens or closes the info
                // popup instead.
                infoVisualizer.Toggle(this);
            }
        }
    }
}
