/*
 * Payload-free signal type; its class body adds nothing to Signal.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Core.Signals {
	public class BackButtonPressedSignal : Signal { }
}
