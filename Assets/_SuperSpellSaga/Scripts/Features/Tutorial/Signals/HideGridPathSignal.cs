using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals
{
    /// <summary>
    /// Hide animated grid path
    /// </summary>
    public class HideGridPathSignal : Signal{}
}
