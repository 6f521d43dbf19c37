/*
 * Signal carrying a single SpellCastVO. It has the same payload type as SpellCastModifiedSignal.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Signals
{
    public class SpellCastEnqueuedSignal : Signal<SpellCastVO>
    {
    }
}
