/*
 * Asset that creates a TokenBasedSpellPowerModifier for a spell entry attachment, passing the
 * configured token, modifier amount and opponent flag.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellPowerModifier
{
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.impl;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
    using UnityEngine;

    using CodeStage.AntiCheat.ObscuredTypes;

    [CreateAssetMenu(fileName = "SpellPowerModifier_", menuName = "SuperSpellSaga/Spells/Modifier/Token Based")]
    public class TokenBasedSpellPowerModifierDefinition : ASpellPowerModifierDefinition<TokenBasedSpellPowerModifier>
    {
        [SerializeField] private TokenDefinition token       = null;
        [SerializeField] private ObscuredInt     modifier    = 0;
        /// <summary>
        /// Passed through unchanged; the modifier type decides what this flag changes.
        /// </summary>
        [SerializeField] private ObscuredBool    isOpponentBased = false;

        protected override TokenBasedSpellPowerModifier CreateModifier(SpellEntryAttachment spellEntryAttachment)
        {
            // Each call creates a new modifier bound to the given attachment.
            return new TokenBasedSpellPowerModifier(spellEntryAttachment, this.token, this.modifier, this.isOpponentBased);
        }
    }
}
