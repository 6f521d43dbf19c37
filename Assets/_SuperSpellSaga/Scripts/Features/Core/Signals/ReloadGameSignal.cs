/*
 * Payload-free signal type, declared as an empty Signal subclass.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Core.Signals {
	public class ReloadGameSignal : Signal { }
}
