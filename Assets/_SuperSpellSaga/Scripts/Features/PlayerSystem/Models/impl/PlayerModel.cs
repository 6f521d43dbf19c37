/*
 * Holds the players of a match in a list that PlayerService fills, with lookups by local flag and
 * match player id and a maximum-hitpoints query.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using GameUtilities.Communication.Models.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Models.impl
{
    public class PlayerModel : AModel, IPlayerModel
    {
        /// <summary>
        /// Mutated directly by PlayerService.AddPlayer.
        /// </summary>
        public readonly List<SuperSpellPlayer> PlayerList;

        public int PlayerCount
        {
            get
            {
                return PlayerList.Count;
            }
        }

        /// <summary>
        /// Set by PlayerService.AddPlayer, separately from GetLocalPlayer, which scans the list.
        /// </summary>
        public SuperSpellPlayer LocalPlayer
        {
            get;
            set;
        }

        public PlayerModel()
        {
            PlayerList = new List<SuperSpellPlayer>();
        }

        public SuperSpellPlayer GetLocalPlayer()
        {
            // Returns the first local player in the list, or null when there is none.
            return PlayerList.Find(player => player.IsLocalPlayer);
        }

        public void GetPlayers(ICollection<SuperSpellPlayer> container)
        {
            // The container is cleared first, so it ends up holding exactly the model's players.
            container.Clear();
            foreach (SuperSpellPlayer player in PlayerList)
            {
                container.Add(player);
            }
        }

        public List<SuperSpellPlayer> GetPlayers()
        {
            // Returns the live list, so changes made by callers affect the model.
            return PlayerList;
        }

        public ObscuredInt GetMaxHitpointsFromAllPlayers()
        {
            // Starting from 0 makes an empty list return 0.
            ObscuredInt maxHitpoints = 0;
            foreach (SuperSpellPlayer player in PlayerList)
            {
                maxHitpoints = Mathf.Max(maxHitpoints, player.MaxHitpoints);
            }
            return maxHitpoints;
        }

        public SuperSpellPlayer GetPlayer(int matchPlayerId)
        {
            foreach (SuperSpellPlayer player in PlayerList)
            {
                // Linear scan returning the first match, or null when the id is unknown.
                if (player.MatchPlayerId == matchPlayerId)
                {
                    return player;
                }
            }
            return null;
        }
    }
}
