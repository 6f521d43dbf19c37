/*
 * Records a match as a list of events. The first Log call after construction or Clear creates a
 * MatchLog stamped with the replay version and a snapshot of every player's index, seed and name.
 * Each event then gets the current tick, the acting player's index and that player's randomizer
 * usage count. The log can be printed, serialized into compressed bytes, turned into Base64 or
 * written as Base64 text to a timestamped file under the persistent data path. Clear drops the log
 * so the next Log starts a new one.
 */
using System;
using System.IO;
using System.Text;
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.Data;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets.GameToolBox.GameUtilities.Compression;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using JetBrains.Annotations;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchLogging
{
    public class MatchLogger : IService
    {
        #region Fields

        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(MatchLogger));

        /// <summary>
        /// Resolved once when the class is first used; every log file goes into this folder.
        /// </summary>
        private static readonly string logDirectoryPath = Application.persistentDataPath + "/Logs/";

        private const string logFileExtension = ".txt";

        private MatchLog matchLog;

        #endregion

        #region Methods

        /// <summary>
        /// player may be null for events not tied to a player; those entries get index -1 and usage
        /// 0.
        /// </summary>
        public void Log(IMatchLogEvent logEvent, [CanBeNull] SuperSpellPlayer player)
        {
            if (this.matchLog == null)
            {
                this.CreateMatchLog();
            }

            MatchLogEntry logEntry = new MatchLogEntry();
            // The current tick is narrowed to int when stored.
            logEntry.Tick = (int) GlobalContext.GetModel<IMatchStateModel>().CurrentTick;

            if (player != null)
            {
                logEntry.PlayerIndex = player.MatchParticipant.MatchPlayerId;
                logEntry.RandomizerUsage = GlobalContext.GetModel<IMatchRandomizeModel>().GetRandomizer(player).UsageCount;
            }
            else
            {
                logEntry.PlayerIndex = -1;
                logEntry.RandomizerUsage = 0;
            }

            logEntry.Event = logEvent;

            this.matchLog.Events.Add(logEntry);
        }

        public MatchLog GetMatchLog()
        {
            return this.matchLog;
        }

        private void CreateMatchLog()
        {
            // Players are captured only here, so a player added after the first event is not
            // listed until Clear and a new first Log.
            this.matchLog = new MatchLog(GameVersion.ReplayVersion);

            foreach (SuperSpellPlayer player in GlobalContext.GetModel<IPlayerModel>().GetPlayers())
            {
                MatchLogPlayer logPlayer = new MatchLogPlayer();
                logPlayer.PlayerIndex = player.MatchParticipant.MatchPlayerId;
                // The seed is narrowed to int for storage.
                logPlayer.Seed = (int) player.Seed;
                logPlayer.PlayerName = player.MatchParticipant.PlayerProfile.PlayerName;
                this.matchLog.Players.Add(logPlayer);
            }
        }

        public void PrintLog()
        {
            if (this.matchLog != null)
            {
                MatchLogPrinter printer = new MatchLogPrinter();
                printer.PrintMatchLog(matchLog);
            }
        }

        public void PrintSerializedLog()
        {
            if (this.matchLog != null)
            {
                Debug.Log("--- Serialized Match Log ---");
                Debug.Log(this.GetSerializedLogAsString());
            }
        }

        /// <summary>
        /// Returns an empty array when nothing has been logged. The binary form is built in memory
        /// and compressed as a whole. GetSerializedLogAsString, PrintSerializedLog and
        /// WriteLogToFile all go through this method.
        /// </summary>
        public byte[] SerializeLog()
        {
            if (this.matchLog == null)
            {
                return Array<byte>.Empty;
            }

            MatchLogSerializer serializer = new MatchLogSerializer();

            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memoryStream);
            serializer.Serialize(writer, this.matchLog);

            byte[] compressedLog = CompressionUtility.Compress(memoryStream.ToArray());

            memoryStream.Dispose();

            return compressedLog;
        }

        public string GetSerializedLogAsString()
        {
            return Convert.ToBase64String(this.SerializeLog());
        }

        public void SaveLogFile()
        {
            if (this.matchLog != null)
            {
                String logName = this.GenerateLogName();
                this.WriteLogToFile(logName, this.matchLog);
            }
        }

        private String WriteLogToFile(String fileName, MatchLog log)
        {
            // Creates the folder on first save; if it still does not exist afterwards, an error is
            // logged and an empty path returned without writing.
            if (!Directory.Exists(MatchLogger.logDirectoryPath)
                && !Directory.CreateDirectory(MatchLogger.logDirectoryPath).Exists)
            {
                LOGGER.LogError("Could not create replay directory!");

                return String.Empty;
            }

            String path = MatchLogger.logDirectoryPath + fileName + MatchLogger.logFileExtension;

            // Overwrites any file already at this path; the content is the same Base64 text that
            // GetSerializedLogAsString returns.
            File.WriteAllText(path, Convert.ToBase64String(SerializeLog()));

            LOGGER.LogInfo("Log saved: {0}", path);

            return path;
        }

        /// <summary>
        /// Parts use local time and are not zero-padded: hour 9, minute 5, second 3 give the suffix
        /// "_9-5-3".
        /// </summary>
        private String GenerateLogName()
        {
            DateTime now = DateTime.Now;
            StringBuilder stringBuilder = new StringBuilder("Log_Match_");
            stringBuilder.Append(now.Year).Append("-").Append(now.Month).Append("-").Append(now.Day);
            stringBuilder.Append("_").Append(now.Hour).Append("-").Append(now.Minute).Append("-").Append(now.Second);
            return stringBuilder.ToString();
        }

        public void Clear()
        {
            this.matchLog = null;
        }

        #endregion
    }
}
