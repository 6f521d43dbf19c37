/*
 * Coroutine yield that resumes once the match model's current tick reaches the absolute target
 * tick. A target already reached or passed resumes at once.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers
{
    public class WaitForTick : CustomYieldInstruction
    {
        private readonly ObscuredInt targetTick;

        public WaitForTick(ObscuredInt targetTick)
        {
            this.targetTick = targetTick;
        }

        public override bool keepWaiting => GlobalContext.GetModel<IMatchStateModel>().CurrentTick < targetTick;
    }
}
