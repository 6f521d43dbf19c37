/*
 * Shows one clan's icon, details, management controls and member list in a dialog, and routes the
 * management widget's join, leave, modify and invite actions to the clan and sharing services. The
 * clan comes from the dialog context each time it changes. SerializeState and RecoverState save
 * and restore that same context object. Global clan-updated and clan-left signals are listened to
 * only between OnOpen and OnClose. The cached isPlayerClan flag decides whether a leave closes the
 * dialog, and it is set only on context change and after a join.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Clans.DialogContexts;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets.Source.Prefabed;
using GameUtilities.Communication.Registries.impl;
using System;
using UnityEngine;
using Constants_ErrorCodes = Assets._SuperSpellSaga.Scripts.Constants.ErrorCodes;
using Features_ErrorHandling_ErrorService = Assets._SuperSpellSaga.Scripts.Features.ErrorHandling.ErrorService;
using Features_Social_Services_SharingService = Assets._SuperSpellSaga.Scripts.Features.Social.Services.SharingService;
using Network_BackendException = Assets._SuperSpellSaga.Scripts.Network.BackendException;
using Network_NoInternetException = Assets._SuperSpellSaga.Scripts.Network.NoInternetException;
using UISystem_Common_Dialogs_Contexts_PopUpDialogContext = Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts.PopUpDialogContext;
using UISystem_Common_PopUp_DefaultPopUpButtonLabels = Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp.DefaultPopUpButtonLabels;
using UISystem_Signals_OpenDialogSignal = Assets._SuperSpellSaga.Scripts.UISystem.Signals.OpenDialogSignal;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    /// <summary>
    /// Implements the management widget's delegate so its button actions call back into the
    /// explicit interface methods below.
    /// </summary>
    public class ClanDetailsDialog : ADialog, ClanManagementWidget.IDelegate
    {
        [SerializeField] private ClanIconWidget iconWidget;
        [SerializeField] private ClanDetailsWidget detailsWidget;
        [SerializeField] private ClanManagementWidget managementWidget;
        [SerializeField] private ClanMemberListWidget memberListWidget;

        [SerializeField, PrefabLink] private BaseButton closeButton;

        /// <summary>
        /// Clan being displayed; OnClanUpdated replaces it with the service's player clan when the
        /// two match by tag.
        /// </summary>
        private Clan clan;
        /// <summary>
        /// Not refreshed by OnClanUpdated, only by OnContextChanged and OnClanJoined.
        /// </summary>
        private bool isPlayerClan;

        protected override void InitializeView()
        {
            base.InitializeView();

            // Wired once in InitializeView, so the callbacks survive repeated open and close
            // cycles.
            memberListWidget.SetSelectCallback(OnMemberSelected);
            managementWidget.Delegator = this;

            closeButton.AddListener(RequestClose);
        }

        protected override void OnOpen()
        {
            base.OnOpen();

            // These listeners must stay paired with the removals in OnClose; otherwise a closed
            // dialog would keep reacting to clan signals.
            GlobalContext.GetSignal<ClanUpdatedSignal>().AddListener(OnClanUpdated);
            GlobalContext.GetSignal<ClanLeftSignal>().AddListener(OnClanLeft);
        }

        protected override void OnClose()
        {
            base.OnClose();

            GlobalContext.GetSignal<ClanUpdatedSignal>().RemoveListener(OnClanUpdated);
            GlobalContext.GetSignal<ClanLeftSignal>().RemoveListener(OnClanLeft);
        }

        protected override void OnContextChanged()
        {
            base.OnContextChanged();

            ClanDetailsDialogContext dialogContext = GetContext<ClanDetailsDialogContext>();

            // A null context leaves the previously shown clan and UI untouched.
            if (dialogContext == null)
            {
                return;
            }
            
            clan = dialogContext.Clan;
            // Requires a non-null Clan in the context, since its Tag is read right away.
            isPlayerClan = GlobalContext.GetService<ClanService>().IsPlayerClan(clan.Tag);

            UpdateUI();
            // Jumps to the first member without animation so a newly shown clan does not keep the
            // old scroll position.
            memberListWidget.Scroller.ScrollToIndex(0, ScrollParams.Instant());
        }

        public override object SerializeState()
        {
            // Saves the context object itself; RecoverState casts it back to the same type.
            return GetContext<ClanDetailsDialogContext>();
        }

        public override void RecoverState(object serializedState)
        {
            base.RecoverState(serializedState);

            // A direct cast, so state of any other type throws instead of being ignored.
            ClanDetailsDialogContext dialogContext = (ClanDetailsDialogContext)serializedState;

            SetContext(dialogContext);
        }

        private void OnMemberSelected(ClanMember member)
        {
            GlobalContext.GetSignal<ShowPlayerProfileSignal>().Dispatch(member.Tag, EPlayerProfileTabs.PlayerStats);
        }

        /// <summary>
        /// The clan argument shadows the field and is not used; whether to close depends only on
        /// the cached isPlayerClan flag.
        /// </summary>
        private void OnClanLeft(Clan clan)
        {
            if (!isPlayerClan)
            {
                return;
            }
            
            RequestClose();
        }

        void ClanManagementWidget.IDelegate.OnJoinClan()
        {
            // Checks for a full clan on the client before any network call, and shows a popup
            // instead.
            if (clan.MemberStorage.IsFull)
            {
                ShowFullClanPopup();
                return;
            }

            // On success OnClanJoined refreshes this dialog in place instead of closing it.
            GlobalContext.GetService<ClanService>().JoinHandler.JoinClan(clan.Tag, string.Empty, true)
                .Then(OnClanJoined)
                .Catch(ex =>
                {
                    // No-internet and backend errors get no popup here; every other failure is
                    // reported with the Default error code.
                    if (ex is Network_NoInternetException || ex is Network_BackendException)
                    {
                        return;
                    }

                    GlobalContext.GetService<Features_ErrorHandling_ErrorService>().ShowError(Constants_ErrorCodes.Default, ex, true);
                });
        }

        void ClanManagementWidget.IDelegate.OnLeaveClan()
        {
            // A true result goes through OnClanLeft, so the dialog closes only when it shows the
            // player's clan; a false result leaves it open.
            GlobalContext.GetService<ClanService>().LeaveHandler.LeaveClan(allowAutomaticError: true)
                .Then(result =>
                {
                    if (result)
                    {
                        OnClanLeft(clan);
                    }
                })
                .Catch(ex =>
                {
                    // Only no-internet errors are swallowed here, unlike join, which also swallows
                    // backend errors; the rest use the Exception code.
                    if (!(ex is Network_NoInternetException))
                    {
                        GlobalContext.GetService<Features_ErrorHandling_ErrorService>().ShowError(Constants_ErrorCodes.Exception, ex, true);
                    }
                });
        }

        void ClanManagementWidget.IDelegate.OnModifyClan()
        {
            // Passes the clan currently shown, which ClanModifyDialog loads into its edit layout.
            ClanModifyDialogContext modifyContext = new ClanModifyDialogContext
            {
                Clan = clan,
            };
            GlobalContext.GetSignal<UISystem_Signals_OpenDialogSignal>().Dispatch<ClanModifyDialog>(modifyContext);
        }

        void ClanManagementWidget.IDelegate.OnInvite()
        {
            // Same client-side full check as joining, so no invite is shared for a full clan.
            if(clan.MemberStorage.IsFull)
            {
                ShowFullClanPopup();
                return;
            }

            GlobalContext.GetService<Features_Social_Services_SharingService>().ShareClanInvite();
        }

        private void ShowFullClanPopup()
        {
            // A popup with a single OK button and localized header and message keys.
            UISystem_Common_Dialogs_Contexts_PopUpDialogContext ctx = new UISystem_Common_Dialogs_Contexts_PopUpDialogContext();
            ctx.AddButton(UISystem_Common_PopUp_DefaultPopUpButtonLabels.Ok);
            ctx.HeaderText = new Features.Localization.Entities.LocalizedText("label_clanIsFull_popUpHeader");
            ctx.MessageText = new Features.Localization.Entities.LocalizedText("label_clanIsFull_popUpMessage");
            
            GlobalContext.GetSignal<UISystem_Signals_OpenDialogSignal>().Dispatch<UISystem.Common.Dialogs.PopupDialog>(ctx);
        }

        private void OnClanJoined(Clan clan)
        {
            // Only the tag of the joined clan is used; UpdateUI still renders the field clan.
            isPlayerClan = GlobalContext.GetService<ClanService>().IsPlayerClan(clan.Tag);

            UpdateUI();

            string userTag = GlobalContext.GetModel<Features.LocalPlayer.Models.IGameState>().User.PlayerTag;

            // Animates over one unit of duration with linear easing to the cell whose member tag
            // equals the local player's tag.
            memberListWidget.Scroller.ScrollToTarget<Features.MetaLoop.Clans.Data.ClanMemberCellData>(data => data.ClanMember.Tag == userTag,
                                                                                                       ScrollParams.Create(duration: 1, ease: DG.Tweening.Ease.Linear));

            // Closes the clan search dialog once the join has succeeded.
            dialogController.CloseDialog<ClanSearchDialog>();
        }

        private void UpdateUI()
        {
            // Pushes the field clan into all four widgets; the member list is rebuilt from
            // MemberStorage each time.
            detailsWidget.SetClan(clan);
            managementWidget.SetClan(clan);
            iconWidget.SetIcon(clan.Icon);
            memberListWidget.SetMembers(clan.MemberStorage.GetMembers());
        }

        private void OnClanUpdated()
        {
            ClanService clanService = GlobalContext.GetService<ClanService>();

            // Updates are applied only while the shown clan is the player's own; other clans'
            // views stay as they were.
            if(clanService.IsPlayerClan(clan.Tag))
            {
                clan = clanService.GetPlayerClan();
                UpdateUI();
            }
        }
    }
}
