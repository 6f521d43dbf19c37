/*
 * While registered, counts each match tick signal and compares the count with the current tick in
 * the match state model. A tick violation is reported when the model is ahead. Both counters use
 * obscured integers from the anti-cheat library.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Cheating.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Cheating.Observers
{
    // Checks that the recorded ticks keep up with the match tick (i.e. no skipping)
    public class MatchTickObserver : BaseMatchObserver
    {
        private ObscuredInt recordedTicks;

        protected override void Register()
        {
            // The count is reset on each registration, so a new match starts from zero.
            recordedTicks = 0;
            GlobalContext.GetSignal<MatchTickSignal>().AddListener(OnTick);
        }

        protected override void Unregister()
        {
            GlobalContext.GetSignal<MatchTickSignal>().RemoveListener(OnTick);
        }

        private void OnTick()
        {
            // The count is resynced to the model's tick after every check, so a gap is reported
            // once and not on every later tick. E.g. count 4 and model tick 7: the count rises to
            // 5, 5 < 7 reports a violation, and the count becomes 7.
            recordedTicks++;

            ObscuredInt serverTick = GlobalContext.GetModel<IMatchStateModel>().CurrentTick;
            if (recordedTicks < serverTick)
            {
                ReportViolation(new MatchViolation(EViolationTypes.Tick));
            }

            recordedTicks = serverTick;
        }
    }
}
