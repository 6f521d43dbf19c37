using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Services;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Services
{
    /// <summary>
    /// Tells when player actions can run.
    /// </summary>
    public class MatchActionService : IService
    {
        /// <summary>
        /// The earliest turn a new action may be scheduled for: the next lock-step turn, as
        /// actions for earlier turns are refused.
        /// </summary>
        public ObscuredInt GetNextPossibleExecutionTurn()
        {
            return GlobalContext.GetService<MatchTurnService>().GetNextLockStepTurn();
        }
    }
}
