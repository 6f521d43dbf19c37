/*
 * Signal type whose payload is a TokenDefinition; it adds no members to its base Signal.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tooltips.Signals {
	public class ShowTokenTooltipSignal : Signal<TokenDefinition> { }
}
