/*
 * Keeps a map from a string id to a notification id string and persists it after every change. The
 * map is stored as one binary blob under DATA_KEY: an Int32 entry count followed by key/value
 * pairs written with BinaryWriter's length-prefixed strings. Init must run before any other
 * method, because it creates the dictionary and loads the stored blob. The type constants double
 * as the notification types that other code schedules.
 */
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Persistence.api;
using System;
using System.IO;
using System.Collections.Generic;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Notifications
{
    public class NotificationStorage
    {
        /// <summary>
        /// Storage key of the persisted blob. Renaming it makes earlier saved entries unreachable.
        /// </summary>
        public const string DATA_KEY = "OneSignalNotifications";
        public const string DWC_AVAILABLE = "DWC_AVAILABLE";
        public const string DWC_READY_TO_COLLECT = "DWC_READY_TO_COLLECT";
        public const string QUEST_READY_TO_START = "QUEST_READY_TO_START";
        public const string QUEST_READY_TO_COLLECT = "QUEST_READY_TO_COLLECT";
        public const string FRIEND_BONUS_READY_TO_COLLECT = "FRIEND_BONUS_READY_TO_COLLECT";
        public const string IDLE_REWARD_READY_TO_COLLECT = "IDLE_REWARD_READY_TO_COLLECT";
        public const string HERO_KEYS_READY_TO_COLLECT = "HERO_KEYS_READY_TO_COLLECT";
        public const string SPELL_REQUEST_READY_TO_START = "SPELL_REQUEST_READY_TO_START";

        static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(NotificationStorage));

        /// <summary>
        /// Null until Init runs. Add, Remove and Get throw before that.
        /// </summary>
        private Dictionary<string, string> notificationStorage;

        public void Init()
        {
            notificationStorage = new Dictionary<string, string>();
            Load();
        }

        /// <summary>
        /// An existing id is removed first so that Dictionary.Add does not throw. The new value
        /// replaces the old one, and the whole map is saved again.
        /// </summary>
        public void AddNotification(string id, string notificationId)
        {
            if (notificationStorage.ContainsKey(id)) {
                notificationStorage.Remove(id);
            }
            notificationStorage.Add(id, notificationId);
            Save();
        }

        /// <summary>
        /// Returns the stored value, or null if the id was absent. The map is saved in both cases.
        /// </summary>
        public string RemoveNotification(string id)
        {
            string value = GetNotification(id);
            notificationStorage.Remove(id);
            Save();
            return value;
        }

        /// <summary>
        /// TryGetValue leaves `value` null for an unknown id, so callers get null rather than an
        /// exception.
        /// </summary>
        public string GetNotification(string id)
        {
            string value = null;
            notificationStorage.TryGetValue(id, out value);
            return value;
        }

        private void Save()
        {
            try {
                MemoryStream ms = new MemoryStream();
                var br = new BinaryWriter(ms);
                // The count is written first so Load knows how many key/value pairs to read. Keys
                // and values alternate in the same order Load reads them.
                br.Write(notificationStorage.Count);
                foreach (var item in notificationStorage) {
                    br.Write(item.Key);
                    br.Write(item.Value);
                }
                // The whole map is rewritten on each save. With three entries, for example, the
                // blob holds 3 followed by six strings.
                GlobalContext.GetService<ILocalStorageWriter>().SetBytes(DATA_KEY, ms.ToArray());
            } catch (Exception err) {
                // Failures are logged at info level and swallowed. Writing a null value throws
                // here, so that save stores nothing.
                LOGGER.LogInfo("{0}\n{1}", err.Message, err.StackTrace);
            }

        }

        /// <summary>
        /// Reads the format written by Save. On a read error, entries loaded before the failure
        /// stay in the map and the rest are lost.
        /// </summary>
        private void Load()
        {
            try {
                var localStorage = GlobalContext.GetService<ILocalStorageReader>();
                // First run or cleared storage: the map stays empty.
                if (!localStorage.HasValue(DATA_KEY))
                    return;
                var ms = new MemoryStream(localStorage.GetBytes(DATA_KEY));
                var br = new BinaryReader(ms);
                int count = br.ReadInt32();
                for (int i = 0; i < count; i++) {
                    var key = br.ReadString();
                    var value = br.ReadString();
                    // A duplicate key in the stored data makes Add throw. The catch below then
                    // ends loading at that point.
                    notificationStorage.Add(key, value);
                }
            } catch (Exception err) {
                LOGGER.LogInfo("{0}\n{1}", err.Message, err.StackTrace);
            }
        }
    }
}
