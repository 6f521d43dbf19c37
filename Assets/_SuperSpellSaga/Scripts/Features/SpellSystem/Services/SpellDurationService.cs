/*
 * Looks up tick counts in the injected duration tables, one table for each kind of duration. Each
 * method indexes its table by the given enum value and returns what it finds, without any
 * calculation of its own.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Helpers;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Services.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Services
{
    /// <summary>
    /// Turns cast speeds, execution speeds, active effect durations and token life times into match ticks, as the
    /// duration tables give them.
    /// </summary>
    public class SpellDurationService : IService
    {
        /// <summary>
        /// Every lookup reads this same definitions object, so changing a table's entries changes
        /// the durations the service returns.
        /// </summary>
        private readonly SpellDurationDefinitions definitions;

        public SpellDurationService(SpellDurationDefinitions definitions)
        {
            this.definitions = definitions;
        }

        public ObscuredInt GetCastTicks(ECastSpeeds castSpeed)
        {
            return definitions.CastSpeeds[castSpeed];
        }

        public ObscuredInt GetExecutionTicks(ESpellExecutionSpeeds executionSpeed)
        {
            return definitions.ExecutionSpeeds[executionSpeed];
        }

        public ObscuredInt GetStatusEffectTicks(EActiveSpellEffectDurations duration)
        {
            return definitions.StatusEffectDurations[duration];
        }

        public ObscuredInt GetTokenLifeTimeTicks(ETokenLifeTimes lifeTime)
        {
            return definitions.TokenLifeTimes[lifeTime];
        }
    }
}
