using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Signals
{
    /// <summary>
    /// Signal dispatched by update status in <see cref="Models.TokenModel"/> is changed. i.e. from modded or unmodded
    /// </summary>
    /// <inheritdoc />
    public class TokenUpdateChangedSignal : Signal
    {
    }
}
