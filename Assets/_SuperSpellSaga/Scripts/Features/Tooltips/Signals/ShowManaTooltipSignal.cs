/*
 * Signal type whose payload is a ManaDefinition and which adds no members to its base Signal.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tooltips.Signals {
	public class ShowManaTooltipSignal : Signal<ManaDefinition> { }
}
