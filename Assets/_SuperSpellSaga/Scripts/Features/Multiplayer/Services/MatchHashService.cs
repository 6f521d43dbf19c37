/*
 * Computes a match checksum by adding numbers together. It starts from the current tick, and for
 * each player adds that player's stats, randomizer usage count and a hash of that player's grid. A
 * grid hash sums per-entry values built from entry ID, mana type ID, squared coordinates and a
 * fixed code for the attachment type. Because all parts are added, the order of players and grid
 * entries does not affect the result.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Services
{
    public class MatchHashService : IService
    {
        /// <summary>
        /// Fixed codes per attachment type; any type not listed adds -1 and logs a warning.
        /// </summary>
        private static readonly Dictionary<Type, long> typeHashCodes = new Dictionary<Type, long>
        {
            {typeof(SpellEntryAttachment), 1},
            {typeof(ManaEntryAttachment), 2},
            {typeof(GridSystem.Scrolls.impl.TokenEntryAttachment), 3}
        };

        public ObscuredLong GetGameHash()
        {
            ObscuredLong matchStateHashCode = 0;
            var iteration = GlobalContext.GetModel<IMatchStateModel>().CurrentTick;

            // matchStateHashCode stays 0, so the result is the tick plus the players hash.
            // Example: tick 12 and players hash 500 give 512.
            return (ObscuredLong) ((ObscuredLong) ((long) matchStateHashCode + iteration) + GetPlayersHash());
        }

        public ObscuredLong GetGridHash(IGameGrid grid)
        {
            var gridHash = 0L;

            foreach (var entry in grid.GetEntries())
                gridHash += GetGridEntryHash(entry);

            return gridHash;
        }

        public ObscuredLong GetGridEntryHash(IGridEntry entry)
        {
            // Example: ID 5, mana ID 2, coordinates (3, 1) and a SpellEntryAttachment give 5 + 2 +
            // 9 + 16 + 1 = 33. Weighting Y by 16 makes (3, 1) and (1, 3) differ, at 25 versus 145.
            return (ObscuredLong) ((long) (ObscuredInt) entry.Id
                 + (long) (ObscuredInt) entry.Attachment.ManaType.Id
                 + entry.Coordinates.X * entry.Coordinates.X
                 + entry.Coordinates.Y * entry.Coordinates.Y * 16
                 + GetTypeHash(entry.Attachment.GetType()));
        }

        public ObscuredLong GetPlayersHash()
        {
            ObscuredLong playersTotalHashCode = 0;

            var playerModel = GlobalContext.GetModel<IPlayerModel>();
            var players = playerModel.GetPlayers();
            var gridModel = GlobalContext.GetModel<IGridModel>();

            foreach (var player in players)
            {
                playersTotalHashCode += GetPlayerHash(player);
                // The grid is looked up per player, so each player's own grid adds into the total
                // once.
                playersTotalHashCode += GetGridHash(gridModel.GetGrid(player));
            }

            return playersTotalHashCode;
        }

        public ObscuredLong GetPlayerHash(SuperSpellPlayer player)
        {
            ObscuredLong playerHashCode = 0;

            // Example: seed 100, level 3, XP 40, max hit points 30 and hit points 25 add 198.
            playerHashCode += (ObscuredLong) (0L
                                              + (ObscuredInt) player.Seed //Seed of turn rng
                                              + (ObscuredInt) player.Level //Player Level
                                              + (ObscuredInt) player.XP //Experience
                                              + (ObscuredInt) player.MaxHitpoints
                                              + (ObscuredInt) player.Hitpoints);

            // Adds this player's randomizer UsageCount, plus 1 if the player is killed. A
            // different usage count or kill state therefore changes the hash.
            playerHashCode +=
                (ObscuredLong) (0L
                                + GlobalContext
                                    .GetModel<IMatchRandomizeModel>()
                                    .GetRandomizer(player).UsageCount
                                + (player.IsKilled ? 1 : 0)); //IsKilled flag

            return playerHashCode;
        }

        private long GetTypeHash(Type type)
        {
            // Lookup uses the exact runtime type, so a subclass of a listed type is not found and
            // counts as -1.
            if (!typeHashCodes.TryGetValue(type, out var hashCode))
            {
                Debug.LogWarning($"[{nameof(MatchHashService)}] Failed to get hash of type '{type}'!");
                hashCode = -1;
            }

            return hashCode;
        }
    }
}
