using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Signals
{
    /// <summary>
    /// Unregisters a token from being updated
    /// </summary>
    /// <inheritdoc />
    public class UnregisterTokenSignal : Signal<TokenEntryAttachment>
    {
    }
}
