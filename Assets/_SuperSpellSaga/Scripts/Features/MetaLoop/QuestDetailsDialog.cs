/*
 * Drives the quest details dialog, which assigns heroes to a quest, starts it, speeds it up or
 * collects its reward. OnContextChanged passes the context's MapReward to SetQuest, which fills
 * the header, the slot list, the stars and the bonus widgets, then calls UpdateDialogState.
 * UpdateDialogState routes to one of three state setups from quest.GetState() and then refreshes
 * the buttons and the hero selection. Slot, hero, auto-fill and button events all change the slot
 * widget's assignments and then re-run UpdateButtons. MapSlotUpdatedSignal and a repeating timer
 * re-run the state or button refresh while the dialog is open. The buttons are shown or hidden
 * through their CanvasGroup rather than by deactivating them.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.BuyCurrency;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Context;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards.Services;
using Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets.Source.Prefabed;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class QuestDetailsDialog : ADialog
    {
        [SerializeField] private QuestHeroSelectionWidget heroSelectionWidget;
        [SerializeField] private QuestSlotListWidget slotListWidget;
        
        [SerializeField] private Animator animator;
        
        [SerializeField] private Image questIcon;
        [SerializeField] private Image headerBackground;
        [SerializeField] private QuestSupportBonusWidget supportBonusWidget;
        [SerializeField] private QuestAutoFillWidget autoFillWidget;
        [SerializeField] private QuestAdBonusWidget adBonusWidget;

        [SerializeField] private LocalizedTextComponent questNameTxt;
        [SerializeField] private LocalizedTextComponent questTimerTxt;
        
        [SerializeField, PrefabLink] private BaseButton startButton;
        [SerializeField, PrefabLink] private BaseButton collectButton;
        [SerializeField, PrefabLink] private LabelWithCurrencyButton currencyButton;

        [SerializeField] private GameObject supportVisuals;
        [SerializeField] private GameObject[] starContainers;

        /// <summary>
        /// Quest shown by the dialog; SetQuest assigns it, and nearly every other method reads it,
        /// so it must be set before any button or timer callback fires.
        /// </summary>
        private MapReward quest;
        /// <summary>
        /// Non-null only while the Running state's repeating countdown is registered; ClearTimer
        /// removes it and nulls it.
        /// </summary>
        private TimerHandle timerHandle;
        private QuestSlotAutoFillGenerator autoFillGenerator;

        /// <summary>
        /// Area id whose banner is currently in headerBackground; -1 means no banner has been
        /// loaded yet, so the first SetupHeader call always loads one.
        /// </summary>
        private int areaId = -1;
        
        /// <summary>
        /// Reused formatter for the quest duration or the remaining time.
        /// </summary>
        private LocalizedTimerWithUnits timerText;

        protected override void InitializeView()
        {
            base.InitializeView();

            // Creates the auto-fill generator and the default currency bar, wires the widget and
            // button events, and points the currency button at hard currency.
            autoFillGenerator = new QuestSlotAutoFillGenerator();

            CurrencyBar = new CurrencyBarContext(true, true, 0f);
            Banderole = BanderoleContext.Dimmed;

            slotListWidget.OnSlotSelected += OnSlotSelected;
            heroSelectionWidget.OnHeroClicked += OnHeroSelected;

            startButton.AddListener(OnStartButtonClicked);
            currencyButton.AddListener(OnCurrencyButtonClicked);
            currencyButton.SetInteractable(true);
            currencyButton.SetCurrency(GlobalContext.GetService<CurrencyService>()
                .GetCurrencyDefinition(ERewardType.HARD_CURRENCY));
            currencyButton.SetPurchaseable(true);
            
            // All three action buttons start hidden; the state setups reveal the right one once a
            // quest is set.
            UpdateButton(startButton, false);
            UpdateButton(currencyButton, false);
            UpdateButton(collectButton, false);
            collectButton.AddListener(OnCollectButtonClicked);

            autoFillWidget.AutoFillCallback = OnAutoFill;

            timerText = new LocalizedTimerWithUnits(TimeSpan.Zero, 2);
        }

        protected override void DestroyView()
        {
            base.DestroyView();

            slotListWidget.OnSlotSelected -= OnSlotSelected;

            ClearTimer();
        }

        /// <summary>
        /// Subscribes to map slot updates for as long as the dialog is open; OnClose removes the
        /// same listener.
        /// </summary>
        protected override void OnOpen()
        {
            base.OnOpen();
            GlobalContext.GetSignal<MapSlotUpdatedSignal>().AddListener(OnQuestUpdated);

            User user = GlobalContext.GetModel<IGameState>().User;

            heroSelectionWidget.SetHeroes(user.HeroStorage.GetHeroes());
            // Syncs the hero list's filtering to the selected slot, then drops any highlighted
            // hero so nothing starts selected.
            heroSelectionWidget.UpdateSelection(slotListWidget.SelectedSlot.ManaDefinition,
                slotListWidget.IsMainSlotSelected, slotListWidget.GetMainHero());

            heroSelectionWidget.Deselect();
        }

        protected override void OnClose()
        {
            base.OnClose();

            heroSelectionWidget.Clear();
            slotListWidget.Clear();
            ClearTimer();
            GlobalContext.GetSignal<MapSlotUpdatedSignal>().RemoveListener(OnQuestUpdated);
        }

        protected override void OnContextChanged()
        {
            QuestDetailsDialogContext context = GetContext<QuestDetailsDialogContext>();
            SetQuest(context.QuestReward);
        }

        /// <summary>
        /// Builds one QuestSlot per hero slot of the quest, and only index 0 is flagged as the main
        /// slot.
        /// </summary>
        private List<QuestSlot> CreateSlotList(MapReward quest)
        {
            List<QuestSlot> slots = new List<QuestSlot>(quest.HeroSlots.Count);

            for (int i = 0; i < quest.HeroSlots.Count; i++)
            {
                QuestSlot newSlot = new QuestSlot(quest.HeroSlots[i], i == 0);

                // Assigned heroes are matched to slots by index, so a quest with 3 slots and 1
                // assigned hero yields slot 0 filled and slots 1 and 2 empty.
                if (i < quest.AssignedHeroes.Count)
                {
                    newSlot.AssignedHero = quest.AssignedHeroes[i];
                }

                slots.Add(newSlot);
            }

            return slots;
        }

        private void SetQuest(MapReward quest)
        {
            this.quest = quest;

            // Order matters here: the header reads this.quest for its title, and UpdateDialogState
            // expects the slots to be set and a slot selected.
            SetupHeader(quest.RewardDefinition, quest.AreaDefinition);

            slotListWidget.SetSlots(CreateSlotList(quest));
            slotListWidget.SelectMainSlot();

            // Support visuals appear only when there is at least one slot besides the main one.
            supportVisuals.SetActive(quest.HeroSlots.Count > 1);

            UpdateDialogState(quest.GetState());

            SetStars(quest.RewardDefinition.StarCount);

            adBonusWidget.SetQuest(quest);
            UpdateTotalBonus();
        }

        /// <summary>
        /// Activates only the container matching the star count, for example 3 stars gives index 2;
        /// a count of 0 or one above the array length leaves every container hidden.
        /// </summary>
        private void SetStars(int stars)
        {
            int index = stars - 1;
            for (int i = 0; i < starContainers.Length; i++)
            {
                starContainers[i].SetActive(i == index);
            }
        }

        private void SetupHeader(RewardDefinition rewardDefinition, AreaDefinition areaDefinition)
        {
            questNameTxt.SetText(
                new LocalizedText(rewardDefinition.GetDescription(quest).Title));

            AssetLoadingService assetLoading = GlobalContext.GetService<AssetLoadingService>();
            
            // The banner sprite is reloaded only when the area differs from the cached one, so
            // reopening a quest in the same area keeps the current sprite.
            if ((int) areaDefinition.Id != areaId)
            {
                areaId = (int) areaDefinition.Id;
                Sprite backgroundSprite = assetLoading.LoadAsset<Sprite>(areaDefinition.BannerAssetPath);
                headerBackground.sprite = backgroundSprite;
            }

            Sprite iconSprite = null;
            
            string assetPath = rewardDefinition.QuestDetails.QuestIconAssetPath;
            if (!string.IsNullOrEmpty(assetPath))
            {
                iconSprite = assetLoading.LoadAsset<Sprite>(assetPath);
            }

            // The icon is hidden both when the path is empty and when loading returns no sprite.
            if (iconSprite != null)
            {
                questIcon.gameObject.SetActive(true);
                questIcon.sprite = iconSprite;
            }
            else
            {
                questIcon.gameObject.SetActive(false);
            }
        }

        private void UpdateDialogState(MapReward.ERewardStates state)
        {
            // Any countdown from a previous state is stopped first; only SetupRunningState
            // registers a new one.
            ClearTimer();

            switch (state)
            {
                case MapReward.ERewardStates.NotStarted:
                    SetupStartableState();
                    break;
                case MapReward.ERewardStates.Running:
                    SetupRunningState();
                    break;
                case MapReward.ERewardStates.Finished:
                    SetupFinishedState();
                    break;
            }

            // Runs after the state setup so that the prices and interactability match the state
            // that was just set.
            UpdateButtons();
            heroSelectionWidget.UpdateSelection(slotListWidget.SelectedSlot.ManaDefinition,
                slotListWidget.IsMainSlotSelected, slotListWidget.GetMainHero());
        }

        /// <summary>
        /// Returns true as soon as an unlocked hero is found whose quest is absent or not in the
        /// Running state, for example finished; an empty list or only locked or busy heroes gives
        /// false.
        /// </summary>
        private bool AreHeroesAvailable(List<Hero> characters)
        {
            foreach (Hero character in characters)
            {
                if(character.IsLocked())
                    continue;
                if (character.RunningQuest == null
                    || character.RunningQuest.GetState() != MapReward.ERewardStates.Running)
                    return true;
            }

            return false;
        }

        private void SetupStartableState()
        {
            User user = GlobalContext.GetModel<IGameState>().User;
            UpdateButton(collectButton, false);
            // Without a free hero the quest cannot be started, so the slots, support and every
            // button are turned off.
            if (AreHeroesAvailable(user.HeroStorage.GetHeroes()))
            {
                slotListWidget.SetInteractable(true);
                autoFillWidget.SetSupportEnabled(true);
                animator.Play("Startable");

                // While another quest is running, starting this one costs hard currency, so the
                // plain start button is swapped for the currency button with the parallel price.
                if (user.HasRunningQuest())
                {
                    UpdateButton(startButton, false);
                    UpdateButton(currencyButton, true);

                    ObscuredInt price = quest.RewardDefinition.QuestDetails.StartParalellPrice;
                    currencyButton.SetLabel(new LocalizedText("button_startParallelQuest_questDetails"));
                    currencyButton.SetAmount(price);
                    // Purchaseable only marks affordability; an unaffordable click still reaches
                    // OnStartParallelQuest, which opens the buy dialog instead.
                    currencyButton.SetPurchaseable(user.HardCurrency >= price);
                }
                else
                {
                    UpdateButton(startButton, true);
                    UpdateButton(currencyButton, false);
                }
            }
            else
            {
                animator.Play("NotStartable");
                slotListWidget.SetInteractable(false);
                autoFillWidget.SetSupportEnabled(false);
                
                UpdateButton(startButton, false);
                UpdateButton(currencyButton, false);
                UpdateButton(collectButton, false);
            }

            // Before the quest starts, the timer shows the quest's full duration rather than a
            // countdown.
            timerText.SetDuration(TimeSpan.FromSeconds(quest.RewardDefinition.DurationInSeconds));
            questTimerTxt.SetText(timerText);
        }

        private void SetupRunningState()
        {
            animator.Play("Running");
            slotListWidget.SetInteractable(false);
            autoFillWidget.SetSupportEnabled(false);
            
            UpdateButton(startButton, false);
            UpdateButton(collectButton, false);
            UpdateButton(currencyButton, true);

            currencyButton.SetLabel(new LocalizedText("button_speedUpQuest_questDetails"));

            // The null check keeps repeated state refreshes from stacking timers on
            // UpdateQuestTimer.
            if (timerHandle == null)
                timerHandle = GlobalContext.GetService<TimerService>()
                    .AddTimer(UpdateQuestTimer, 1f, true, 0f, false);
        }
        
        private void SetupFinishedState()
        {
            ClearTimer();

            UpdateButton(collectButton, true);
            UpdateButton(startButton, false);
            UpdateButton(currencyButton, false);
            slotListWidget.SetInteractable(false);
            autoFillWidget.SetSupportEnabled(false);
            animator.Play("Finished");
        }

        private void UpdateTotalBonus()
        {
            adBonusWidget.StopAnimation();

            // The support bonus is shown as active whenever the quest's BonusCounter is above
            // zero.
            supportBonusWidget.UpdateBonus(quest.BonusCounter > 0);
        }

        /// <summary>
        /// Re-filters the hero list for the newly selected slot and highlights that slot's hero, or
        /// clears the highlight when the slot is empty.
        /// </summary>
        private void OnSlotSelected()
        {
            heroSelectionWidget.UpdateSelection(slotListWidget.SelectedSlot.ManaDefinition,
                slotListWidget.IsMainSlotSelected, slotListWidget.GetMainHero());

            if (slotListWidget.SelectedSlot.AssignedHero != null)
            {
                heroSelectionWidget.Select(slotListWidget.SelectedSlot.AssignedHero);
            }
            else
            {
                heroSelectionWidget.Deselect();
            }
        }

        /// <summary>
        /// A quest can start only if it has not started yet and its main slot (slot 0) holds a
        /// hero.
        /// </summary>
        public bool IsQuestReadyToStart()
        {
            return quest.GetState() == MapReward.ERewardStates.NotStarted
                   && slotListWidget.IsMainSlotFilled();
        }

        public bool IsQuestStarted()
        {
            return quest.GetState() == MapReward.ERewardStates.Running ||
                   quest.GetState() == MapReward.ERewardStates.Finished;
        }

        private void OnHeroSelected(Hero hero)
        {
            // UpdateSelectedSlot reports whether the hero was placed; if placing fails while a
            // support slot is selected, the highlight is cleared, but on the main slot the
            // previous highlight stays.
            if (slotListWidget.UpdateSelectedSlot(hero))
            {
                heroSelectionWidget.Select(hero);
            }
            else if (!slotListWidget.IsMainSlotSelected)
            {
                heroSelectionWidget.Deselect();
            }

            UpdateButtons();
            UpdateTotalBonus();
        }

        private void UpdateButtons()
        {
            // In NotStarted, both start buttons become clickable only once the main slot is
            // filled; with a price of 50 and 30 held, the currency button stays clickable but is
            // marked unpurchaseable.
            int hardCurrency = GlobalContext.GetService<CurrencyService>().GetPlayerHardCurrency();
            MapReward.ERewardStates state = quest.GetState();

            if (state == MapReward.ERewardStates.NotStarted)
            {
                bool active = IsQuestReadyToStart();
                startButton.SetInteractable(active);

                currencyButton.SetInteractable(active);

                int price = quest.RewardDefinition.QuestDetails.StartParalellPrice;
                currencyButton.SetPurchaseable(hardCurrency >= price);
                currencyButton.SetAmount(price);
            }
            else if (state == MapReward.ERewardStates.Running)
            {
                ObscuredInt price =
                    GlobalContext.GetService<CurrencyService>().GetRewardSkipPrice(quest);
                currencyButton.SetAmount(price);
                currencyButton.SetInteractable(true);
                currencyButton.SetPurchaseable(hardCurrency >= price);
            }
        }

        /// <summary>
        /// The slot argument is ignored: any map slot update re-reads this quest's state and
        /// rebuilds the dialog state.
        /// </summary>
        private void OnQuestUpdated(MapSlot slot)
        {
            UpdateDialogState(quest.GetState());
        }

        private void OnStartButtonClicked()
        {
            if (IsQuestReadyToStart())
            {
                // Starting requires connectivity; if InternetReachable returns false the click
                // does nothing further.
                if (!GlobalContext.GetService<NetworkService>().InternetReachable(true, false))
                    return;
                
                StartQuest();
            }
        }
        
        /// <summary>
        /// Timer callback for the Running state; it refreshes the remaining time and the speed-up
        /// price.
        /// </summary>
        private void UpdateQuestTimer()
        {
            timerText.SetDuration(TimeSpan.FromSeconds(quest.TimeLeft));
            questTimerTxt.SetText(timerText);
            UpdateButtons();
        }

        private void ClearTimer()
        {
            if (timerHandle != null)
            {
                GlobalContext.GetService<TimerService>().RemoveTimer(timerHandle);
                timerHandle = null;
            }
        }

        /// <summary>
        /// The currency button does two jobs: it starts a paid parallel quest before the start and
        /// it skips the wait while running.
        /// </summary>
        private void OnCurrencyButtonClicked()
        {
            switch (quest.GetState())
            {
                case MapReward.ERewardStates.NotStarted:
                    OnStartParallelQuest();
                    break;
                case MapReward.ERewardStates.Running:
                    OnSpeedUpQuest();
                    break;
            }
        }

        private void OnCollectButtonClicked()
        {
            // The dialog closes and the rewards dialog receives the promise returned by
            // CollectMapReward.
            RequestClose();
            ShowRewardDialog
            (
                GlobalContext.GetService<MapRewardService>()
                    .CollectMapReward(quest, false)
            );
        }

        private void OnStartParallelQuest()
        {
            User user;
            if (quest.GetState() == MapReward.ERewardStates.NotStarted)
            {
                user = GlobalContext.GetModel<IGameState>().User;

                // The quest starts directly when no other quest is running or the parallel price
                // is affordable; otherwise the player is sent to buy the missing hard currency.
                if (!user.HasRunningQuest() || quest.RewardDefinition.QuestDetails.StartParalellPrice <= user.HardCurrency)
                {
                    StartQuest();
                }
                else
                {
                    ShowBuyCurrencyDialog(quest.RewardDefinition.QuestDetails.StartParalellPrice);
                }
            }
        }

        /// <summary>
        /// Dispatches the start request with the heroes currently in the slot widget; the state
        /// change comes back through MapSlotUpdatedSignal.
        /// </summary>
        void StartQuest()
        {
            GlobalContext.GetSignal<StartQuestSignal>()
                .Dispatch(quest, slotListWidget.GetAssignedHeroes());
        }

        private void OnSpeedUpQuest()
        {
            if (quest.GetState() == MapReward.ERewardStates.Running)
            {
                ObscuredInt price = GlobalContext.GetService<CurrencyService>()
                    .GetRewardSkipPrice(quest);

                // The skip price is spent through SpeedUpQuest only when affordable, and its
                // reward promise goes to the rewards dialog before this dialog closes.
                if (GlobalContext.GetService<CurrencyService>().GetPlayerHardCurrency() >= price)
                {
                    ShowRewardDialog(GlobalContext.GetService<MapRewardService>()
                        .SpeedUpQuest(quest, price));
                    RequestClose();
                }
                else
                {
                    ShowBuyCurrencyDialog(price);
                }
            }
        }

        /// <summary>
        /// The intro setup is built from the current quest, so this must run while quest is still
        /// set.
        /// </summary>
        private void ShowRewardDialog(RSG.IPromise<Reward> promise)
        {
            RewardsDialogContext rewardsDialogContext = new RewardsDialogContext()
            {
                RewardPromise = promise,
                IntroSetup = new QuestIntroSetup(quest)
            };

            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<RewardsDialog>(rewardsDialogContext);
        }

        private void ShowBuyCurrencyDialog(int requiredHC)
        {
            CurrencyService currencyService = GlobalContext.GetService<CurrencyService>();
            // Asks only for the shortfall: with a price of 50 and 30 held, the buy dialog requests
            // 20. Both callers reach this only when the price exceeds the balance, so the amount
            // is positive.
            int requiredAmount = requiredHC - currencyService.GetPlayerHardCurrency();

            BuyCurrencyDialogContext context = new BuyCurrencyDialogContext
            (
                currencyService.GetCurrencyDefinition(ERewardType.HARD_CURRENCY),
                requiredAmount
            );

            dialogController.OpenDialog<BuyCurrencyDialog>(context);
        }

        /// <summary>
        /// Lets the generator fill a fresh slot list from the widget's current state against all
        /// the player's heroes, then writes the result back to the widget.
        /// </summary>
        private void OnAutoFill()
        {
            User user = GlobalContext.GetModel<IGameState>().User;
            List<Hero> availableHeroes = user.HeroStorage.GetHeroes();

            List<QuestSlot> questSlots = slotListWidget.CreateSlotList();
            autoFillGenerator.AutoFill(availableHeroes, questSlots);
            slotListWidget.SetSlots(questSlots);

            // The highlight follows the selected slot only if auto-fill gave it a hero; otherwise
            // the existing highlight is left as it is.
            if (slotListWidget.SelectedSlot.AssignedHero != null)
            {
                heroSelectionWidget.Select(slotListWidget.SelectedSlot.AssignedHero);
            }

            UpdateButtons();
            UpdateTotalBonus();
        }

        /// <summary>
        /// Hides a button with alpha 0 and disables its raycasts and interaction instead of
        /// deactivating it, so its GameObject and listeners stay in place.
        /// </summary>
        private void UpdateButton(BaseButton button, bool active)
        {
            CanvasGroup group = button.RequireComponent<CanvasGroup>();

            if (active)
            {
                group.alpha = 1f;
                group.blocksRaycasts = true;
                group.interactable = true;
            }
            else
            {
                group.alpha = 0f;
                group.blocksRaycasts = false;
                group.interactable = false;
            }
        }
    }
}
