using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Signals
{
    /// <summary>
    /// Signal to hide the top hud banderole.
    /// </summary>
    public class HideBanderoleSignal : Signal
    {
    }
}
