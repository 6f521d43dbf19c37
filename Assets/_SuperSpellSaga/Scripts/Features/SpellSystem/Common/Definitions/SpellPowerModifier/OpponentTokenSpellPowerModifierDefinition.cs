/*
 * Asset that builds an OpponentTokenSpellPowerModifier for a spell entry, passing along the token
 * definition, count bounds and multiplier set in the inspector. The numbers are held as
 * ObscuredInt from the anti-cheat library rather than plain ints.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellPowerModifier
{
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.impl;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
    using UnityEngine;

    using CodeStage.AntiCheat.ObscuredTypes;

    [CreateAssetMenu(fileName = "SpellPowerModifier_", menuName = "SuperSpellSaga/Spells/Modifier/Opponent Token Based")]
    public class OpponentTokenSpellPowerModifierDefinition : ASpellPowerModifierDefinition<OpponentTokenSpellPowerModifier>
    {
        [SerializeField] private TokenDefinition token = null;
        [SerializeField] private ObscuredInt minCount = 0;
        [SerializeField] private ObscuredInt maxCount = 20;
        [SerializeField] private ObscuredInt multiplier = 1;

        protected override OpponentTokenSpellPowerModifier CreateModifier(SpellEntryAttachment spellEntryAttachment)
        {
            // Each call creates a new modifier bound to the given attachment, so every spell entry
            // gets its own instance that shares these settings.
            return new OpponentTokenSpellPowerModifier(this.token, this.minCount, this.maxCount, this.multiplier, spellEntryAttachment);
        }
    }
}
