/*
 * Rebuilds the match model's per-player random generators from the players currently held by the
 * global player model, giving each player its own generator built from that player's id and seed.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Models;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchArena.Commands
{
    public class SetupMatchRandomizersCommand : ICommand
    {
        private readonly MatchRandomizeModel model;

        public SetupMatchRandomizersCommand(MatchRandomizeModel model)
        {
            this.model = model;
        }

        public void Execute()
        {
            IPlayerModel playerModel = GlobalContext.GetModel<IPlayerModel>();

            // Clearing first drops generators from any earlier run, so only players returned by
            // this call end up with one.
            model.PlayerRandomizers.Clear();
            foreach (SuperSpellPlayer matchPlayer in playerModel.GetPlayers())
            {
                // The generator is keyed by the player object and seeded from its MatchPlayerId as
                // text plus its Seed value.
                model.PlayerRandomizers.Add(matchPlayer, new RandomGenerator(matchPlayer.MatchPlayerId.ToString(), matchPlayer.Seed));
            }
        }
    }
}
