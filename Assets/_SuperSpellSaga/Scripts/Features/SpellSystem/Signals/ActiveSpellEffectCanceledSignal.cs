using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals {
    /// <summary>
    /// Carries an active spell that was cancelled before its end.
    /// </summary>
    public class ActiveSpellEffectCanceledSignal:Signal<ActiveSpell> {
    }
}
