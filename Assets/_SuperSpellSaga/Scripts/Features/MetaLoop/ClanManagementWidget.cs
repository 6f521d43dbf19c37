/*
 * Shows the join, leave, invite and modify buttons that fit a given clan and passes each button
 * press on to an outside delegate. InitializeWidget sets the button labels and click listeners
 * once. SetClan stores the clan and works out which buttons are visible by asking the ClanService
 * whether this is the player's clan and what the player may do. The click handlers pass no data,
 * so the object assigned to Delegator decides what each action does and must be set before any
 * button can be pressed.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Windows;
using Assets._SuperSpellSaga.Scripts.Features.Router.Constants;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets.Source.Prefabed;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class ClanManagementWidget : AWidget
    {
        /// <summary>
        /// Receives the four button actions; the handlers below call it with no arguments.
        /// </summary>
        public interface IDelegate
        {
            void OnJoinClan();
            void OnLeaveClan();
            void OnInvite();
            void OnModifyClan();
        }

        [SerializeField, PrefabLink] private LabelButton  joinButton;
        [SerializeField, PrefabLink] private LabelButton  leaveButton;
        [SerializeField, PrefabLink] private BaseButton   modifyButton;
        [SerializeField, PrefabLink] private LabelButton  inviteButton;
        /// <summary>
        /// Each click handler calls this directly, so it has to be assigned before the buttons are
        /// shown.
        /// </summary>
        public                               IDelegate    Delegator { get; set; }
        /// <summary>
        /// The clan on display; null hides all four buttons.
        /// </summary>
        private                              Clan         clan;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            joinButton.SetLabel(new LocalizedText("button_joinClan"));
            joinButton.AddListener(OnJoinClicked);

            leaveButton.SetLabel(new LocalizedText("button_leaveClan"));
            leaveButton.AddListener(OnLeaveClicked);

            // modifyButton is a BaseButton rather than a LabelButton, so it gets only a listener
            // and no localized label.
            modifyButton.AddListener(OnModifyClicked);

            inviteButton.SetLabel(new LocalizedText("button_inviteToClan"));
            inviteButton.AddListener(OnInviteClicked);
        }

        /// <summary>
        /// Button state is refreshed only here, so call this again whenever the clan or the
        /// player's membership changes.
        /// </summary>
        public void SetClan(Clan clan)
        {
            this.clan = clan;
            UpdateUI();
        }

        private void UpdateUI()
        {
            // With no clan to show, every action button is hidden.
            if (clan == null)
            {
                joinButton.gameObject.SetActive(false);
                modifyButton.gameObject.SetActive(false);
                leaveButton.gameObject.SetActive(false);
                inviteButton.gameObject.SetActive(false);
            }
            else
            {
                // The service is looked up on each refresh instead of being cached in a field.
                var clanService = GlobalContext.GetService<ClanService>();
                // For the player's own clan, leave and invite are shown, join is hidden, and
                // modify appears only when CanModifyClan allows it.
                if (clanService.IsPlayerClan(clan.Tag))
                {
                    joinButton.gameObject.SetActive(false);
                    leaveButton.gameObject.SetActive(true);
                    inviteButton.gameObject.SetActive(true);
                    modifyButton.gameObject.SetActive(clanService.CanModifyClan());
                }
                else
                {
                    inviteButton.gameObject.SetActive(false);
                    joinButton.gameObject.SetActive(true);
                    // For another clan, join stays visible but is greyed out, not hidden, when
                    // CanJoinClan(clan, true) fails.
                    joinButton.SetInteractable(clanService.CanJoinClan(this.clan, true));
                    modifyButton.gameObject.SetActive(false);
                    leaveButton.gameObject.SetActive(false);
                }
            }
        }

        private void OnModifyClicked()
        {
            Delegator.OnModifyClan();
        }

        private void OnLeaveClicked()
        {
            Delegator.OnLeaveClan();
        }

        private void OnJoinClicked()
        {
            Delegator.OnJoinClan();
        }

        private void OnInviteClicked()
        {
            Delegator.OnInvite();
        }
    }
}
