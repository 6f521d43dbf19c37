/*
 * Keeps the pending notifications as lists of definition ids keyed by event id, stores them as a
 * flat list of pairs in local storage, and announces every change through signals. Initialize must
 * run first: it stores the storage key, moves data over from an older key once, then loads; until
 * then Save does nothing. Every add or remove dispatches its per-pair signal, then
 * OnNotificationsUpdated saves the whole set and dispatches the updated signal. The query methods
 * read the lists in place and never persist anything.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer;
using Assets._SuperSpellSaga.Scripts.Features.Notifications.Signals;
using ClassExtensions.Extensions;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Persistence.api;
using GameUtilities.Communication.Services.api;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.Notifications
{
    public class NotificationService : IService
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(NotificationService));

        /// <summary>
        /// Each list holds one event's definition ids without duplicates when filled through
        /// AddNotification; lists that are emptied stay in the dictionary.
        /// </summary>
        private readonly Dictionary<int, List<int>> notifications;
        private readonly UnityUtilities.Persistence.Serializers.impl.IEnumerableSerializer<SerializedNotification> serializer;
        /// <summary>
        /// A scratch set reused by GetUniqueNotificationCountOfEvents so that a call does not
        /// allocate a new one.
        /// </summary>
        private readonly HashSet<int> definitionMemory;
        private string playerPrefsKey;

        public NotificationService()
        {
            this.definitionMemory = new HashSet<int>();
            this.notifications = new Dictionary<int, List<int>>();
            this.serializer = new UnityUtilities.Persistence.Serializers.impl.IEnumerableSerializer<SerializedNotification>(new Serializer());
        }

        /// <summary>
        /// IsInitialized and playerPrefsKey are set before Migrate because the Save inside Migrate
        /// needs both to write under the new key.
        /// </summary>
        public void Initialize(string key)
        {
            IsInitialized = true;
            playerPrefsKey = key;
            
            // Load runs after Migrate, clears memory and rereads from the new key, which then
            // holds any migrated data.
            Migrate(key);
            
            Load(key);
        }

        /// <summary>
        /// Acts only when the new key is empty and the old key holds data: it loads the old data,
        /// saves it under playerPrefsKey and deletes the old key, so any later run finds the new
        /// key and returns at once.
        /// </summary>
        private void Migrate(string key)
        {
            var reader = GlobalContext.GetService<ILocalStorageReader>();
            if (reader.HasValue(key))
            {
                return;
            }

            var oldKey = "ssh-notifications";
            if (!reader.HasValue(oldKey))
            {
                return;
            }

            LOGGER.LogInfo("Migrating notifications!");

            Load(oldKey);
            Save();
            GlobalContext.GetService<ILocalStorageWriter>().Delete(oldKey);
        }

        public bool HasNotification(int eventId, int definitionId)
        {
            return notifications.TryGetValue(eventId, out var list) && list.Contains(definitionId);
        }

        /// <summary>
        /// The functor runs over the live list, so it must not add or remove notifications of the
        /// same event, or the List enumeration throws.
        /// </summary>
        public void ForeachNotification(int eventId, Action<int> functor)
        {
            if (notifications.TryGetValue(eventId, out var list))
            {
                foreach (var item in list)
                {
                    functor(item);
                }
            }
        }


        /// <summary>
        /// Counts the event's ids that the validator accepts; an unknown event gives 0.
        /// </summary>
        public int GetNotificationCount(int eventId, Func<int, bool> validator)
        {
            int count = 0;
            if (notifications.TryGetValue(eventId, out var list))
            {
                foreach (var item in list)
                {
                    if (validator(item))
                    {
                        count++;
                    }
                }
            }

            return count;
        }

        public int GetNotificationCountOfEvent(int eventId)
        {
            return GetNofiticationsOfEvent(eventId).Count;
        }

        /// <summary>
        /// With event 3 holding {5, 7} and event 4 holding {7, 9}, this returns 3 while
        /// GetNotificationCountOfEvents returns 4, because id 7 is counted once here.
        /// </summary>
        public int GetUniqueNotificationCountOfEvents(params int[] eventIds)
        {
            definitionMemory.Clear();
            foreach (int eventId in eventIds)
            {
                foreach (int definitionId in GetNofiticationsOfEvent(eventId))
                {
                    definitionMemory.Add(definitionId);
                }
            }

            return definitionMemory.Count;
        }
        
        /// <summary>
        /// The hero tab names its events by EventType; each stands for its notification id, here
        /// and in RemoveNotificationsOfEvent.
        /// </summary>
        public int GetUniqueNotificationCountOfEvents(params Enums.EventType[] events)
        {
            return GetUniqueNotificationCountOfEvents(Array.ConvertAll(events, e => (int)e));
        }
        
        public int GetNotificationCountOfEvents(params int[] eventIds)
        {
            int count = 0;
            foreach (int eventId in eventIds)
            {
                count += GetNotificationCountOfEvent(eventId);
            }

            return count;
        }

        public int GetTotalNoticationCount()
        {
            int count = 0;
            foreach (var kvp in notifications)
            {
                count += kvp.Value.Count;
            }

            return count;
        }

        /// <summary>
        /// Returns the stored list itself rather than a copy, or a new empty list for an unknown
        /// event, so callers may only read it.
        /// </summary>
        private List<int> GetNofiticationsOfEvent(int eventId)
        {
            if (notifications.TryGetValue(eventId, out var ns))
            {
                return ns;
            }

            return new List<int>();
        }

        public void RemoveNotification(int eventId, int definitionId)
        {
            if (notifications.TryGetValue(eventId, out var list))
            {
                // Signals and saving only happen when the id was actually present.
                if (list.Remove(definitionId))
                {
                    GlobalContext.GetSignal<NotificationRemovedSignal>().Dispatch(eventId, definitionId);
                    OnNotificationsUpdated();
                    LOGGER.LogInfo("Notification removed for event {0} definitionId {1}", eventId, definitionId);
                }
            }
        }

        public void RemoveNotificationsOfEvent(int eventId)
        {
            if (notifications.TryGetValue(eventId, out var list))
            {
                var signal = GlobalContext.GetSignal<NotificationRemovedSignal>();
                // Removed signals are dispatched while the ids are still in the list, so listeners
                // still see them through HasNotification and must not change this event's list
                // during the loop.
                foreach (var item in list)
                {
                    signal.Dispatch(eventId, item);
                }

                // The emptied list stays under its key, and the save and updated signal follow
                // even when the list was already empty.
                list.Clear();
                LOGGER.LogInfo("Notifications cleared for event: {0}", eventId);
                OnNotificationsUpdated();
            }
        }

        public void RemoveNotificationsOfEvent(Enums.EventType eventType)
        {
            RemoveNotificationsOfEvent((int)eventType);
        }

        /// <summary>
        /// Always saves and dispatches the updated signal, even when nothing was stored.
        /// </summary>
        public void RemoveAllNotifications()
        {
            var signal = GlobalContext.GetSignal<NotificationRemovedSignal>();
            foreach (var kvp in notifications)
            {
                foreach (int definitionId in kvp.Value)
                {
                    signal.Dispatch(kvp.Key, definitionId);
                }
            }
            notifications.Clear();
            LOGGER.LogInfo("All Notifications cleared");
            OnNotificationsUpdated();
        }

        public void AddNotification(int eventId, int definitionId)
        {
            var list = notifications.GetOrAdd(eventId);
            // A duplicate is ignored without any signal or save.
            if (!list.Contains(definitionId))
            {
                list.Add(definitionId);
                LOGGER.LogInfo("Notification added for event {0} definitionId: {1}", eventId, definitionId);
                GlobalContext.GetSignal<NotificationAddedSignal>().Dispatch(eventId, definitionId);
                OnNotificationsUpdated();
            }
        }

        public void Save()
        {
            // Before Initialize there is no key, so changes stay only in memory until a change
            // made after initialization saves them.
            if (IsInitialized == false)
            {
                return;
            }
            
            var writer = GlobalContext.GetService<ILocalStorageWriter>();

            // The capacity is only a size guess; the data is flattened to one entry for each event
            // and definition pair.
            var data = new List<SerializedNotification>(notifications.Count * 3);

            foreach (var kvp in notifications)
            {
                foreach (var def in kvp.Value)
                {
                    data.Add(new SerializedNotification
                    {
                        EventId = kvp.Key,
                        DefinitionId = def
                    });
                }
            }

            writer.SetBytes(playerPrefsKey, serializer.Serialize(data));
        }

        private void Load(string key)
        {
            
            // Clearing first means a missing key or an empty byte array leaves no notifications.
            notifications.Clear();

            var reader = GlobalContext.GetService<ILocalStorageReader>();
            if (!reader.HasValue(key))
            {
                return;
            }

            var array = reader.GetBytes(key);

            if (array.Length != 0)
            {
                var serializedNotificatios = serializer.DeserializeFromBytes(array);

                foreach (var not in serializedNotificatios)
                {
                    // Stored pairs are regrouped by event id, keeping their stored order.
                    notifications.GetOrAdd(not.EventId).Add(not.DefinitionId);
                }
            }

            LOGGER.LogInfo("Notifications loaded");
        }

        private void OnNotificationsUpdated()
        {
            // Every change rewrites the whole stored set before listeners are told.
            Save();
            GlobalContext.GetSignal<NotificationsUpdatedSignal>().Dispatch();
        }
        
        

        public bool IsInitialized { get; private set; }
        

        #region Serialization

        private struct SerializedNotification
        {
            public int EventId;
            public int DefinitionId;
        }

        /// <summary>
        /// Each pair is two Int32 values, 8 bytes with the event id first, and reading must keep
        /// that order.
        /// </summary>
        private class Serializer : UnityUtilities.Persistence.Serializers.api.ISerializer<SerializedNotification>
        {
            public void Serialize(BinaryWriter writer, SerializedNotification value)
            {
                writer.Write(value.EventId);
                writer.Write(value.DefinitionId);
            }

            public SerializedNotification Deserialize(BinaryReader reader)
            {
                return new SerializedNotification
                {
                    EventId = reader.ReadInt32(),
                    DefinitionId = reader.ReadInt32(),
                };
            }
        }

        #endregion
    }
}
