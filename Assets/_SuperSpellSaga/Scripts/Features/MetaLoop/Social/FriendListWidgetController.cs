/*
 * Keeps a friend list widget in step with the local user's friends collection and turns the
 * widget's per-friend actions into dialogs and requests. Registration subscribes to add and remove
 * events on that collection and to user-updated and online-status signals, hooks up the challenge,
 * profile and remove callbacks, then fills the list once. Signal updates and online/offline
 * transitions rebuild the whole list from a filtered copy, while single adds and removes are
 * applied one at a time. Unregistration drops the same listeners and subscriptions, so the two
 * methods have to stay paired.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Models;
using Assets._SuperSpellSaga.Scripts.Features.Chat.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Events.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Matchmaking;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Matchmaking.INtros;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Observable;
using Assets._SuperSpellSaga.Scripts.Features.Social.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.UI;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Signals;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Social
{
    /// <summary>
    /// Feeds FriendListWidget from the user's friend collection and turns cell actions into dialogs
    /// and requests.
    /// </summary>
    public class FriendListWidgetController : AWidgetController<FriendListWidget>, IDialogVisibilityListener
    {
        /// <summary>
        /// When true, friends whose chat status is OFFLINE are left out of every rebuild and every
        /// incremental add, and the flag is also handed to the widget on registration.
        /// </summary>
        [SerializeField]
        private bool excludeOffline;

        /// <summary>
        /// When true, the user's own FriendObject is appended after filtering, so it is never
        /// removed by the offline filter.
        /// </summary>
        [SerializeField]
        private bool includeSelf;

        public void OnDialogBecomesVisible()
        {
            // If the views are created again this includes a refresh
            if (Widget != null)
            {
                Widget.UpdateList();
            }
        }

        public void OnDialogBecomesInvisible()
        { }

        protected override void RegisterAtWidget(FriendListWidget widget)
        {
            base.RegisterAtWidget(widget);
            
            var friends = GlobalContext.GetModel<IGameState>().User.Friends;
            // Each subscription has a matching unsubscribe in UnregisterFromWidget; without it the
            // handlers would keep running after the widget is gone.
            friends.SubscribeOnAdd(OnFriendAdded);
            friends.SubscribeOnRemove(OnFriendRemoved);

            widget.SetChallengeCallback(OnChallengeFriend);
            widget.SetShowProfileCallback(OnShowProfile);
            widget.SetRemoveFriendCallback(OnRemoveFriend);
            
            // Both listeners end in a full rebuild via UpdateFriends and are removed again in
            // UnregisterFromWidget.
            GlobalContext.GetSignal<UserUpdatedSignal>().AddListener(OnUserUpdated);
            GlobalContext.GetSignal<FriendOnlineStatusChangedSignal>().AddListener(UpdateFriendStatus);

            // Must be copied before UpdateFriends so the widget's own status handling matches the
            // filter used here.
            widget.ExcludeOffline = this.excludeOffline;
            
            UpdateFriends();
        }

        /// <summary>
        /// Rebuilds the list from a copy of the collection, drops entries that IncludeFriend
        /// rejects, optionally appends self, and passes the whole list to the widget. Example:
        /// friends A online and B offline, with both flags true, gives [A, self]. Widget is used
        /// here without a null check.
        /// </summary>
        private void UpdateFriends()
        {
            var user = GlobalContext.GetModel<IGameState>().User;
            // Copied so filtering and appending self leave the model's collection unchanged.
            var friendsList = new List<Friend>(user.Friends.Value);
            
            friendsList.RemoveAll(x => !IncludeFriend(x));
            
            if (includeSelf)
                friendsList.Add(user.FriendObject);

            Widget.SetFriends(friendsList);
        }

        /// <summary>
        /// Opens a confirmation popup whose message is filled with the friend's name. Remove sends
        /// the request; Cancel only closes the popup.
        /// </summary>
        private void OnRemoveFriend(Friend friend)
        {
            var dialogContext = new PopUpDialogContext
            {
                AllowBackButton = true,
                CloseAutomatically = true,
                HeaderText = new LocalizedText("label_header_removeFriend"),
                MessageText = new LocalizedText("label_desc_removeFriend", friend.Name),
                Buttons =
                {
                    new PopUpDialogButtonVO(new LocalizedText("button_remove"), () =>
                    {
                        // The friend is taken out of the list only when the friends collection
                        // later fires its remove event, not here.
                        RemoveFriendRequest.SendRequest(friend.Tag, true);
                    }),
                    new PopUpDialogButtonVO(DefaultPopUpButtonLabels.Cancel)
                }
            };
            
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<PopupDialog>(dialogContext);
        }

        /// <summary>
        /// Fetches the chat model on every call and looks up the friend's status by tag.
        /// </summary>
        private bool IncludeFriend(Friend friend)
        {
            var chatModel = GlobalContext.GetModel<IChatModel>();
            
            // Drops a friend only when offline filtering is on and chat reports them OFFLINE.
            return !(excludeOffline && chatModel.GetOnlineStatus(friend.Tag).status == Chat.Enums.EPlayerStatus.OFFLINE);
        }
        
        private void OnShowProfile(Friend friend)
        {
            // The profile is identified by the friend's tag and opens on the PlayerStats tab.
            GlobalContext.GetSignal<ShowPlayerProfileSignal>().Dispatch(friend.Tag, EPlayerProfileTabs.PlayerStats);
        }

        /// <summary>
        /// Applies the same filter as a full rebuild, so an offline friend added while
        /// excludeOffline is on stays hidden.
        /// </summary>
        private void OnFriendAdded(Friend friend)
        {
            // Widget can be null when the add event arrives before or after registration.
            if (Widget != null && IncludeFriend(friend))
            {
                Widget.AddFriend(friend);
            }
        }
        
        private void OnFriendRemoved(Friend friend)
        {
            // Any selection is cleared before the entry is removed. Removal is passed on without
            // the IncludeFriend check, and Widget is not null-checked here.
            Widget.HideSelection();
            Widget.RemoveFriend(friend);
        }

        /// <summary>
        /// Starts a friend match against this friend. The FriendMatch game mode comes from the game
        /// database, and the friend's tag is set both as the intro's FriendTag and as the single
        /// target user.
        /// </summary>
        private void OnChallengeFriend(Friend friend)
        {
            var gameDatabaseModel = GlobalContext.GetModel<GameDatabaseModel>();
            var gameMode = gameDatabaseModel.Database.GameModeDatabase.GetGameMode(EMatchTypes.FriendMatch);

            var context = new MatchmakingDialogContext(gameMode)
            {
                CustomIntroSetup = new FriendMatchmakingIntroSetup() { FriendTag = friend.Tag }
            };

            context.TargetUsers.Add(friend.Tag);

            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<DefaultMatchmakingDialog>(context);
        }

        /// <summary>
        /// Reverses the signal listeners and collection subscriptions from RegisterAtWidget; the
        /// callbacks set on the widget are not cleared here.
        /// </summary>
        protected override void UnregisterFromWidget(FriendListWidget widget)
        {
            base.UnregisterFromWidget(widget);
            
            GlobalContext.GetSignal<UserUpdatedSignal>().RemoveListener(OnUserUpdated);
            GlobalContext.GetSignal<FriendOnlineStatusChangedSignal>().RemoveListener(UpdateFriendStatus);
            
            var friends = GlobalContext.GetModel<IGameState>().User.Friends;
            friends.UnsubscribeOnAdd(OnFriendAdded);
            friends.UnsubscribeOnRemove(OnFriendRemoved);
        }

        /// <summary>
        /// Example: ONLINE to OFFLINE, or OFFLINE to ONLINE, rebuilds the list because one side is
        /// OFFLINE. A change between two non-offline states returns early.
        /// </summary>
        private void UpdateFriendStatus(FriendOnlineStatusVo friendStatus)
        {
            // Rebuilds only on transitions to or from OFFLINE; other status changes are ignored.
            if (friendStatus.status != Chat.Enums.EPlayerStatus.OFFLINE &&
                friendStatus.oldStatus != Chat.Enums.EPlayerStatus.OFFLINE)
            {
                return;
            }
            
            UpdateFriends();
        }

        /// <summary>
        /// The passed profile is ignored; UpdateFriends re-reads the user from the game state.
        /// </summary>
        private void OnUserUpdated(User playerProfile)
        {
            UpdateFriends();
        }
    }
}
