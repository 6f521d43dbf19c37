/*
 * Adds a spell power modifier to the token's own modifier list rather than to the player. A
 * level-based modifier is first given the token's level. Detach removes it unless the detach is
 * only a cleanup.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl
{
    public class SpellPowerModifierTokenEffect : ATokenEffect
    {
        private readonly ISpellPowerModifier spellPowerModifier;

        public SpellPowerModifierTokenEffect(ISpellPowerModifier spellPowerModifier)
        {
            this.spellPowerModifier = spellPowerModifier;
        }

        protected override void AttachTo(Features.GridSystem.Scrolls.impl.TokenEntryAttachment token)
        {
            // Only modifiers implementing ITokenLevelBasedModifier receive the level; any other
            // modifier is added unchanged.
            var spellPowerBasedModifier = spellPowerModifier as ITokenLevelBasedModifier;

            if (spellPowerBasedModifier != null)
            {
                spellPowerBasedModifier.SetTokenLevel(token.TokenLevel);
            }

            token.SpellPowerModifiers.Add(spellPowerModifier);
        }

        protected override void Detach(bool isCleanupOnly)
        {
            if (!isCleanupOnly)
            {
                token.SpellPowerModifiers.Remove(spellPowerModifier);
            }

            base.Detach(isCleanupOnly);
        }
    }
}
