/*
 * Shows friends in a scrolling list, sorted by score, highest first, whenever friends are set or
 * added. The selection is held in two places that move together: the selectedFriend field and the
 * IsSelected flag on each entry. HideSelection clears both and redraws, and most changes call it
 * first. Cell renderers report clicks back through the delegate interface. Select and deselect are
 * handled here, while challenge, profile and remove go to callbacks the owner supplies. When
 * ExcludeOffline is on, an online-status signal adds friends coming online and drops friends going
 * offline.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Enums;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Models;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Chat.VOs;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Matchmaking;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Player;
using Assets._SuperSpellSaga.Scripts.Features.Social.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Social.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.Lists.impl;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using DG.Tweening;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Social
{
    public class FriendListWidget : DynamicListWidget<FriendListEntryVO, BaseFriendListCellRenderer>, BaseFriendListCellRenderer.IDelegate
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(FriendListWidget));

        /// <summary>
        /// A click on this button clears the selection, wired up in InitializeWidget.
        /// </summary>
        [SerializeField] private Button listPanel;
        
        /// <summary>
        /// When true, status changes add friends coming online and remove friends going offline;
        /// when false, UpdateFriends returns at once and the list ignores status.
        /// </summary>
        public bool ExcludeOffline { get; set; }

        private Action<Friend> challengeCallback;
        private Action<Friend> showProfileCallback;
        private Action<Friend> removeFriendCallback;

        /// <summary>
        /// Entry of the selected row, or null; expected to agree with the entries' IsSelected
        /// flags.
        /// </summary>
        private FriendListEntryVO selectedFriend;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            
            listPanel.onClick.AddListener(HideSelection);

            // Must be removed again in DestroyWidget, or the global signal keeps calling into a
            // destroyed widget.
            GlobalContext.GetSignal<FriendOnlineStatusChangedSignal>().AddListener(UpdateFriends);
        }

        protected override void DestroyWidget()
        {
            base.DestroyWidget();

            listPanel.onClick.RemoveListener(HideSelection);
            
            GlobalContext.GetSignal<FriendOnlineStatusChangedSignal>().RemoveListener(UpdateFriends);
        }

        public Friend GetSelectedFriend()
        {
            return selectedFriend?.Friend;
        }

        public void SetChallengeCallback(Action<Friend> callback)
        {
            challengeCallback = callback;
        }

        public void SetShowProfileCallback(Action<Friend> callback)
        {
            showProfileCallback = callback;
        }

        public void SetRemoveFriendCallback(Action<Friend> callback)
        {
            removeFriendCallback = callback;
        }
        
        /// <summary>
        /// Rebuilds every entry from the given friends, skipping later duplicates by Tag and
        /// keeping the selection mark on the friend equal to the current selection, then sorts
        /// before handing the list to SetEntries.
        /// </summary>
        public void SetFriends(List<Friend> friends)
        {
            var friendsList = new List<FriendListEntryVO>(friends.Count);

            foreach (var friend in friends)
            {
                // Check for duplicate, just in case
                if (friendsList.Exists(x => x.Friend.Tag == friend.Tag))
                {
                    LOGGER.LogWarning(
                        $"Found attempt to add user ({friend.Tag}) in SetFriends multiple times where previous checks failed. Skipped.");
                    continue;
                }

                var entry = new FriendListEntryVO();
                entry.Friend = friend;
                entry.IsSelected = friend == selectedFriend?.Friend;
                
                friendsList.Add(entry);
            }

            // SortFriends orders by descending score: with x at 10 and y at 30 it returns 20, so x
            // is placed after y.
            friendsList.Sort(SortFriends);
            
            SetEntries(friendsList);
        }

        /// <summary>
        /// Adds one unselected entry unless the Tag is already listed, then re-sorts so the row
        /// lands at its score position, and redraws.
        /// </summary>
        public void AddFriend(Friend friend)
        {
            // Check for duplicate, just in case
            if (listEntries.Exists(x => x.Friend.Tag == friend.Tag))
            {
                LOGGER.LogWarning(
                    $"Found attempt to add user ({friend.Tag}) to Friend-List multiple times where previous checks failed. Aborted.");
                return;
            }
            
            var entry = new FriendListEntryVO();
            entry.Friend = friend;
            entry.IsSelected = false;
            
            listEntries.Add(entry);
            
            listEntries.Sort(SortFriends);
            
            UpdateList();
        }

        public void RemoveFriend(Friend friend)
        {
            // Clearing first keeps the selection from pointing at an entry about to be removed.
            HideSelection();
            
            // Matches by Tag, so every entry with that tag is removed.
            listEntries.RemoveAll(x => x.Friend.Tag == friend.Tag);
            UpdateList();
        }

        /// <summary>
        /// Finds the entry by Tag, marks it through == on Friend, redraws that cell and jumps to it
        /// with no scroll animation.
        /// </summary>
        public void SelectFriend(Friend friend)
        {
            HideSelection();
            
            selectedFriend = listEntries.Find(x => x.Friend.Tag == friend.Tag);

            foreach (var entry in listEntries)
                entry.IsSelected = entry.Friend == friend;

            UpdateCell(selectedFriend);
            
            Scroller.ScrollToTarget<FriendListEntryVO>((entry) => entry.Friend == friend, ScrollParams.Instant());
        }

        /// <summary>
        /// Path taken by cell clicks: selects the given entry directly and scrolls with the
        /// supplied parameters.
        /// </summary>
        private void SelectFriend(FriendListEntryVO friendVO, ScrollParams scrollParams)
        {
            HideSelection();
            
            selectedFriend = friendVO;
            selectedFriend.IsSelected = true;
            
            UpdateCell(friendVO);
            
            Scroller.ScrollToData(friendVO, scrollParams);
        }

        private int SortFriends(FriendListEntryVO x, FriendListEntryVO y)
        {
            return y.Friend.Score.Score.Value - x.Friend.Score.Score.Value;
        }

        public void HideSelection()
        {
            selectedFriend = null;
            listEntries.ForEach(x => x.IsSelected = false);

            UpdateList();
        }

        /// <summary>
        /// A change away from OFFLINE appends the friend, taken from the local user's friend list,
        /// without re-sorting. A change to OFFLINE removes it by Tag and clears the selection if it
        /// was selected. Any other change only redraws.
        /// </summary>
        private void UpdateFriends(FriendOnlineStatusVo friendStatus)
        {
            if (!ExcludeOffline)
            {
                return;
            }

            if (friendStatus == null)
            {
                LOGGER.LogError("UpdateFriends failed: friendStatus is NULL!");
                return;
            }
            
            if (friendStatus.oldStatus == EPlayerStatus.OFFLINE)
            {
                // Friend went online

                var status = GlobalContext.GetModel<IGameState>().User;
                
                var friend = status.GetFriend(friendStatus.friendTag);
                
                // "Friend" is either NULL or not actually your friend on your friend list
                if (friend == null) return;

                listEntries.Add(new FriendListEntryVO
                {
                    Friend = friend,
                    IsSelected = false
                });
            }
            else if (friendStatus.status == EPlayerStatus.OFFLINE)
            {
                // Friend went offline

                if (listEntries.Count > 0)
                {
                    listEntries.RemoveAll(x => x.Friend.Tag == friendStatus.friendTag);
                }
                
                if (selectedFriend?.Friend?.Tag == friendStatus.friendTag)
                    HideSelection();
            }
            
            UpdateList();
        }

        protected override void OnRendererCreated(BaseFriendListCellRenderer renderer)
        {
            base.OnRendererCreated(renderer);

            // The widget becomes the delegate so this renderer's clicks reach the handlers below;
            // release sets it back to null so that renderer stops calling in.
            renderer.Delegate = this;
        }

        protected override void OnRendererReleased(BaseFriendListCellRenderer renderer)
        {
            base.OnRendererReleased(renderer);

            renderer.Delegate = null;
        }

        void BaseFriendListCellRenderer.IDelegate.OnSelect(FriendListEntryVO friend)
        {
            // Works as a toggle: a null entry, which the local player's row sends, or a click on
            // the row already selected clears the selection instead of selecting.
            if (friend == null || (selectedFriend == friend && friend.IsSelected))
            {
                HideSelection();
                return;
            }

            // Cell clicks scroll over 0.2 seconds with linear easing, unlike the instant jump of
            // the public SelectFriend.
            SelectFriend(friend, ScrollParams.Create(0.2f, Ease.Linear, false));
        }

        void BaseFriendListCellRenderer.IDelegate.OnDeselect(FriendListEntryVO friend)
        {
            // Clears only this entry's flag and redraws its cell; selectedFriend is left as it
            // was.
            friend.IsSelected = false;
            
            UpdateCell(friend);
        }

        void BaseFriendListCellRenderer.IDelegate.OnChallenge(Friend friend)
        {
            // Challenge, profile and remove are not handled here; each is forwarded to the
            // callback set through its matching setter.
            challengeCallback.TryInvoke(friend);
        }

        void BaseFriendListCellRenderer.IDelegate.OnShowProfile(Friend friend)
        {
            showProfileCallback.TryInvoke(friend);
        }

        void BaseFriendListCellRenderer.IDelegate.OnRemoveFriend(Friend friend)
        {
            removeFriendCallback.TryInvoke(friend);
        }
    }
}
