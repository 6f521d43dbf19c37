using System;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;
using Assets._SuperSpellSaga.Scripts.UISystem.Lists.impl;
using Assets.GameToolBox.UnityUtilities.UI.Layout.Renderers;
using UnityEngine;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.EventLog
{
    /// <summary>
    /// The clan's chat and event log as a list, kept in step with the log it shows. Entries that
    /// arrive while the list is hidden count as new until it is shown again; with JumpToNewest the
    /// list moves to the newest entry when shown and when an entry arrives. Entries no newer than
    /// the last read date never count as new.
    /// </summary>
    public class ClanLogWidget : DynamicListWidget<ClanLogMessage, DynamicCellRenderer<ClanLogMessage>>
    {
        private ClanLog log;

        private bool isVisible;

        private DateTime lastReadDate = DateTime.MinValue;

        public event Action OnNotificationCountChanged;

        public bool JumpToNewest { get; set; }

        public int NewMessageCounter { get; private set; }

        /// <summary>
        /// Number of spell point requests the player can collect, set by the clan tab.
        /// </summary>
        public int CollectableRequests { get; set; }

        public void SetLog(ClanLog clanLog)
        {
            if (log != null)
            {
                log.MessageAddedEvent -= OnMessageAdded;
                log.MessageRemovedEvent -= OnMessageRemoved;
                log.MessageUpdatedEvent -= OnMessageUpdated;
                log.ClearedEvent -= OnCleared;
            }

            log = clanLog;
            log.MessageAddedEvent += OnMessageAdded;
            log.MessageRemovedEvent += OnMessageRemoved;
            log.MessageUpdatedEvent += OnMessageUpdated;
            log.ClearedEvent += OnCleared;

            SetEntries(log.Messages);
            SetNewMessageCounter(0);
        }

        /// <summary>
        /// Marks everything posted up to the given date as read, for example the history of a
        /// newly joined clan.
        /// </summary>
        public void SaveLastReadDate(DateTime date)
        {
            lastReadDate = date;
            SetNewMessageCounter(0);
        }

        public void SetVisible(bool visible)
        {
            isVisible = visible;
            if (visible)
            {
                SetNewMessageCounter(0);
                if (JumpToNewest)
                {
                    ScrollToNewest();
                }
            }
        }

        protected override void DestroyWidget()
        {
            base.DestroyWidget();
            if (log != null)
            {
                log.MessageAddedEvent -= OnMessageAdded;
                log.MessageRemovedEvent -= OnMessageRemoved;
                log.MessageUpdatedEvent -= OnMessageUpdated;
                log.ClearedEvent -= OnCleared;
                log = null;
            }
        }

        /// <summary>
        /// An entry that sorted in before others rebuilds the list; a newest entry is appended.
        /// </summary>
        private void OnMessageAdded(ClanLogMessage message, bool hasNextMessage)
        {
            if (hasNextMessage)
            {
                SetEntries(log.Messages);
            }
            else
            {
                AddCell(message);
            }

            if (!isVisible)
            {
                if (message.Sender.Timestamp > lastReadDate)
                {
                    SetNewMessageCounter(NewMessageCounter + 1);
                }
            }
            else if (JumpToNewest)
            {
                ScrollToNewest();
            }
        }

        private void OnMessageRemoved(ClanLogMessage message)
        {
            SetEntries(log.Messages);
        }

        private void OnMessageUpdated(int index, ClanLogMessage message)
        {
            UpdateCell(index);
        }

        private void OnCleared()
        {
            Clear();
            SetNewMessageCounter(0);
        }

        private void ScrollToNewest()
        {
            // The newest entry is at the end of the list, the bottom of the scroll area.
            Scroller.ScrollToPosition(Vector2.zero, ScrollParams.Instant());
        }

        private void SetNewMessageCounter(int count)
        {
            NewMessageCounter = count;
            OnNotificationCountChanged.TryInvoke();
        }
    }
}
