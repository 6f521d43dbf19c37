/*
 * Signal whose payload is a player and an ISpellPowerModifier. It shares that payload with its
 * Remove counterpart, so only the class type tells them apart.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.api;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Signals
{
    public class AddSpellPowerModifierSignal : Signal<SuperSpellPlayer, ISpellPowerModifier>
    {
    }
}
