using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals {
    /// <summary>
    /// Carries an active spell that ran until its end tick.
    /// </summary>
    public class ActiveSpellEffectTimedOutSignal:Signal<ActiveSpell> {
    }
}
