/*
 * Signal type with no payload, declared as an empty subclass.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Core.Signals {
	public class ApplicationQuitSignal : Signal { }
}
