/*
 * Renders one quest row in the world-map quest list and keeps it in step with its MapReward.
 * SetQuest binds the reward and two callbacks. UpdateState then picks an animator trigger from the
 * reward state, and UpdateTimer writes either the full duration or the remaining time and skip
 * price. The owner calls UpdateTimer repeatedly. It calls UpdateState itself when a running quest
 * is about to finish or has finished, and the finished flag makes the Finished trigger fire once
 * per quest.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets.Source.Prefabed;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using System;
using UnityEngine;

namespace _SuperSpellSaga.Scripts.Features.MetaLoop.WorldMap
{
    public class QuestListCell : AWidget
    {
        private static class States
        {
            /// <summary>
            /// Trigger names are hashed once here, so each SetTrigger call avoids hashing a string.
            /// </summary>
            public static readonly int Inactive = Animator.StringToHash("inactive");
            public static readonly int Finished = Animator.StringToHash("finished");
            public static readonly int Active = Animator.StringToHash("active");
            public static readonly int Hide = Animator.StringToHash("hide");
            public static readonly int Show = Animator.StringToHash("show");
        }

        private static class Keys
        {
            public const string TimeLeft = "label_timeLeft_questListCell";
            public const string Collect = "button_collect_questDetails";
            public const string Skip = "button_speedUpQuest_questDetails";
        }

        [SerializeField] private Animator animator = default;

        [SerializeField] [PrefabLink] private LabelWithCurrencyButton skipButton = default;

        [SerializeField] [PrefabLink] private LabelButton collectButton = default;

        [SerializeField] private GameObject[] starContainers = default;

        [SerializeField] private LocalizedTextComponent durationText = default;

        [SerializeField] private TMPro.TMP_Text timeLeftText = default;

        [SerializeField] private TMPro.TMP_Text nameText = default;

        public MapReward Reward;

        /// <summary>
        /// Invoked by SelectQuest with the bound reward.
        /// </summary>
        private QuestCellClickedCallback questDetailsCallback;

        private QuestCellClickedCallback buttonClickedCallback;

        /// <summary>
        /// Set when the Finished trigger fires and reset in SetQuest; UpdateTimer checks it so the
        /// trigger is not fired again on every refresh.
        /// </summary>
        private bool finished;

        /// <summary>
        /// One timer value is reused for every refresh instead of allocating a new one on each
        /// call.
        /// </summary>
        private readonly LocalizedTimerWithUnits timerValue = new LocalizedTimerWithUnits(TimeSpan.Zero, 2);

        protected override void InitializeWidget()
        {
            skipButton.AddListener(ButtonClicked);
            collectButton.AddListener(ButtonClicked);
        }

        protected override void DestroyWidget()
        {
            skipButton.RemoveListener(ButtonClicked);
            collectButton.RemoveListener(ButtonClicked);
        }

        public void SetQuest(MapReward reward, QuestCellClickedCallback openQuestDetails,
            QuestCellClickedCallback buttonClicked)
        {
            questDetailsCallback = openQuestDetails;
            buttonClickedCallback = buttonClicked;
            // Resetting the flag lets a reused cell fire the Finished trigger again for a new
            // reward.
            finished = false;
            Reward = reward;
            nameText.SetLocalizedText(reward.RewardDefinition.GetDescription(reward).Title);
            collectButton.SetLabel(new LocalizedText(Keys.Collect));
            skipButton.SetLabel(new LocalizedText(Keys.Skip));
            SetStars(reward.RewardDefinition.StarCount);
            UpdateState();
            UpdateTimer();
        }

        /// <summary>
        /// Skip and collect both land here, so the callback gets only the reward and not which
        /// button was pressed.
        /// </summary>
        private void ButtonClicked()
        {
            if (buttonClickedCallback != null)
            {
                buttonClickedCallback(Reward);
            }
        }

        public void UpdateState()
        {
            if (Reward == null)
            {
                return;
            }

            switch (Reward.GetState())
            {
                case MapReward.ERewardStates.NotStarted:
                    animator.SetTrigger(States.Inactive);
                    break;
                case MapReward.ERewardStates.Running:
                    animator.SetTrigger(States.Active);
                    break;
                case MapReward.ERewardStates.Finished:
                    animator.SetTrigger(States.Finished);
                    finished = true;
                    break;
            }
        }

        public void UpdateTimer()
        {
            if (Reward == null)
            {
                return;
            }

            switch (Reward.GetState())
            {
                case MapReward.ERewardStates.NotStarted:
                    timerValue.SetDuration(TimeSpan.FromSeconds(Reward.RewardDefinition.DurationInSeconds));
                    durationText.SetText(timerValue);
                    break;

                case MapReward.ERewardStates.Running:
                    timerValue.SetDuration(TimeSpan.FromSeconds(Reward.TimeLeft));
                    timeLeftText.SetLocalizedText(Keys.TimeLeft, timerValue);
                    // Price and balance are read again on every refresh, so the skip button's
                    // amount and purchasable look follow both the shrinking time and the player's
                    // balance.
                    ObscuredInt price = GlobalContext.GetService<CurrencyService>().GetRewardSkipPrice(Reward);
                    ObscuredInt playerHardCurrency = GlobalContext.GetService<CurrencyService>().GetPlayerHardCurrency();
                    skipButton.SetAmount(price);
                    skipButton.SetInteractable(true);
                    skipButton.SetPurchaseable(playerHardCurrency >= price);
                    // Looks one frame ahead: with 0.01 seconds left and a 0.016 second frame the
                    // difference is negative, so the state switches now instead of a frame later.
                    if (Reward.TimeLeft - Time.deltaTime <= 0)
                    {
                        UpdateState();
                    }
                    break;

                case MapReward.ERewardStates.Finished:
                    timeLeftText.SetLocalizedText(EmptyText.Instance);
                    // Covers a quest that finished between refreshes without the Running branch
                    // catching it; once UpdateState sets finished, later calls only clear the
                    // text.
                    if (!finished)
                    {
                        UpdateState();
                    }
                    break;
            }
        }

        public void Hide()
        {
            animator.SetTrigger(States.Hide);
        }

        public void Show()
        {
            animator.SetTrigger(States.Show);
        }

        public void SelectQuest()
        {
            if (questDetailsCallback != null)
            {
                questDetailsCallback(Reward);
            }
        }

        private void SetStars(int stars)
        {
            // Only the container matching the star count is shown: 3 stars gives index 2 and
            // activates the third entry, while 0 stars or more stars than containers shows none.
            int index = stars - 1;
            for (int i = 0; i < starContainers.Length; i++)
            {
                starContainers[i].SetActive(i == index);
            }
        }
    }
}
