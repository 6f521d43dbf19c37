using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals {
    /// <summary>
    /// Carries a cast that has left the cast queue after its casting time.
    /// </summary>
    public class SpellCastFinishedSignal:Signal<SpellCastVO> {
    }
}
