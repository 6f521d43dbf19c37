/*
 * Holds the data needed to replay one match: identity, version, timing, arena, game mode,
 * participants, emotes and the action stream. Serialize turns the whole object into bytes with a
 * shared MatchReplaySerializer, compresses them and Base64-encodes the result. Deserialize undoes
 * those steps in reverse order, so the two must stay in step. Actions are kept as one Base64
 * string per action and are decoded again on each GetActions call. IsPlayable accepts only an
 * exact ordinal match with the current replay version.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer;
using Assets._SuperSpellSaga.Scripts.Features.Replays.Helpers;
using Assets.GameToolBox.GameUtilities.Compression;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityUtilities.Persistence.Serializers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Replays {
    /// <summary>
    /// Contains all that is necessary to replay a match
    /// </summary>
    [Serializable]
    public class MatchReplay : IComparable<MatchReplay> {
        /// <summary>
        /// One static instance serves every Serialize and Deserialize call.
        /// </summary>
        private static readonly ISerializer<MatchReplay> Serializer = new MatchReplaySerializer();
        
        /// <summary>
        /// SerializeField lets Unity's serializer include these private fields.
        /// </summary>
        [SerializeField] private string id;
        [SerializeField] private string version;
        /// <summary>
        /// Holds DateTime ticks. MatchRecorder fills it from DateTime.UtcNow, and CompareTo orders
        /// replays by it.
        /// </summary>
        [SerializeField] private long creationTimestamp;
        [SerializeField] private int gameModeId;
        [SerializeField] private string arenaAssetPath;
        [SerializeField] private float matchDuration;
        [SerializeField] private int matchEndTick;
        [SerializeField] private int suddenDeathTick;
        [SerializeField] private int drawTick;
        [SerializeField] private List<string> actionDataList;
        [SerializeField] private List<ReplayPlayerProfile> participants;
        [SerializeField] private List<ReplayEmote> emotes;

        public static string Serialize(MatchReplay replay) {
            byte[] serialize = Serializer.Serialize(replay);
            byte[] compress = CompressionUtility.Compress(serialize);
            return Convert.ToBase64String(compress);
        }
        
        /// <summary>
        /// Convert.FromBase64String throws FormatException on text that is not valid Base64.
        /// LocalReplayStorage catches such errors while loading.
        /// </summary>
        public static MatchReplay Deserialize(string replayData) {
            byte[] bytes = Convert.FromBase64String(replayData);
            byte[] decompressedBytes = CompressionUtility.Decompress(bytes);
            return Serializer.DeserializeFromBytes(decompressedBytes);
        }

        /// <summary>
        /// The comparison is exact and case-sensitive, so "1.2" and "1.2.0" do not match.
        /// </summary>
        public static bool IsReplayPlayable(string version) {
            return string.Equals(version, GameVersion.ReplayVersion, StringComparison.Ordinal);
        }

        public string Id => id;
        public string Version => version;
        public int GameModeId => gameModeId;
        public string ArenaAssetPath => arenaAssetPath;
        public long CreationTimestamp => creationTimestamp;
        public int MatchEndTick => matchEndTick;
        public float MatchDuration => matchDuration;
        /// <summary>
        /// Returns the stored list itself, as GetPlayers and Emotes do, so changes made through
        /// them alter this replay.
        /// </summary>
        public List<string> ActionDataList => actionDataList;
        public bool IsPlayable() => IsReplayPlayable(version);

        public int SuddenDeathTick {
            get => suddenDeathTick;
            set => suddenDeathTick = value;
        }

        public int DrawTick {
            get => drawTick;
            set => drawTick = value;
        }

        public void SetCreationTime(long ticks) {
            creationTimestamp = ticks;
        }

        public void SetId(string id) {
            this.id = id;
        }

        public void SetVersion(string version) {
            this.version = version;
        }

        public void SetDuration(int endTick, float duration) {
            matchEndTick = endTick;
            matchDuration = duration;
        }

        public void SetArena(string arenaPath) {
            arenaAssetPath = arenaPath;
        }

        public void SetGameMode(int gameModeId) {
            this.gameModeId = gameModeId;
        }

        /// <summary>
        /// Copies the sequence, so later changes to the caller's list do not reach this replay.
        /// </summary>
        public void SetEmotes(IEnumerable<ReplayEmote> emotes) {
            this.emotes = new List<ReplayEmote>(emotes);
        }
        
        public void SetPlayers(IEnumerable<ReplayPlayerProfile> players) {
            participants = new List<ReplayPlayerProfile>(players);
        }
        
        /// <summary>
        /// Each action is serialized on its own with a new MatchActionSerializer and stored as its
        /// own Base64 string, keeping the list order.
        /// </summary>
        public void SetActions(List<IAction> actionList) {
            actionDataList = new List<string>();
            MatchActionSerializer serializer = new MatchActionSerializer();
            foreach (IAction action in actionList) {
                byte[] bytes = serializer.Serialize(action);
                actionDataList.Add(Convert.ToBase64String(bytes));
            }
        }
        
        /// <summary>
        /// Takes already-encoded strings as they are, without decoding them to check.
        /// </summary>
        public void SetActions(IEnumerable<string> actionList) {
            actionDataList = new List<string>(actionList);
        }
        
        /// <summary>
        /// Builds a new list of freshly decoded actions on every call, in stored order. Actions
        /// must have been set first, because actionDataList is null on a newly constructed object.
        /// </summary>
        public List<IAction> GetActions() {
            List<IAction> actions = new List<IAction>();
            MatchActionSerializer serializer = new MatchActionSerializer();
            foreach (string actionData in actionDataList) {
                byte[] bytes = Convert.FromBase64String(actionData);
                IAction action = serializer.DeserializeFromBytes(bytes);
                actions.Add(action);
            }
            return actions;
        }

        public List<ReplayPlayerProfile> GetPlayers() {
            return participants;
        }

        public List<ReplayEmote> Emotes => emotes;

        /// <summary>
        /// Orders replays ascending by creation ticks. other must not be null, because its field is
        /// read directly.
        /// </summary>
        public int CompareTo(MatchReplay other) {
            return creationTimestamp.CompareTo(other.creationTimestamp);
        }
    }
}
