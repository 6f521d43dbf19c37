/*
 * Runs a clone of an inner effect several times on the same cast, spaced by match ticks, and
 * finishes only after every run it started has finished. Execute works out the run count and
 * starts the first run. Each StartRun schedules the next one through the match tick service before
 * running its own clone. OnRunFinished counts finished runs down. The fields castData, runsToStart
 * and runningCount hold that state between calls, so one instance can run only one cast at a time.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.DynamicRepeatCountModifier;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.EffectImpl
{
    /// <summary>
    /// Runs a fresh clone of an effect a number of times, intervalTicks match ticks apart; the
    /// first run starts at once. The count is the base count plus what the modifier (if any) adds
    /// for the cast. Finishes with success once every run has finished.
    /// </summary>
    public class RepeatedSpellEffect : ASpellEffect
    {
        private readonly ISpellEffect effect;
        private readonly ObscuredInt repeatCount;
        private readonly ObscuredInt intervalTicks;
        private readonly ADynamicRepeatCountDefinition repeatCountModifier;

        private SpellCastVO castData;
        /// <summary>
        /// Runs not yet started, counting the one about to start.
        /// </summary>
        private int runsToStart;
        /// <summary>
        /// Runs started but not yet finished.
        /// </summary>
        private int runningCount;

        public RepeatedSpellEffect(ISpellEffect effect, ObscuredInt repeatCount, ObscuredInt intervalTicks, ADynamicRepeatCountDefinition repeatCountModifier)
        {
            this.effect = effect;
            this.repeatCount = repeatCount;
            this.intervalTicks = intervalTicks;
            this.repeatCountModifier = repeatCountModifier;
        }

        public override void Execute(SpellCastVO castVo)
        {
            castData = castVo;
            // The modifier can raise or lower the base count. For example, a base of 3 with a
            // modifier of -1 gives 2 runs; with a modifier of -3 it gives 0, and the effect
            // finishes at once.
            runsToStart = repeatCount;
            if (repeatCountModifier != null)
            {
                runsToStart += repeatCountModifier.GetRepeatCountModifier(castVo);
            }
            runningCount = 0;

            if (runsToStart <= 0)
            {
                FinishExecution(DefaultSpellEffectResult.Success);
                return;
            }

            // The first run starts at once; later runs come through DelayCall.
            StartRun();
        }

        private void StartRun()
        {
            runsToStart--;
            runningCount++;

            // The next run is scheduled before this run executes, so the interval counts from
            // start to start and does not wait for a run to finish.
            if (runsToStart > 0)
            {
                GlobalContext.GetService<MatchTickService>().DelayCall(intervalTicks, StartRun);
            }

            // Each run gets its own clone, so runs that overlap do not share the inner effect's
            // state.
            ISpellEffect run = effect.Clone();
            // Subscribed before Execute, so an inner effect that finishes inside Execute is still
            // counted.
            run.ExecutionFinishedSignal.AddListenerOnce(OnRunFinished);
            run.Execute(castData);
        }

        private void OnRunFinished(ISpellEffectResult result)
        {
            runningCount--;
            // Both counters must be at zero. If a run finishes while later runs are still
            // scheduled, runsToStart is above zero and the effect keeps waiting. The results of
            // the runs are ignored, and the effect always ends with success.
            if (runningCount <= 0 && runsToStart <= 0)
            {
                FinishExecution(DefaultSpellEffectResult.Success);
            }
        }

        public override ISpellEffect Clone()
        {
            // The inner effect is cloned, but the modifier definition is shared; castData and the
            // counters start fresh on the clone.
            return new RepeatedSpellEffect(effect.Clone(), repeatCount, intervalTicks, repeatCountModifier);
        }
    }
}
