using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals {
    /// <summary>
    /// Carries a locked-in spell chain to turn into a cast.
    /// </summary>
    public class CreateSpellSignal:Signal<ISpellChain> {
    }
}
