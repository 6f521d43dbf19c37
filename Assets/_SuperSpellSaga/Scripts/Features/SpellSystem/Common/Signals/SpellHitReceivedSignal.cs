/*
 * Signal carrying a bool flag together with the SpellCastVO it refers to.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Signals
{
    public class SpellHitReceivedSignal : Signal<bool, SpellCastVO>
    {
    }
}
