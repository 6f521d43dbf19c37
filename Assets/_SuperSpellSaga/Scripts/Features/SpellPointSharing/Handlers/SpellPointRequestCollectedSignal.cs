/*
 * Declares a signal whose dispatch carries a SpellVO and a Reward; it adds nothing to the base
 * Signal.
 */
using UnityUtilities.Communication.Signals.impl;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellPointSharing.Handlers
{
    public class SpellPointRequestCollectedSignal : Signal<SpellVO, Reward>
    {
    }
}
