/*
 * Signal type whose payload is a SpellDefinition; it adds no members to its base Signal.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tooltips.Signals {
	public class ShowSpellTooltipSignal : Signal<SpellDefinition> { }
}
