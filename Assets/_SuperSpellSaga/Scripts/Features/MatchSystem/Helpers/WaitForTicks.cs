/*
 * Coroutine yield that waits a relative number of ticks. The target is fixed at construction as
 * the current tick plus the count, so from tick 10, waiting 3 resumes when the tick reaches 13. A
 * count of zero or less resumes immediately.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers
{
    public class WaitForTicks : CustomYieldInstruction
    {
        private readonly ObscuredInt targetTick;

        public WaitForTicks(ObscuredInt waitTicks)
        {
            targetTick = GlobalContext.GetModel<IMatchStateModel>().CurrentTick + waitTicks;
        }

        public override bool keepWaiting => GlobalContext.GetModel<IMatchStateModel>()
                                                         .CurrentTick < targetTick;
    }
}
