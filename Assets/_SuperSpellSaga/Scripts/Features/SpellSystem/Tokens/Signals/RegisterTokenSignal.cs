using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Signals
{
    /// <summary>
    /// Registers a token to be updated
    /// </summary>
    /// <inheritdoc />
    public class RegisterTokenSignal : Signal<TokenEntryAttachment>
    {
    }
}
