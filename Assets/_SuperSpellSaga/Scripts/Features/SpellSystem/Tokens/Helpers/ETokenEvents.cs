/*
 * Token lifecycle events, numbered from 1 so the default 0 names none; later members count upward
 * to 10.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Helpers
{
    public enum ETokenEvents
    {
        Spawned = 1,
        EffectApplied,
        EffectStarted,
        EffectFinished,
        Destroyed,
        TimerReset,
        Consumed,
        AddedToSpellChain,
        RemovedFromSpellChain,
        UsedByEffect
    }
}
