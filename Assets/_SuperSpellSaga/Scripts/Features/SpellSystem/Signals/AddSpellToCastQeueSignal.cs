using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals {
    /// <summary>
    /// Carries a new cast that joins the end of its caster's cast queue.
    /// </summary>
    public class AddSpellToCastQeueSignal:Signal<SpellCastVO> {
    }
}
