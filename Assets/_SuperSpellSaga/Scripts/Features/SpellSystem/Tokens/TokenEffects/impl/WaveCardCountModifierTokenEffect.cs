/*
 * Adds a wave card count modifier for the token's owner on attach and removes it on a normal
 * detach. Both signals carry the same modifier instance, so the removal matches the addition.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.WaveCardCountModifiers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Signals;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl
{
    public class WaveCardCountModifierTokenEffect : ATokenEffect
    {
        private readonly AWaveCardCountModifier modifier;

        public WaveCardCountModifierTokenEffect(AWaveCardCountModifier modifier)
        {
            this.modifier = modifier;
        }

        /// <summary>
        /// It dispatches the add signal with the owner taken from the token argument.
        /// </summary>
        protected override void AttachTo(TokenEntryAttachment token)
        {
            GlobalContext.GetSignal<AddWaveCardCountModifierSignal>().Dispatch(token.Owner, modifier);
        }

        protected override void Detach(bool isCleanupOnly)
        {
            // In a cleanup-only detach, no remove signal is dispatched.
            if (!isCleanupOnly)
            {
                GlobalContext.GetSignal<RemoveWaveCardCountModifierSignal>().Dispatch(token.Owner, modifier);
            }

            base.Detach(isCleanupOnly);
        }
    }
}
