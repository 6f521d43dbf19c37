/*
 * Drives a button that starts Facebook login and keeps it clickable only while the player is not
 * yet connected. Connection state is worked out again from the game-state model and the
 * FacebookService whenever the widget initializes, is enabled, or hears a user, friends-list or
 * Facebook-id signal. Each of these paths ends in UpdateFacebookConnectButton. Pressing the button
 * only dispatches FacebookLoginSignal, so any later change reaches the button through those
 * signals. Listeners added in InitializeWidget are removed one for one in DestroyWidget.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Social.Friends
{
    using System.Collections.Generic;
    using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
    using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
    using Assets._SuperSpellSaga.Scripts.Facebook;
    using Assets._SuperSpellSaga.Scripts.Native;
    using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;
    using CONTEXT = GameUtilities.Communication.Registries.impl.GlobalContext;

    public class FacebookConnectWidget : AWidget
    {
        [SerializeField] private Button button;
        [SerializeField] private TMP_Text label;

        public bool IsConnectedToFacebook
        {
            get
            {
                // Both conditions must hold. A null User or FriendObject makes the id null, which
                // counts as empty, so the widget reports not connected. A stored id while the
                // service is logged out also counts as not connected.
                IGameState state = CONTEXT.GetModel<IGameState>();
                return !string.IsNullOrEmpty(state.User?.FriendObject?.FacebookId) &&
                        CONTEXT.GetService<FacebookService>().IsLoggedIn;
            }
        }

        public bool IsInteractable
        {
            get { return button.interactable; }
        }

        public void SetInteractable(bool state)
        {
            button.interactable = state;
            // A disabled button keeps its label visible but dimmed to 70% alpha.
            label.alpha = state ? 1f : 0.7f;
        }

        public void UpdateFacebookConnectButton()
        {
            // The button state is the inverse of the connection state, so a connected player gets
            // a disabled button.
            bool connectable = !IsConnectedToFacebook;
            SetInteractable(connectable);
        }

        protected override void InitializeWidget()
        {
            button.onClick.AddListener(OnButtonPressed);
            CONTEXT.GetSignal<UserUpdatedSignal>().AddListener(OnProfileUpdated);
            CONTEXT.GetSignal<UpdateFacebookFriendsSignal>().AddListener(OnUpdateFacebookFriends);
            CONTEXT.GetSignal<FacebookIdUpdatedSignal>().AddListener(OnFacebookIdUpdated);

            UpdateFacebookConnectButton();
        }

        protected override void DestroyWidget()
        {
            button.onClick.RemoveListener(OnButtonPressed);
            CONTEXT.GetSignal<UserUpdatedSignal>().RemoveListener(OnProfileUpdated);
            CONTEXT.GetSignal<UpdateFacebookFriendsSignal>().RemoveListener(OnUpdateFacebookFriends);
            CONTEXT.GetSignal<FacebookIdUpdatedSignal>().RemoveListener(OnFacebookIdUpdated);
        }

        private void OnEnable()
        {
            UpdateFacebookConnectButton();
        }

        private void OnProfileUpdated(User profile)
        {
            UpdateFacebookConnectButton();
        }

        private void OnUpdateFacebookFriends(List<FacebookFriend> friends)
        {
            UpdateFacebookConnectButton();
        }

        private void OnFacebookIdUpdated(string facebookId)
        {
            UpdateFacebookConnectButton();
        }

        private void OnButtonPressed()
        {
            CONTEXT.GetSignal<FacebookLoginSignal>().Dispatch();
        }
    }
}
