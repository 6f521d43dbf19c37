/*
 * Signal type carrying a single bool; its body is empty.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Core.Signals {
	public class ChangeQualitySignal : Signal<bool> {

	}
}
