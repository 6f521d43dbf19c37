/*
 * Signal type carrying a DamageResult payload, with nothing added to its generic base.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Signals
{
    public class HealDamagedPlayerSignal : Signal<DamageResult>
    {

    }
}
