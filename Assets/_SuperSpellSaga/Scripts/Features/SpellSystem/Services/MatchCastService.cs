/*
 * Works out the turn a player's next spell can be cast: the current turn from the global match
 * state plus the number of spells in that player's queue.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Models;
using GameUtilities.Communication.Registries;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Services
{
    public class MatchCastService : IService
    {
        private readonly MatchCastModel model;

        public MatchCastService(MatchCastModel model)
        {
            this.model = model;
        }

        public int GetNextAvailableCastTurn(SuperSpellPlayer player)
        {
            ObscuredInt currentTurn = GlobalContext.GetModel<IMatchStateModel>().CurrentTurn;

            var spellQueue = model.GetSpellQueue(player);
            // For example, turn 5 with 2 queued spells gives 7, and an empty queue gives the
            // current turn.
            return currentTurn + spellQueue.SpellsInQueue;
        }
    }
}
