/*
 * A signal whose single payload is an EMatchmakingStates value.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Components.Matchmaking.Signals {
	public class MatchmakingStateUpdatedSignal : Signal<EMatchmakingStates> { }
}
