using CodeStage.AntiCheat.ObscuredTypes;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Signals
{
    /// <inheritdoc />
    /// <summary>
    /// Disables updating for tokens. May be useful if an effect or something is being played out and tokens should halt environmental actions
    /// </summary>
    public class SetTokenUpdateEnabledSignal : Signal<object, ObscuredBool>
    {
    }
}
