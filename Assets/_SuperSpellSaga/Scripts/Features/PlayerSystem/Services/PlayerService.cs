/*
 * Queries and fills the player model: finds a player's index, opponents and the local player, and
 * adds players. AddPlayer keeps the model's LocalPlayer property in step with the list.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Models.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Services.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services
{
    public class PlayerService : AModelService<PlayerModel, IPlayerModel>
    {
        public PlayerService(PlayerModel playerModel) : base(playerModel)
        {
        }

        public ObscuredInt GetPlayerIndex(SuperSpellPlayer player)
        {
            // Returns -1 when the player is not in the list.
            return model.PlayerList.IndexOf(player);
        }

        /// <summary>
        /// Returns the first player whose local flag differs from the given player's flag, or null
        /// when every player shares that flag.
        /// </summary>
        public SuperSpellPlayer GetOpponent(SuperSpellPlayer player)
        {
            foreach (SuperSpellPlayer p in model.GetPlayers())
            {
                if (p.IsLocalPlayer != player.IsLocalPlayer)
                {
                    return p;
                }
            }

            return null;
        }

        public SuperSpellPlayer GetLocalPlayer()
        {
            return model.GetLocalPlayer();
        }

        public SuperSpellPlayer GetOpponentOfLocalPlayer()
        {
            foreach (SuperSpellPlayer p in model.GetPlayers())
            {
                if (!p.IsLocalPlayer)
                {
                    return p;
                }
            }

            return null;
        }

        /// <summary>
        /// Evaluated lazily, so players added before enumeration are included; only the caster is
        /// skipped.
        /// </summary>
        public IEnumerable<SuperSpellPlayer> GetOpponents(SuperSpellPlayer caster)
        {
            foreach (SuperSpellPlayer p in model.GetPlayers())
            {
                if (p != caster)
                {
                    yield return p;
                }
            }
        }

        public void AddPlayer(SuperSpellPlayer newPlayer)
        {
            model.PlayerList.Add(newPlayer);
            // If several local players are added, the last one becomes LocalPlayer, while
            // GetLocalPlayer still returns the first.
            if (newPlayer.IsLocalPlayer)
            {
                model.LocalPlayer = newPlayer;
            }
        }
    }
}
