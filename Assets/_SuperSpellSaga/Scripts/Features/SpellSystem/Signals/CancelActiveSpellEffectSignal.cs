using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.ActiveSpells.Helpers;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals {
    /// <summary>
    /// Asks to cancel the active spell of the player named in the break data.
    /// </summary>
    public class CancelActiveSpellEffectSignal:Signal<SpellBreakVO> {
    }
}
