using Assets._SuperSpellSaga.Scripts.Features.Tutorial.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals
{
    /// <summary>
    /// Show a grid path animation
    /// </summary>
    public class ShowGridPathSignal : Signal<GridPathAnimationVO>{}
}
