/*
 * Signal whose payload is a player and an AWaveCardCountModifier. Its payload matches the Add
 * signal's, so only the class type tells them apart.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.WaveCardCountModifiers;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Signals
{
    public class RemoveWaveCardCountModifierSignal : Signal<SuperSpellPlayer, AWaveCardCountModifier>
    {
    }
}
