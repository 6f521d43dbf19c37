/*
 * Asset that creates a SpellBreakSpellPowerModifier for a given spell entry attachment, passing
 * the single configured modifier value.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellPowerModifier
{
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.impl;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
    using UnityEngine;

    using CodeStage.AntiCheat.ObscuredTypes;

    [CreateAssetMenu(fileName = "SpellPowerModifier_", menuName = "SuperSpellSaga/Spells/Modifier/Spell Breaker Bonus")]
    public class SpellBreakerSpellPowerModifierDefinition : ASpellPowerModifierDefinition<SpellBreakSpellPowerModifier>
    {
        [SerializeField] private ObscuredInt modifier = 1;

        protected override SpellBreakSpellPowerModifier CreateModifier(SpellEntryAttachment spellEntryAttachment)
        {
            // Here the attachment is the first argument, unlike the opponent token modifier, where
            // it comes last.
            return new SpellBreakSpellPowerModifier(spellEntryAttachment, this.modifier);
        }
    }
}
