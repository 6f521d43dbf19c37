using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Signals
{
    /// <summary>
    /// Resets a token's timer
    /// </summary>
    /// <inheritdoc />
    public class ResetTokenTimerSignal : Signal<TokenEntryAttachment>
    {
    }
}
