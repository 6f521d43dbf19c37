using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals {
    /// <summary>
    /// Carries the player whose cast queue changed.
    /// </summary>
    public class PlayerCastQueueUpdatedSignal:Signal<SuperSpellPlayer> {
    }
}
