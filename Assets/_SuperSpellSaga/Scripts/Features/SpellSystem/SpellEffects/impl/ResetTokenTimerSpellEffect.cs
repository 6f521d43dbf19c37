/*
 * Only the per-token action is defined here: each token handed to ApplyTo is passed on in a
 * ResetTokenTimerSignal, so the actual reset happens in the listeners of that signal. The selector
 * is only forwarded to the base class and, through Selector, to clones.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.EntrySelectors.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Signals;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Restarts the lifetime of the selected tokens, through the same signal the token effects use.
    /// </summary>
    public class ResetTokenTimerSpellEffect : ATokenTimerSpellEffect
    {
        public ResetTokenTimerSpellEffect(IGridEntrySelector selector) : base(selector)
        {
        }

        protected override void ApplyTo(TokenEntryAttachment token)
        {
            GlobalContext.GetSignal<ResetTokenTimerSignal>().Dispatch(token);
        }

        public override ISpellEffect Clone()
        {
            return new ResetTokenTimerSpellEffect(Selector);
        }
    }
}
