/*
 * Service facade over the arena's ArenaProjector: it exposes the projector and resolves a player
 * to that player's character projector, or to that projector's world position.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Views;
using GameUtilities.Communication.Services.api;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchArena.Services
{
    public class MatchArenaService : IService
    {
        private readonly ArenaProjector arenaProjector;
        public ArenaProjector ArenaProjector
        {
            get { return arenaProjector; }
        }

        public MatchArenaService(ArenaProjector projector)
        {
            arenaProjector = projector;
        }

        /// <summary>
        /// Returns the position of the character projector object's transform, as found through the
        /// arena projector.
        /// </summary>
        public Vector3 GetPlayerPosition(SuperSpellPlayer player)
        {
            var playerCharacterProjector = GetCharacterProjector(player);
            return playerCharacterProjector.transform.position;
        }
        
        public ArenaCharacterProjector GetCharacterProjector(SuperSpellPlayer player)
        {
            return arenaProjector.GetCharacterProjector(player);
        }
    }
}
