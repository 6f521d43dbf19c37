/*
 * Represents one finished match: its id, replay version, match type, start time, both players and
 * an optional replay. Update turns a backend record into this form. It parses enum names, derives
 * the start time and gives each player a result. A replay is loaded only when the version matches.
 * The nested Serializer stores everything except the replay in a fixed binary order.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using Assets._SuperSpellSaga.Scripts.Features.Replays;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using UnityUtilities.Persistence.Serializers.api;
using UnityUtilities.Persistence.Serializers.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs
{
    public class MatchData
    {
        /// <summary>
        /// Backend outcome as seen from the match, which Update turns into a result for each
        /// player.
        /// </summary>
        public enum EMatchInfoResults
        {
            Draw = 0,
            PlayerOne = 1,
            PlayerTwo = 2,
            Cancelled = 3
        }

        public string Id { get; set; }
        public string Version { get; set; }
        public EMatchTypes MatchType { get; set; }
        public DateTime StartTimeUTC { get; set; }
        public List<MatchPlayerData> Players { get; set; }
        public MatchReplay Replay { get; set; }

        public int PlayerCount => Players.Count;

        public MatchData()
        {
            Players = new List<MatchPlayerData>();
        }

        public MatchData(BackendMatch data)
        {
            Players = new List<MatchPlayerData>();

            Update(data);
        }

        /// <summary>
        /// Ordinal comparison, so the version string must match exactly, including case.
        /// </summary>
        public bool IsVersionSupported()
        {
            return string.Equals(Version, GameVersion.ReplayVersion, StringComparison.Ordinal);
        }

        public bool HasPlayableReplay()
        {
            return Replay != null && Replay.IsPlayable();
        }

        /// <summary>
        /// Enum.Parse throws ArgumentException for a matchType or matchResult string that names no
        /// member. The start time is the current time minus timeSince in milliseconds; for example,
        /// 60000 gives a start one minute before the call.
        /// </summary>
        public void Update(BackendMatch data)
        {
            Id = data.id;
            Version = data.version;
            MatchType = (EMatchTypes) Enum.Parse(typeof(EMatchTypes), data.matchType);
            StartTimeUTC = DateTime.UtcNow - TimeSpan.FromMilliseconds(data.timeSince);

            var result = (EMatchInfoResults) Enum.Parse(typeof(EMatchInfoResults), data.matchResult);

            // Players always ends with playerOne at index 0 and playerTwo at index 1.
            Players.Clear();
            // PlayerOne gives this player Victory and PlayerTwo gives Defeat. Draw gives Draw, and
            // Cancelled counts as Defeat for both players.
            Players.Add(new MatchPlayerData(data.playerOne,
                                            result switch
                                            {
                                                EMatchInfoResults.PlayerOne => EMatchResults.Victory,
                                                EMatchInfoResults.PlayerTwo => EMatchResults.Defeat,
                                                EMatchInfoResults.Draw => EMatchResults.Draw,
                                                EMatchInfoResults.Cancelled => EMatchResults.Defeat,
                                                _ => EMatchResults.Victory
                                            }));

            Players.Add(new MatchPlayerData(data.playerTwo, result switch
            {
                EMatchInfoResults.PlayerOne => EMatchResults.Defeat,
                EMatchInfoResults.PlayerTwo => EMatchResults.Victory,
                EMatchInfoResults.Draw => EMatchResults.Draw,
                EMatchInfoResults.Cancelled => EMatchResults.Defeat,
                _ => EMatchResults.Victory
            }));

            // The replay is parsed only when the version matches and the backend sent a non-empty
            // replay string. The match id is then copied into the replay.
            if (IsVersionSupported() && !string.IsNullOrEmpty(data.replay))
            {
                Replay = MatchReplay.Deserialize(data.replay);
                Replay.SetId(Id);
            }
        }

        /// <summary>
        /// Compares tags with string.Equals and returns the first player whose tag matches, or
        /// null.
        /// </summary>
        public MatchPlayerData GetPlayer(string playerTag)
        {
            foreach (MatchPlayerData playerData in Players)
            {
                if (string.Equals(playerTag, playerData.PlayerTag))
                {
                    return playerData;
                }
            }

            return null;
        }

        #region Serializer

        /// <summary>
        /// Writes the fields in a fixed order that Deserialize must read back in the same order.
        /// Replay is not written, so a deserialized match has a null Replay.
        /// </summary>
        public class Serializer : ISerializer<MatchData>
        {
            private readonly IEnumerableSerializer<MatchPlayerData> playerSerializer;

            public Serializer()
            {
                playerSerializer = new IEnumerableSerializer<MatchPlayerData>(new MatchPlayerData.Serializer());
            }

            /// <summary>
            /// BinaryWriter.Write(string) throws ArgumentNullException, so Id and Version must be
            /// non-null. The start time is stored as raw ticks.
            /// </summary>
            public void Serialize(System.IO.BinaryWriter writer, MatchData value)
            {
                writer.Write(value.Id);
                writer.Write(value.Version);
                writer.Write((int) value.MatchType);
                writer.Write(value.StartTimeUTC.Ticks);
                playerSerializer.Serialize(writer, value.Players);
            }

            public MatchData Deserialize(System.IO.BinaryReader reader)
            {
                var matchData = new MatchData
                                {
                                    Id = reader.ReadString(),
                                    Version = reader.ReadString(),
                                    MatchType = (EMatchTypes)reader.ReadInt32(),
                                    StartTimeUTC = new DateTime(reader.ReadInt64()),
                                };

                matchData.Players.AddRange(playerSerializer.Deserialize(reader));

                return matchData;
            }
        }

        #endregion
    }
}
