/*
 * Holds the friend currently picked in the social screen and offers challenge and profile buttons
 * that pass that friend to the IDelegate. UpdateUI reads the friend's online status from the chat
 * model and disables the challenge button only when the status is offline. With no friend set,
 * UpdateUI does nothing. SetFriend only stores the friend, so callers must call UpdateUI
 * afterwards to refresh the button.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.Social.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets.Source.Prefabed;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Social
{
    public class SelectedFriendWidget : AWidget
    {
        public interface IDelegate
        {
            void OnChallenge(Friend friend);
            void OnShowProfile(Friend friend);
        }

        [PrefabLinkAttribute, SerializeField]
        private BaseButton challengeButton = null;

        [Source.Prefabed.PrefabLinkAttribute, SerializeField]
        private BaseButton profileButton = null;

        public IDelegate Delegate { get; set; }
        public Friend Friend { get; private set; }

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            challengeButton.Initialize();
            challengeButton.AddListener(OnChallengeClicked);
            
            profileButton.AddListener(OnProfileClicked);
        }

        public void SetFriend(Friend friend)
        {
            Friend = friend;  
        }

        public void UpdateUI()
        {
            if (Friend == null)
                return;

            var status = GlobalContext.GetModel<Chat.Models.IChatModel>().GetOnlineStatus(Friend.Tag);
            // Every status other than OFFLINE leaves the challenge button interactable.
            bool isOffline = status.status == Chat.Enums.EPlayerStatus.OFFLINE;
            challengeButton.SetInteractable(!isOffline);
        }

        private void OnChallengeClicked()
        {
            // The stored friend is passed on as it is, so it is null if the button is pressed
            // before SetFriend.
            Delegate.OnChallenge(Friend);
        }

        private void OnProfileClicked()
        {
            Delegate.OnShowProfile(Friend);
        }
    }
}
