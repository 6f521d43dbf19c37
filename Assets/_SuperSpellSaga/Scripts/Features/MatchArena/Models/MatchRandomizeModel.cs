/*
 * Keeps one RandomGenerator per match player, created on first request and reused after that, so
 * each player's random sequence continues across calls instead of restarting.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Helpers;
using GameUtilities.Communication.Models.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchArena.Models
{
    public class MatchRandomizeModel : IMatchRandomizeModel, IModel
    {
        public readonly Dictionary<SuperSpellPlayer, RandomGenerator> PlayerRandomizers;

        public MatchRandomizeModel()
        {
            // Keys are compared with SuperSpellPlayerComparer instead of the player type's default
            // equality.
            PlayerRandomizers = new Dictionary<SuperSpellPlayer, RandomGenerator>(SuperSpellPlayerComparer.Instance);
        }

        public RandomGenerator GetRandomizer(SuperSpellPlayer player)
        {
            if (!PlayerRandomizers.TryGetValue(player, out var randomGenerator))
            {
                // The new generator is seeded from the player's MatchPlayerId as text and the
                // player's Seed.
                randomGenerator = new RandomGenerator(player.MatchPlayerId.ToString(), player.Seed);
                PlayerRandomizers.Add(player, randomGenerator);
            }

            return randomGenerator;
        }
    }
}
