/*
 * Declares a signal whose dispatches carry two string arguments.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals
{
    public class PlayerNameUpdatedSignal : Signal<string, string>
    {
        
    }
}
