/*
 * Describes a two-player friend match room for Photon. The constructor stores the game mode, the
 * host's profile tag and, when there is exactly one friend, the challenged friend's tag as three
 * room properties. CreateRoomOptions builds the room from these properties and lists the three
 * keys for the lobby. CreateSqlQuery builds the lobby filter that a joining player uses to find a
 * friend's room, and UpdateProperties reads the same keys back from received properties.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Common.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Helper;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using ExitGames.Client.Photon;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Network.ConnectionProvider;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer
{
    public class FriendlyMatchRoomInfo : AbstractRoomInfo
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(FriendlyMatchRoomInfo));

        private readonly List<string> friends;

        private readonly PhotonProperty<int> gameModeId = new PhotonProperty<int>("C0", Int32.MinValue);

        private readonly PhotonProperty<string> hostTag = new PhotonProperty<string>("C1", string.Empty);
        private readonly PhotonProperty<string> challengedFriendTag = new PhotonProperty<string>("C2", string.Empty);

        public FriendlyMatchRoomInfo(IGameMode gameMode, string publicProfileTag, List<string> friends)
        {
            this.gameModeId.UpdateValue((int) gameMode.Id);
            this.hostTag.UpdateValue(publicProfileTag);
            this.friends = friends;

            // Only a single friend pins the room to that friend; with none or several friends the
            // tag stays empty, which the query treats as a room open to any friend.
            if (friends != null && friends.Count == 1)
            {
                this.challengedFriendTag.UpdateValue(friends[0]);
            }
        }

        public string HostTag
        {
            get => (string) hostTag;
            set => hostTag.UpdateValue(value);
        }

        public override void UpdateProperties(Hashtable properties)
        {
            gameModeId.ParseFromProperties(properties);
            hostTag.ParseFromProperties(properties);
            challengedFriendTag.ParseFromProperties(properties);
        }

        public override Hashtable CreateProperties(bool forceUpdate)
        {
            var properties = new Hashtable();

            gameModeId.ApplyToProperties(properties, forceUpdate);
            hostTag.ApplyToProperties(properties, forceUpdate);
            challengedFriendTag.ApplyToProperties(properties, forceUpdate);
            // Stage, service endpoint, decrypted API key and app version are written on every call
            // whatever forceUpdate is, and are not listed for the lobby.
            AwsConnectionInfo awsConnectionInfo = GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<AwsConnectionInfo>();
            properties["stage"] = awsConnectionInfo.Stage;
            
            AwsServiceInfo awsServiceInfo = awsConnectionInfo.GetServiceInfo("match");
            properties["url"] = awsServiceInfo.Endpoint;
            properties["apiKey"] = awsServiceInfo.ApiKey.GetDecrypted();
            properties["version"] = Application.version;

            return properties;
        }

        public override RoomOptions CreateRoomOptions()
        {
            // Photon TTLs are in milliseconds: a dropped player keeps the slot for 3 s and an
            // empty room lives for 10 s. A lobby SQL filter can only use keys listed in
            // CustomRoomPropertiesForLobby, so the three keys used by CreateSqlQuery must stay
            // listed here.
            return new RoomOptions
            {
                MaxPlayers = 2,
                PlayerTtl = 3000,
                EmptyRoomTtl = 10000,
                Plugins = new[]
                {
                    "FriendMatchPlugin"
                },
                CustomRoomPropertiesForLobby = new string[]
                {
                    gameModeId.Key,
                    hostTag.Key,
                    challengedFriendTag.Key
                },
                CustomRoomProperties = CreateProperties(true)
            };
        }

        public override string CreateSqlQuery(int attempt)
        {
            string playerTag = GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<IGameState>().User.PlayerTag;
            string possibleFriendTags = null;
            if (friends != null)
            {
                // Each attempt checks a window of at most ten friends and rotates through the
                // list. With 25 friends, attempt 2 gives offset 20 and indices 20–24, then wraps
                // to 0–4. An empty list gives limit 0, so the modulo below never runs with a zero
                // count.
                int limit = Mathf.Min(friends.Count, 10);
                int offset = attempt * limit;

                for (int i = 0; i < limit; ++i)
                {
                    int index = (offset + i) % friends.Count;
                    string friendTag = friends[index];
                    // The player's own tag is skipped, so a window can yield fewer tags than
                    // limit.
                    if (friendTag == playerTag)
                    {
                        continue;
                    }

                    if (possibleFriendTags == null)
                    {
                        possibleFriendTags = ""; 
                    }
                    else
                    {
                        possibleFriendTags += ", ";
                    }

                    possibleFriendTags += $"'{EscapeSqlValue(friendTag)}'";
                }
            }
            // When no tag is usable the list becomes '', which keeps the IN clause valid.
            if (possibleFriendTags == null)
            {
                possibleFriendTags = "''";
            }

            // Matches rooms of the same mode whose host is one of the windowed friends and which
            // are either open or challenge this instance's host tag; the int mode id goes in
            // unquoted.
            return $"{gameModeId.Key} = {gameModeId.Value} AND {hostTag.Key} IN ({possibleFriendTags}) AND ({challengedFriendTag.Key} = '' OR {challengedFriendTag.Key} = '{EscapeSqlValue(hostTag.Value)}')";
        }

        /// <summary>
        /// Doubles single quotes, so ab'c becomes ab''c inside a literal; null stays null and
        /// interpolates as empty.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
