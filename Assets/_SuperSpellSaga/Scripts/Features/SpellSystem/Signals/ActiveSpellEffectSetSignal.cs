using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals {
    /// <summary>
    /// Carries an active spell that has just been set and activated.
    /// </summary>
    public class ActiveSpellEffectSetSignal:Signal<ActiveSpell> {
    }
}
