/*
 * Declares an empty signal type whose listeners receive one DamageResult payload.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals
{
    using SpellSystem.VOs;
    using UnityUtilities.Communication.Signals.impl;

    public class PlayerReceivedDamageSignal : Signal<DamageResult>
    {
    }
}
