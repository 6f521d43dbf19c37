/*
 * Signal whose payload is a player and a ChargeBarModifier. It shares that payload with its Remove
 * counterpart, so only the class type tells them apart.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.SpellChargeModifiers;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Signals
{
    public class AddChargeBarModifierSignal : Signal<SuperSpellPlayer, ChargeBarModifier>
    {
    }
}
