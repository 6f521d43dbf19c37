/*
 * Dialog for browsing and buying a hero's skins. It takes the hero from its context, or else the
 * user's active hero, feeds it to the skin list and details widgets, and answers the details
 * widget's delegate calls to activate a skin or buy fragments. A fragment purchase runs as a
 * promise chain: an optional confirmation popup, the server request, then either a rewards dialog
 * when the skin unlocks or a fragment and credit animation otherwise. During that presentation,
 * profile-driven refreshes and currency auto-updates are paused, then resumed with a forced
 * refresh. Opening and closing add and remove the notification listeners and report the player's
 * online status.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Enums;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.BuyCurrency;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Context;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Contexts;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SkinSelection.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree;
using Assets._SuperSpellSaga.Scripts.Features.Notifications;
using Assets._SuperSpellSaga.Scripts.Features.Notifications.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Meta.Shop.Enums;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.UISystem.Common;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using Facebook.Unity;
using GameUtilities.Communication.Registries.impl;
using Assets.GameToolBox.GameUtilities.Pooling.impl;

using Galbezo.Scripts.Logger;
using RSG;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SkinSelection
{
    public class SkinDialog : ADialog, SkinDetailsWidget.IDelegate
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(SkinDialog));

        [SerializeField]
        private SkinDetailsWidget skinDetailsWidget;

        [SerializeField]
        private SkinDetailsAnimator skinDetailsAnimator;

        [SerializeField]
        private HeroSkinListWidget skinListWidget;

        [SerializeField]
        private LabelButton doneButton;

        [SerializeField]
        private UpgradeWidget spellUpgradeWidget;

        [SerializeField]
        private GameObject spellUpgradeWidgetContainer;

        [SerializeField]
        private BaseButton spellTreeButton;

        [SerializeField]
        private float skinUnlockUpdateDelay = 0.2f;

        /// <summary>
        /// Created in InitializeView and disposed in DestroyView, and its UpdateEvent refreshes the
        /// UI. Automatic updates are switched on in OnOpen and off in OnClose, and are also paused
        /// during fragment presentations.
        /// </summary>
        private PlayerProfileUpdateNotifier updateNotifier;

        /// <summary>
        /// Set in OnContextChanged and read by the UI updates, the spell tree button, the spell
        /// tree dialog and the close cleanup.
        /// </summary>
        private Hero hero;

        // ------------------------------------------------------
        // Init / Open / Close / RecoverState / SerializeState 

        protected override void InitializeView()
        {
            base.InitializeView();

            this.Banderole = new BanderoleContext("label_banderole_skinDialog");
            this.CurrencyBar = new CurrencyBarContext(true);

            // Bottom buttons
            this.doneButton.SetLabel(new LocalizedText("button_done_skinDialog"));
            this.doneButton.AddListener(this.OnDone);

            this.skinListWidget.SetSkinSelectedCallback(this.OnSkinSelected);
            this.skinDetailsWidget.Delegate = this;

            this.spellTreeButton.AddListener(OnShowSpellTree);

            this.updateNotifier = new PlayerProfileUpdateNotifier();
            this.updateNotifier.UpdateEvent += this.OnPlayerProfileUpdated;
        }

        protected override void DestroyView()
        {
            base.DestroyView();

            this.updateNotifier.Dispose();
        }

        /// <summary>
        /// AddUpgradeCount accumulates into both counters through ref, so they must start at zero;
        /// the count is computed against the player's current soft currency. Only minUpgrades is
        /// used here: the container and the upgrade widget show only when it is above zero.
        /// </summary>
        private void UpdateSpellTreeButton()
        {
            int softCurrency = (int) GlobalContext.GetService<CurrencyService>().GetPlayerSoftCurrency();

            int minUpgrades = 0;
            int allUpgrades = 0;
            this.hero.SpellTree.AddUpgradeCount(softCurrency, ref minUpgrades, ref allUpgrades);
            this.spellUpgradeWidgetContainer.SetActive(minUpgrades > 0);

            this.spellUpgradeWidget.SetVisible(minUpgrades > 0);
            this.spellUpgradeWidget.SetUpgradeAmount(minUpgrades, true);
            this.spellUpgradeWidget.SetAnimated(HeroNotifications.HasSpellNotifications(this.hero));
        }

        /// <summary>
        /// Closes this dialog before opening the spell tree for the same hero.
        /// </summary>
        private void OnShowSpellTree()
        {
            this.RequestClose();
            SpellTreeDialogContext dialogContext = new SpellTreeDialogContext(hero);
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<SpellTreeDialog>(dialogContext);
        }

        protected override void OnOpen()
        {
            base.OnOpen();

            this.updateNotifier.EnableAutomaticUpdate(this);
            GlobalContext.GetSignal<NotificationAddedSignal>().AddListener(OnNotificationAdded);
            GlobalContext.GetSignal<NotificationRemovedSignal>().AddListener(OnNotificationRemoved);
            // The online status is set to SKIN_MENU here and set back to MENU in OnClose.
            GlobalContext.GetSignal<ChangeClientOnlineStatusSignal>().Dispatch(EPlayerStatus.SKIN_MENU);
            this.UpdateSpellTreeButton();
        }

        protected override void OnClose()
        {
            base.OnClose();

            this.updateNotifier.DisableAutomaticUpdate(this);

            // Clears the bought and unlocked notifications of every skin in the hero's storage,
            // using a pooled list that is returned right afterwards.
            List<HeroSkin> tempSkins = ListPool<HeroSkin>.Get();
            this.hero.SkinStorage.GetSkins(tempSkins);
            foreach (HeroSkin skin in tempSkins)
            {
                this.RemoveNotifications(skin.Id);
            }
            ListPool<HeroSkin>.Pool(tempSkins);

            GlobalContext.GetSignal<NotificationAddedSignal>().RemoveListener(OnNotificationAdded);
            GlobalContext.GetSignal<NotificationRemovedSignal>().RemoveListener(OnNotificationRemoved);
            GlobalContext.GetSignal<ChangeClientOnlineStatusSignal>().Dispatch(EPlayerStatus.MENU);

            // Turns currency auto-update back on for this dialog, because a fragment purchase
            // turns it off and only its presentation callbacks turn it on again.
            GlobalContext.GetSignal<ToggleCurrencyAutoUpdateSignal>().Dispatch(this, true);
        }

        protected override void OnContextChanged()
        {
            // Without a SkinDialogContext the dialog falls back to the user's active hero. The
            // static parts (the shown skin and the list's hero) are set before the per-value
            // refresh.
            SkinDialogContext skinContext = this.GetContext<SkinDialogContext>();
            if (skinContext != null)
            {
                this.hero = skinContext.Hero;
            }
            else
            {
                this.hero = GlobalContext.GetModel<IGameState>().User.HeroStorage.ActiveHero;
            }

            this.UpdateStaticUI();
            this.UpdateUI();
        }

        /// <summary>
        /// Saves only the hero. RecoverState casts the state back and applies it as the context, so
        /// the state it receives must be a SkinDialogContext.
        /// </summary>
        public override object SerializeState()
        {
            return new SkinDialogContext(this.hero);
        }

        public override void RecoverState(object serializedState)
        {
            this.SetContext((SkinDialogContext) serializedState);
        }

        // --------------------------------
        // UI updates

        private void UpdateStaticUI()
        {
            this.skinDetailsWidget.SetSkin(this.hero.SkinStorage.ActiveSkin);
            this.skinListWidget.SetHero(this.hero);
        }

        private void UpdateUI()
        {
            this.skinDetailsWidget.ApplySkinValues();
            this.skinListWidget.UpdateUI();
        }

        /// <summary>
        /// Removes both skin-related notification kinds, keyed by the skin id.
        /// </summary>
        private void RemoveNotifications(int skinId)
        {
            GlobalContext.GetService<NotificationService>()
                .RemoveNotification((int) EGlobalEvent.SKIN_BOUGHT, skinId);
            GlobalContext.GetService<NotificationService>()
                .RemoveNotification((int) EGlobalEvent.SKIN_UNLOCKED, skinId);
        }

        // ------------------------------------------
        // Actions

        private void OnSkinSelected(HeroSkin skin)
        {
            // Selecting a skin clears its bought and unlocked notifications before its details are
            // shown.
            this.RemoveNotifications(skin.Id);
            this.skinDetailsWidget.SetSkin(skin);
        }

        private void OnDone()
        {
            this.RequestClose();
        }

        private void OnPlayerProfileUpdated(User profile)
        {
            this.UpdateUI();
        }

        // -------------------------------------------------
        // Implementation of skin details widget delegate

        bool SkinDetailsWidget.IDelegate.OnActivateSkin()
        {
            // The result of ActivateSkin is passed back to the widget, and the UI refreshes only
            // when activation succeeded.
            if (this.skinDetailsWidget.Skin.ActivateSkin())
            {
                this.UpdateUI();
                return true;
            }

            return false;
        }

        void SkinDetailsWidget.IDelegate.OnBuyFragments(int amount)
        {
            HeroSkin skin = this.skinDetailsWidget.Skin;
            // Total price of the request; for example, 5 fragments at 20 credits each gives 100.
            // It appears in the confirmation popup or sets the size of the credit shortfall.
            int requiredCredits = skin.CreditsPerFragment * amount;

            if (skin.CanFragmentsBePurchased(amount))
            {
                this.ConfirmFragmentPurchase(amount, requiredCredits).Then(confirmed =>
                {
                    if (confirmed)
                    {
                        // Currency auto-update is turned off before the request. It is turned back
                        // on when the unlock dialog opens, when the fragment animation ends, or
                        // when the dialog closes.
                        GlobalContext.GetSignal<ToggleCurrencyAutoUpdateSignal>().Dispatch(this, false);

                        // The request uses the skin whose price was confirmed, even if another
                        // skin is selected by the time the callback runs.
                        BuySkinFragmentRequest.SendRequest(skin, amount, true)
                            .Then(this.OnFragmentsBought).Catch(this.OnBuyFragmentFailed);
                    }
                });
            }
            else
            {
                this.ShowNotEnoughCreditsPopup(requiredCredits);
            }
        }

        /// <summary>
        /// A single fragment skips confirmation and resolves to true at once. Larger amounts open a
        /// popup whose OK and Cancel buttons resolve the promise to true and false.
        /// </summary>
        private IPromise<bool> ConfirmFragmentPurchase(int amount, int requiredCredits)
        {
            if (amount == 1)
            {
                return Promise<bool>.Resolved(true);
            }

            Promise<bool> promise = new Promise<bool>();
            PopUpDialogContext context = new PopUpDialogContext();
            context.HeaderText = new LocalizedText("label_confirmFragmentPurchase_popUpHeader");
            context.MessageText = new LocalizedText("label_confirmFragmentPurchase_popUpDesc",
                new LocalizedNumber(requiredCredits), new LocalizedNumber(amount));

            context.AddButton(DefaultPopUpButtonLabels.Ok, () =>
            {
                promise.Resolve(true);
            });
            context.AddButton(DefaultPopUpButtonLabels.Cancel, () =>
            {
                promise.Resolve(false);
            });

            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(context);
            return promise;
        }

        private void ShowNotEnoughCreditsPopup(int requiredCredtis)
        {
            CurrencyDefinition creditsDefinition = GlobalContext.GetService<CurrencyService>()
                .GetCurrencyDefinition(ERewardType.CREDITS);

            // The context receives only the missing credits; for example, a price of 300 with 120
            // credits held asks for 180.
            int credits = (int) GlobalContext.GetModel<IGameState>().User.Credits;
            int requiredCredits = requiredCredtis - credits;

            BuyCurrencyDialogContext buyCurrencyContext =
                new BuyCurrencyDialogContext(creditsDefinition, requiredCredits);
            this.dialogController.OpenDialog<BuyCurrencyDialog>(buyCurrencyContext);
        }

        private void OnFragmentsBought(Reward reward)
        {
            // Profile-driven refreshes stay paused until the presentation ends. OnSkinUnlockShown
            // or OnFragmentReceivedAnimationFinished then re-enables them and forces one update.
            this.updateNotifier.DisableAutomaticUpdate(this);

            SkinFragmentReward skinReward = reward.GetReward<SkinFragmentReward>(ERewardType.SKIN_FRAGMENT);
            // A purchase that unlocks the skin is presented through the rewards dialog, using the
            // reward already received. Otherwise the details animator plays the fragment gain.
            if (skinReward.UnlockedSkin == true)
            {
                this.skinDetailsAnimator.StopAnimations();
                GlobalContext.GetSignal<ToggleCurrencyAutoUpdateSignal>().Dispatch(this, true);

                RewardsDialogContext rewardsContext = new RewardsDialogContext();
                rewardsContext.RewardPromise = Promise<Reward>.Resolved(reward);
                rewardsContext.PresentationFinishedCallback += this.OnSkinUnlockShown;
                GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<RewardsDialog>(rewardsContext);
            }
            else
            {
                int oldCredits = (int) GlobalContext.GetModel<IGameState>().User.Credits;
                // The fragment start value subtracts the bought amount from the skin's current
                // count: 7 now with 3 bought starts at 4. With 500 credits and 20 per fragment,
                // newCredits is 560, and it is passed before oldCredits.
                int oldFragALts = skinReward.Skin.Fragments - skinReward.Amount;
                int newCredits = oldCredits + skinReward.Amount * skinReward.Skin.CreditsPerFragment;
                this.skinDetailsAnimator.Animate(oldFragALts, skinReward.Amount, newCredits, oldCredits,
                    this.OnFragmentReceivedAnimationFinished);
            }

            // Runs for both outcomes: the bought skin's list cell refreshes, and
            // BoughtSkinFragmentSignal carries the reward to other listeners.
            this.skinListWidget.UpdateCell(skinReward.Skin.Id);
            GlobalContext.GetSignal<BoughtSkinFragmentSignal>().Dispatch(reward);
        }

        private void OnSkinUnlockShown()
        {
            this.updateNotifier.EnableAutomaticUpdate(this);
            this.updateNotifier.ForceUpdate();
        }

        /// <summary>
        /// Shows a toast with fixed text and logs only the exception message.
        /// </summary>
        private void OnBuyFragmentFailed(System.Exception exception)
        {
            ToastVO toast = new ToastVO(new FixedLocalizedText("Failed to buy fragment!"));
            GlobalContext.GetSignal<ShowToastSignal>().Dispatch(toast);
            LOGGER.LogError(exception.Message);
        }

        private void OnNotificationAdded(int eventId, int definitionId)
        {
            // A notification for the currently selected skin is removed at once. For any other
            // skin, the list refreshes that skin's notification display. The eventId is not
            // consulted.
            if (this.skinListWidget.SelectedSkin != null && this.skinListWidget.SelectedSkin.Id == definitionId)
            {
                RemoveNotifications(definitionId);
            }
            else
            {
                this.skinListWidget.UpdateNotifications(definitionId);
            }
        }

        private void OnNotificationRemoved(int eventId, int definitionId)
        {
            this.skinListWidget.UpdateNotifications(definitionId);
        }

        private void OnFragmentReceivedAnimationFinished()
        {
            this.updateNotifier.EnableAutomaticUpdate(this);
            this.updateNotifier.ForceUpdate();
            GlobalContext.GetSignal<ToggleCurrencyAutoUpdateSignal>().Dispatch(this, true);
        }
    }

    /// <summary>
    /// Carries the hero to show, and also serves as the dialog's serialized state.
    /// </summary>
    public class SkinDialogContext : IDialogContext
    {
        public Hero Hero { get; set; }

        public SkinDialogContext(Hero hero)
        {
            this.Hero = hero;
        }
    }
}
