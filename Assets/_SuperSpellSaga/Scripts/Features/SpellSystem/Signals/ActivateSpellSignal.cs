using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals {
    /// <summary>
    /// Carries a cast whose casting time is over, so its spell fires.
    /// </summary>
    public class ActivateSpellSignal:Signal<SpellCastVO> {
    }
}
