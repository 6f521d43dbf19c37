/*
 * A parameterless signal, identified only by its class type.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Components.Matchmaking.Signals {
	public class BeforeLoadingMatchSceneSignal : Signal { }
}
