/*
 * Signal type carrying a single string; the class adds nothing.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Core.Signals {
	public class SetMatchIdSignal : Signal<string> { }
}
