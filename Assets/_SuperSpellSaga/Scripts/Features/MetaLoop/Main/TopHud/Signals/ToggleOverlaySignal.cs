using Assets._SuperSpellSaga.Scripts.UISystem.Dialogs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Signals
{
    /// <summary>
    /// Both flags are nullable so a dispatch can change only one overlay part; a null leaves that
    /// part as it is to the listener.
    /// </summary>
    public class ToggleOverlaySignal
        : Signal<bool?, bool?>
    {
        /// <summary>
        /// Dispatches the signal.
        /// </summary>
        /// <param name="indicator">
        /// Boolean flag to toggle the indicator.
        /// </param>
        /// <param name="blocker">
        /// Boolean flag to toggle the closeOnTap blocker.
        /// </param>
        public new void Dispatch(bool? indicator = null, bool? blocker = null)
        {
            base.Dispatch(indicator, blocker);
        }

        /// <summary>
        /// Adds the given listener to the signal.
        /// </summary>
        /// <param name="states">The listener for the overlay states.</param>
        public new void AddListener(
            System.Action<bool?, bool?> states)
        {
            base.AddListener(states);
        }
    }
}
