using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals {
    /// <summary>
    /// Carries damage that a shield blocked, wholly or in part.
    /// </summary>
    public class SpellBlockedSignal:Signal<DamageBlockVO> {
    }
}
