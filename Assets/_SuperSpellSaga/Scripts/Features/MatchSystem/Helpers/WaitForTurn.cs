/*
 * Coroutine yield that keeps waiting while the match model's current turn is below the absolute
 * target turn, resuming on the first check at or after it.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers
{
    public class WaitForTurn : CustomYieldInstruction
    {
        private readonly ObscuredInt targetTurn;

        public WaitForTurn(ObscuredInt targetTurn)
        {
            this.targetTurn = targetTurn;
        }

        public override bool keepWaiting => GlobalContext.GetModel<IMatchStateModel>().CurrentTurn < targetTurn;
    }
}
