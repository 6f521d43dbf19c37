/*
 * Another bool-payload signal type, declared with no members of its own.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Core.Signals {
	public class ApplicationPauseChangedSignal : Signal<bool> { }
}
