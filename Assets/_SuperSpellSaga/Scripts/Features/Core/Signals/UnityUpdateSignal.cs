/*
 * Float-payload signal. TimerService adds each dispatched float to its clock, and InputService
 * also listens to it.
 */
using UnityUtilities.Communication.Signals.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Core.Signals {
	public class UnityUpdateSignal : Signal<float> { }
}
