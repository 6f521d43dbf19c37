/*
 * Signal type carrying one bool value; it adds no members.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Core.Signals {
	public class ApplicationFocusChangedSignal : Signal<bool> { }
}
