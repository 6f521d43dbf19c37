using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals {
    /// <summary>
    /// Asks to make an active spell the caster's active spell.
    /// </summary>
    public class SetActiveSpellEffectSignal:Signal<ActiveSpell> {
    }
}
