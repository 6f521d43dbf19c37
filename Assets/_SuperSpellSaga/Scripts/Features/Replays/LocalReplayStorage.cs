/*
 * Keeps match replays as files under the app's persistent data folder, one compressed Base64 text
 * file per replay. Loading scans the folder, decodes each file with the replay extension through
 * MatchReplay.Deserialize and appends the results to a caller's list, skipping files that fail.
 * Writing creates the folder when needed and names files from each replay's creation time unless a
 * name is given. Deleting removes the whole folder, and the next write creates it again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Replays {
    public class LocalReplayStorage {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(LocalReplayStorage));
        private static readonly string replayDirectoryPath = Application.persistentDataPath + "/Replays/";
        private const string replayFileExtension = ".replay";

        /// <summary>
        /// Appends to the given list without clearing it, in whatever order Directory.GetFiles
        /// returns names. MatchReplay compares by creation time if the caller needs the list
        /// sorted.
        /// </summary>
        public static void LoadReplaysFromDisk(List<MatchReplay> container) {
            if (Directory.Exists(replayDirectoryPath)) {
                string[] files = Directory.GetFiles(replayDirectoryPath);
                foreach (string file in files) {
                    string fileExtension = Path.GetExtension(file);
                    // The == test is ordinal and case-sensitive, so a file ending in ".REPLAY" is
                    // not loaded.
                    if (fileExtension == replayFileExtension) {
                        LoadReplay(file, container);
                    }
                }
            }
            else {
                LOGGER.LogInfo("Replay directory does not exist yet.");
            }
        }

        /// <summary>
        /// Any exception from reading, Base64 decoding, decompression or deserializing is logged
        /// and swallowed, so one damaged file drops only that replay and the scan goes on. A null
        /// result is also skipped.
        /// </summary>
        private static void LoadReplay(string file, List<MatchReplay> container) {
            try {
                string replayData = File.ReadAllText(file);
                MatchReplay replay = MatchReplay.Deserialize(replayData);
                if (replay != null) {
                    container.Add(replay);
                }
            }
            catch (Exception e) {
                LOGGER.LogWarning("Could not load replay: " + e.Message);
            }
        }
        
        public static void WriteReplaysToDisk(List<MatchReplay> replays) {
            for (int i = 0; i < replays.Count; i++) {
                WriteReplayToDisk(replays[i]);
            }
        }

        /// <summary>
        /// fileName is given without an extension, and the path is the folder, which ends in a
        /// slash, plus the name plus ".replay". File.WriteAllText replaces a file that already has
        /// that name.
        /// </summary>
        public static void WriteReplayToDisk(MatchReplay replay, string fileName = null) {
            if (!Directory.Exists(replayDirectoryPath)) {
                if (!Directory.CreateDirectory(replayDirectoryPath).Exists) {
                    LOGGER.LogError("Could not create replay directory!");
                    return;
                }
            }
            if (string.IsNullOrEmpty(fileName)) {
                fileName = GenerateReplayFileName(replay);
            }
            string filePath = replayDirectoryPath + fileName + replayFileExtension;
            string replayData = MatchReplay.Serialize(replay);
            File.WriteAllText(filePath, replayData);
            LOGGER.LogInfo("Saved replay: {0}", filePath);
        }

        /// <summary>
        /// Parts are appended without zero padding, so 9 seconds becomes "9", not "09". The ticks
        /// are read as they are, and MatchRecorder stores UtcNow ticks, so the name shows UTC time.
        /// Replays created in the same second get the same name.
        /// </summary>
        public static string GenerateReplayFileName(MatchReplay replay) {
            DateTime creationDate = new DateTime(replay.CreationTimestamp);
            StringBuilder sb = new StringBuilder("Replay_");
            sb.Append(creationDate.Year).Append("-").Append(creationDate.Month).Append("-").Append(creationDate.Day);
            sb.Append("_").Append(creationDate.Hour).Append("-").Append(creationDate.Minute).Append("-").Append(creationDate.Second);
            return sb.ToString();
        }

        public static void DeleteReplays() {
            if (Directory.Exists(replayDirectoryPath)) {
                // The recursive delete removes every file and subfolder in the folder, not only
                // replay files.
                Directory.Delete(replayDirectoryPath, true);
            }
        }
    }
}
