/*
 * Draws a clan log cell for a spell-point sharing request. It shows the requesting hero, the spell
 * card, progress toward the requested points, and one of two panels. When the message's clan
 * member is the local player it shows a timer or a collect panel, and for any other member it
 * shows a share panel. InitializeWidget wires the buttons once. OnDataApplied binds a message and
 * subscribes to the user-updated signal and to the request's timer, and OnDataReleased removes
 * those subscriptions. OnDataUpdated recomputes points and panel visibility, and it runs again
 * when the timer finishes or the user changes. Sharing sends a capped contribution through
 * SpellSharingService and, on success, animates the soft currency that was received.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities;
using Assets._SuperSpellSaga.Scripts.Features.ErrorHandling;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.RewardAnimation;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Context;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.QuestRewardDialog;
using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing;
using Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.Extensions;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets.GameToolBox.UnityUtilities.UI.Layout.Renderers;
using Assets.Source.Prefabed;
using GameUtilities.Communication.Registries.impl;
using RSG;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Clans.Widgets.CellRenderers
{
    public class SpellSharingClanLogCellRenderer : DynamicCellRenderer<ClanLogMessage>
    {
        [SerializeField] private LocalizedTextComponent senderTxt;
        [SerializeField] private LocalizedTextComponent descTxt;
        [SerializeField] private LocalizedTextComponent progressTxt;
        [SerializeField] private LocalizedTextComponent availablePointsTxt;
        [SerializeField] private LocalizedTextComponent updatePointsTxt;

        [SerializeField] private LocalizedTextComponent tooltipTxt;
        [SerializeField] private AWidget tooltipWidget;
        [SerializeField] private BaseButton infoButton;

        [SerializeField, PrefabLink] private SpellCardVisualizer spellCard;
        [SerializeField] private UnityUtilities.UI.impl.ProgressBar progressBar;
        [SerializeField] private HeroAnchor heroAnchor;

        [SerializeField] private LabelButton shareButton;
        [SerializeField, PrefabLink] private LabelButton collectButton;
        [SerializeField] private LocalizedTextComponent timerTxt;
        [SerializeField] private GameObject timerVisuals;
        [SerializeField] private GameObject finishedVisuals;
        [SerializeField] private GameObject collectVisuals;
        [SerializeField] private GameObject shareVisuals;
        [SerializeField] private Button clickArea;
        [SerializeField] private Button spellClickArea;

        [SerializeField] private Transform rewardPivot;

        /// <summary>
        /// A single timer text object reused on every tick. UpdateTimer only resets its duration.
        /// </summary>
        private LocalizedTimerWithUnits timerText;


        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            // Starts at zero. UpdateTimer fills in the real time left.
            timerText = new LocalizedTimerWithUnits(TimeSpan.Zero);

            clickArea.onClick.AddListener(OnClicked);

            shareButton.AddListener(OnShareClicked);
            collectButton.AddListener(OnCollectClicked);
            collectButton.SetLabel(new LocalizedText("label_collectSpellPoints_eventLog"));

            // The tooltip GameObject is switched on and the widget then hidden, so OnInfoClicked
            // only needs to call Show.
            tooltipWidget.gameObject.SetActive(true);
            tooltipWidget.Hide(true);

            infoButton.AddListener(OnInfoClicked);

            spellClickArea.onClick.AddListener(OnSpellClicked);
        }

        protected override void DestroyWidget()
        {
            base.DestroyWidget();

            // Stops the user-updated signal from calling back into a destroyed renderer.
            GlobalContext.GetSignal<UserUpdatedSignal>().RemoveListener(OnUserUpdated);
        }

        protected override void OnDataApplied()
        {
            base.OnDataApplied();

            // Renderers are reused for different messages, so any tooltip opened for the previous
            // message is hidden.
            tooltipWidget.Hide(true);

            // Removing before adding means a renderer that gets data applied again holds only one
            // OnUserUpdated subscription.
            GlobalContext.GetSignal<UserUpdatedSignal>().RemoveListener(OnUserUpdated);
            GlobalContext.GetSignal<UserUpdatedSignal>().AddListener(OnUserUpdated);

            senderTxt.SetText(new FixedLocalizedText(data.Sender.Name));

            SpellSharingClanLogMessage msg = data.GetMessage<SpellSharingClanLogMessage>();
            SpellPointRequest request = msg.Request;
            Hero hero = request.Spell.Owner.Owner;

            // A new hero view is instantiated from the default skin's UI prefab on every apply and
            // then handed to heroAnchor.
            HeroView heroAnimator = Instantiate(hero.SkinStorage.DefaultSkin.LoadUiPrefab());
            heroAnimator.SetAnimated(false);
            heroAnchor.SetHero(heroAnimator);

            descTxt.SetText(new LocalizedText("label_spellSharingDesc_eventLog", new LocalizedText(hero.Definition.Details.CharacterName)));

            spellCard.SetSpell(request.Spell.SpellDefinition);

            // Only the local player's requests subscribe to timer ticks and completion.
            // OnDataReleased removes both handlers.
            if (msg.ClanMember.IsLocalPlayer)
            {
                request.Timer.OnUpdated += OnTimerUpdated;
                request.Timer.OnFinished += OnTimerFinished;

                // Hides the panels that never apply to this side. OnDataUpdated toggles the
                // remaining ones.
                shareVisuals.SetActive(false);
                finishedVisuals.SetActive(false);
            }
            else
            {
                collectVisuals.SetActive(false);
                timerVisuals.SetActive(false);
            }
        }

        protected override void OnDataReleased(ClanLogMessage data)
        {
            base.OnDataReleased(data);

            GlobalContext.GetSignal<UserUpdatedSignal>().RemoveListener(OnUserUpdated);

            SpellSharingClanLogMessage msg = data.GetMessage<SpellSharingClanLogMessage>();

            // The null-conditional chain lets release go ahead when the message, its request or
            // its timer is missing.
            if (msg?.Request?.Timer != null)
            {
                msg.Request.Timer.OnUpdated -= OnTimerUpdated;
                msg.Request.Timer.OnFinished -= OnTimerFinished;
            }
        }

        protected override void OnDataUpdated()
        {
            base.OnDataUpdated();

            SpellSharingClanLogMessage msg = data.GetMessage<SpellSharingClanLogMessage>();
            SpellPointRequest request = msg.Request;
            int requestedPoints = request.RequestedPoints;
            int receivedPoints = request.ReceivedPoints;

            // The progress ratio is received over requested points, so 6 of 10 gives 0.6.
            this.progressBar.SetProgress((float)receivedPoints / requestedPoints);

            this.progressTxt.SetText(new LocalizedText("label_spellSharingProgress_eventLog", receivedPoints, requestedPoints));

            SpellVO spell = request.Spell;
            // Casting to int drops any fractional part of the player's spell points for this
            // spell.
            int availablePoints = (int)spell.SpellPoints;
            // A spell at its last level shows 0 as its upgrade cost.
            int updatePoints = spell.HasNextLevel() ? (int)spell.GetUpgradeCost().SpellPoints : 0;

            senderTxt.SetText(new FixedLocalizedText(data.Sender.Name));
            availablePointsTxt.SetText(new LocalizedNumber(availablePoints));
            updatePointsTxt.SetText(new LocalizedNumber(updatePoints));

            if (msg.ClanMember.IsLocalPlayer)
            {
                // For the local player, a finished request shows the collect panel, and an
                // unfinished one shows the countdown seeded from the timer's current time left.
                if (request.HasFinished())
                {
                    timerVisuals.SetActive(false);
                    collectVisuals.SetActive(true);
                }
                else
                {
                    collectVisuals.SetActive(false);
                    timerVisuals.SetActive(true);

                    UpdateTimer(request.Timer.TimeLeft);
                }
            }
            else
            {
                // Other members never see the timer. They see either the finished panel or the
                // share panel.
                timerVisuals.SetActive(false);

                if (request.HasFinished())
                {
                    finishedVisuals.SetActive(true);
                    shareVisuals.SetActive(false);
                }
                else
                {
                    finishedVisuals.SetActive(false);
                    shareVisuals.SetActive(true);

                    SpellSharingService service = GlobalContext.GetService<SpellSharingService>();
                    SpellSharingDefinition definition = service.GetSharingDefinition();

                    int pointsLeft = request.RequestedPoints - request.ReceivedPoints;
                    int pointsPerSpending = definition.GetPointsPerSpending(spell.SpellDefinition.Category);
                    // The contribution is the smallest of the per-spending amount for the spell's
                    // category, the viewer's available points and the points still needed. For
                    // example, per-spending 5, available 3 and needed 10 gives 3.
                    int remainingContribution = Mathf.Min(pointsPerSpending, availablePoints, pointsLeft);

                    shareButton.SetLabel(new LocalizedText("button_share_eventLog", remainingContribution));
                    // The button stays disabled while the viewer has no spell points for this
                    // spell.
                    shareButton.SetInteractable(availablePoints > 0);
                }
            }
        }

        private void OnClicked()
        {
            GlobalContext.GetSignal<ShowPlayerProfileSignal>().Dispatch(data.Sender.Tag, EPlayerProfileTabs.PlayerStats);
        }

        private void OnShareClicked()
        {
            SpellSharingClanLogMessage msg = data.GetMessage<SpellSharingClanLogMessage>();
            SpellPointRequest request = msg.Request;

            SpellSharingService service = GlobalContext.GetService<SpellSharingService>();
            SpellSharingDefinition definition = service.GetSharingDefinition();

            SpellCategoryDefinition category = data.GetMessage<SpellSharingClanLogMessage>().Request.Spell.SpellDefinition.Category;
            int availablePoints = (int)request.Spell.SpellPoints;
            int pointsPerSpending = definition.GetPointsPerSpending(category);
            int pointsLeft = request.RequestedPoints - request.ReceivedPoints;
            // Uses the same rule as the share label in OnDataUpdated, so the amount sent matches
            // the amount shown on the button.
            int remainingContribution = Mathf.Min(pointsPerSpending, availablePoints, pointsLeft);

            // A zero contribution, meaning nothing is left to fill or nothing is available to
            // give, shows the request-fulfilled pop-up instead of sending.
            if (remainingContribution > 0)
            {
                // Currency auto-update is paused before the request. The failure handler turns it
                // back on, and on success OnShareRewardReceived does.
                GlobalContext.GetSignal<ToggleCurrencyAutoUpdateSignal>().Dispatch(this, false);

                { //Play Animation On Success
                    // The pivot position is captured before the asynchronous call, so the
                    // animation starts from where the cell was when the button was clicked.
                    Vector2 rewardPosition = rewardPivot.position;

                    service.ShareSpellPoints(data.Sender.Tag, remainingContribution, true)
                            .Done(reward => OnShareRewardReceived(rewardPosition, reward),
                                  ex => GlobalContext.GetSignal<ToggleCurrencyAutoUpdateSignal>().Dispatch(this, true));
                }
            }
            else
            {
                PopUpDialogContext dialog = new PopUpDialogContext()
                {
                    HeaderText = new LocalizedText("label_spellRequestFullfilled_popUpHeader"),
                    MessageText = new LocalizedText("label_spellRequestFullfilled_popUpMessage")
                };
                dialog.AddButton(DefaultPopUpButtonLabels.Ok);

                GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(dialog);
            }
        }

        private void OnShareRewardReceived(Vector2 position, Reward reward)
        {
            GlobalContext.GetSignal<UpdateCurrencyBarSignal>().Dispatch(new CurrencyBarContext(true, false, 3f), false);

            // Builds a currency flow starting at the captured position, carrying the soft currency
            // value from the reward's new profile state.
            CurrencyAnimationData animationContext = CurrencyAnimationData
                .CreateFlow(position)
                .Add(ERewardType.SOFT_CURRENCY, reward.NewProfileState.SoftCurrency, true);

            GlobalContext.GetSignal<AnimateCurrencyCollectionSignal>().Dispatch(animationContext);

            // Restores auto-update after the animation has been dispatched, which ends the pause
            // begun in OnShareClicked.
            GlobalContext.GetSignal<ToggleCurrencyAutoUpdateSignal>().Dispatch(this, true);
        }

        private void OnCollectClicked()
        {
            GlobalContext.GetService<SpellSharingService>().Collect()
                .Catch(ex =>
                {
                    // A missing connection is not reported here. Every other failure goes to
                    // ErrorService.
                    if (ex is NoInternetException == false)
                        GlobalContext.GetService<ErrorService>().ShowError(Constants.ErrorCodes.Exception, ex);
                });
        }

        private void OnTimerFinished()
        {
            // When the countdown ends, rerunning OnDataUpdated swaps the timer panel for the
            // collect panel.
            OnDataUpdated();
        }

        private void OnTimerUpdated(TimeSpan timeLeft)
        {
            UpdateTimer(timeLeft);
        }

        /// <summary>
        /// Reuses the single timer text object rather than allocating one per tick.
        /// </summary>
        private void UpdateTimer(TimeSpan timeLeft)
        {
            timerText.SetDuration(timeLeft);
            timerTxt.SetText(timerText);
        }

        private void OnInfoClicked()
        {
            SpellCategoryDefinition category = data.GetMessage<SpellSharingClanLogMessage>().Request.Spell.SpellDefinition.Category;
            ILocalizedText categoryName = new ColoredLocalizedText(new LocalizedText(category.CategoryName), category.Color);

            SpellSharingService service = GlobalContext.GetService<SpellSharingService>();
            SpellSharingDefinition definition = service.GetSharingDefinition();

            // The tooltip shows the category name in its colour, the income per shared point for
            // that category, and the soft currency cap from the sharing definition.
            int sbPerPoint = definition.GetIncomePerPoint(category);
            int softCurrencyCap = definition.SoftCurrencyCap;

            tooltipTxt.SetText(new LocalizedText("label_sharingTooltip_eventLog", categoryName, sbPerPoint, softCurrencyCap));
            tooltipWidget.Show(false);
        }

        private void OnUserUpdated(User user)
        {
            // A user change can alter the available points, the upgrade cost and the share label,
            // so the whole cell is recomputed.
            OnDataUpdated();
        }

        private void OnSpellClicked()
        {
            SpellPointRequest request = data.GetMessage<SpellSharingClanLogMessage>().Request;
            // Opens the spell details dialog for the requested spell.
            SpellDetailsDialogContext dialogContext = SpellDetailsDialogContext.CreateFromSpellVo(request.Spell, false);
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<SpellDetailsDialog>(dialogContext);
        }
    }
}
