/*
 * Signal carrying a SpellCastTargetVO and the SpellDefinition of the spell. Unlike the hit signal,
 * it does not carry a SpellCastVO.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Signals
{
    public class SpellMissedSignal : Signal<SpellCastTargetVO, SpellDefinition>
    {
    }
}
