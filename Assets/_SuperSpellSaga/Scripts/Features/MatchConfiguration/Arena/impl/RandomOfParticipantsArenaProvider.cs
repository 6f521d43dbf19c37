/*
 * Picks the arena of one match participant. It chooses the participant whose match randomizer has
 * the highest seed, then looks up that participant's profile area through MapProgressService and
 * returns the area's arena asset path.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Arena.impl
{
    using System.Collections.Generic;
    using _SuperSpellSaga.Scripts.Features.Common.api;
    using _SuperSpellSaga.Scripts.Features.LocalPlayer.Services;
    using _SuperSpellSaga.Scripts.Features.MatchArena.Models;
    using GameUtilities.Communication.Registries.impl;
    using UnityEngine;

    [CreateAssetMenu(fileName = "RandomOfParticipantsArenaProvider", menuName = "SuperSpellSaga/Arenas/Random arena of participants")]
    public class RandomOfParticipantsArenaProvider : AArenaProviderDefinition
    {
        public override string GetArenaAssetPath()
        {
            var playerModel = GlobalContext.GetModel<IPlayerModel>();
            var selectedPlayer = SelectPlayer(playerModel.GetPlayers());
            var areaId = selectedPlayer.PlayerProfile.AreaId;
            var mapProgressService = GlobalContext.GetService<MapProgressService>();
            var mapDefinition = mapProgressService.GetAreaDefinition(areaId);

            return mapDefinition.ArenaAssetPath;
        }

        /// <summary>
        /// Keeps the player with the largest seed after it is cast to int. Because the comparison
        /// is strict, the earlier player wins a tie: seeds 7, 12, 12 select the second player. With
        /// an empty list it returns null.
        /// </summary>
        private SuperSpellPlayer SelectPlayer(List<SuperSpellPlayer> players)
        {
            SuperSpellPlayer selectedPlayer = null;
            var currentSeed = -1f;
            var randomizerModel = GlobalContext.GetModel<IMatchRandomizeModel>();
            foreach(var player in players)
            {
                var randomizer = randomizerModel.GetRandomizer(player);
                var s = (int)randomizer.Seed;
                // The null check makes sure the first player is taken whatever its seed, so the
                // starting value of -1 never decides the result.
                if (selectedPlayer == null || s > currentSeed)
                {
                    selectedPlayer = player;
                    currentSeed = s;
                }
            }
            return selectedPlayer;
        }
    }
}
