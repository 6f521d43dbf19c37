/*
 * Payload-free signal type: listeners receive no arguments when it is dispatched.
 */
#region

using UnityUtilities.Communication.Signals.impl;

#endregion

namespace Assets._SuperSpellSaga.Scripts.Features.Replays.Signals {
    public class ReplayLoadingFailedSignal : Signal {
    }
}
