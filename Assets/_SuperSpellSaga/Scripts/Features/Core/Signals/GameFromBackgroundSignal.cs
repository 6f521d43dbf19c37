/*
 * Signal type carrying a TimeSpan value, with an empty class body.
 */
using UnityUtilities.Communication.Signals.impl;
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.Core.Signals {
	public class GameFromBackgroundSignal : Signal<TimeSpan> {

	}
}
