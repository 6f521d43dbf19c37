/*
 * Grants a spell power modifier to the token's owner while the token is attached, and raises token
 * events when that bonus concerns the owner's spells. AttachTo dispatches the add-modifier signal
 * and subscribes to chain lock-in and to the active-spell set, cancel and time-out signals. Detach
 * unsubscribes and, unless it is only a cleanup, dispatches the matching remove. The optional
 * spell filter only decides which spells raise events; the modifier itself is dispatched with no
 * filter check. Events fire only for chains and active spells belonging to the token's owner.
 */
using Collections.Filtering.api;
using GameUtilities.Communication.Registries.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Helpers;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl
{
    public class PassiveSpellPowerModifierTokenEffect : ATokenEffect
    {
        /// <summary>
        /// The same instance is passed to both the add signal and the remove signal.
        /// </summary>
        private readonly ISpellPowerModifier modifier;
        /// <summary>
        /// When null, every spell definition passes IsTokenEffectApplied.
        /// </summary>
        private readonly IFilter<EffectSystem.VOs.SpellDefinition> spellFilter;

        public PassiveSpellPowerModifierTokenEffect(ISpellPowerModifier modifier, IFilter<EffectSystem.VOs.SpellDefinition> spellFilter = null)
        {
            this.modifier = modifier;
            this.spellFilter = spellFilter;
        }

        protected override void AttachTo(Features.GridSystem.Scrolls.impl.TokenEntryAttachment token)
        {
            GlobalContext.GetSignal<Features.SpellSystem.Common.Signals.AddSpellPowerModifierSignal>().Dispatch(token.Owner, modifier);
            GlobalContext.GetSignal<Features.MatchInputSystem.Signals.SpellChainLockedInSignal>().AddListener(OnSpellChainLockedIn);
            GlobalContext.GetSignal<Features.SpellSystem.Signals.ActiveSpellEffectSetSignal>().AddListener(OnActiveSpellStarted);
            GlobalContext.GetSignal<Features.SpellSystem.Signals.ActiveSpellEffectCanceledSignal>().AddListener(OnActiveSpellCanceled);
            GlobalContext.GetSignal<Features.SpellSystem.Signals.ActiveSpellEffectTimedOutSignal>().AddListener(OnActiveSpellTimedOut);
            base.AttachTo(token);
        }

        /// <summary>
        /// True only for an active spell cast by the token's owner whose definition passes the
        /// filter. The start, cancel and time-out handlers all share this check.
        /// </summary>
        private bool IsTokenAffectingActiveSpell(SpellSystem.VOs.ActiveSpell spell)
        {
            return spell.SpellData.Caster == token.Owner &&
                   IsTokenEffectApplied(spell.SpellData.Spell);
        }

        private void OnSpellCastStarted(SpellSystem.VOs.SpellCastVO obj)
        {

        }

        protected override void Detach(bool isCleanupOnly)
        {
            // On a cleanup-only detach the remove signal is skipped and only the listeners are
            // dropped.
            if (isCleanupOnly == false)
            {
                GlobalContext.GetSignal<Features.SpellSystem.Common.Signals.RemoveSpellPowerModifierSignal>().Dispatch(token.Owner, modifier);
            }
            GlobalContext.GetSignal<Features.MatchInputSystem.Signals.SpellChainLockedInSignal>().RemoveListener(OnSpellChainLockedIn);
            GlobalContext.GetSignal<Features.SpellSystem.Signals.ActiveSpellEffectSetSignal>().RemoveListener(OnActiveSpellStarted);
            GlobalContext.GetSignal<Features.SpellSystem.Signals.ActiveSpellEffectCanceledSignal>().RemoveListener(OnActiveSpellCanceled);
            GlobalContext.GetSignal<Features.SpellSystem.Signals.ActiveSpellEffectTimedOutSignal>().RemoveListener(OnActiveSpellTimedOut);
            base.Detach(isCleanupOnly);
        }

        private void OnSpellChainLockedIn(MatchInputSystem.VOs.ISpellChain spellChain)
        {
            if (spellChain.Owner == token.Owner)
            {
                // Only the chain's first entry is examined. If it holds no spell attachment, no
                // event is raised for the chain.
                var spellEntry = spellChain.First.Attachment as Features.GridSystem.Scrolls.SpellEntryAttachment;

                if (spellEntry != null && IsTokenEffectApplied(spellEntry.Spell.SpellDefinition))
                {
                    FireEvent(ETokenEvents.EffectApplied);
                }
            }
        }

        private bool IsTokenEffectApplied(EffectSystem.VOs.SpellDefinition spell)
        {
            return spellFilter == null || spellFilter.Accepts(spell);
        }

        /// <summary>
        /// A time-out ends the effect the same way a cancel does, with EffectFinished.
        /// </summary>
        private void OnActiveSpellTimedOut(SpellSystem.VOs.ActiveSpell spell)
        {
            if (IsTokenAffectingActiveSpell(spell))
            {
                FireEvent(ETokenEvents.EffectFinished);
            }
        }

        private void OnActiveSpellCanceled(SpellSystem.VOs.ActiveSpell spell)
        {
            if (IsTokenAffectingActiveSpell(spell))
            {
                FireEvent(ETokenEvents.EffectFinished);
            }
        }

        /// <summary>
        /// Counterpart of the cancel and time-out handlers: EffectStarted fires when a matching
        /// spell of the owner becomes active.
        /// </summary>
        private void OnActiveSpellStarted(SpellSystem.VOs.ActiveSpell spell)
        {
            if (IsTokenAffectingActiveSpell(spell))
            {
                FireEvent(ETokenEvents.EffectStarted);
            }
        }
    }
}
