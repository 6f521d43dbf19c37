/*
 * Payload-free signal; SSHMatch listens to it and calls StopGame on dispatch.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Game.Match.Signals {
    public class StopMatchSignal : Signal { }
}
