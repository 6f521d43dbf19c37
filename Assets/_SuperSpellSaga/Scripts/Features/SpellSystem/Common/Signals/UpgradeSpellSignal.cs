/*
 * Signal carrying the SpellVO. It has the same payload type as SpellUpgradeFinishedSignal.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Signals
{
    public class UpgradeSpellSignal : Signal<SpellVO>
    {
    }
}
