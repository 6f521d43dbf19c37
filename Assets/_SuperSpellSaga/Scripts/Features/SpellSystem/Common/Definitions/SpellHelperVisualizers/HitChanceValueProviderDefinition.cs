/*
 * Shows a hit chance as a percentage that grows linearly with spell length: the base chance plus
 * the per-entry chance times the length, which is the chain length for a preview or the recorded
 * spell length for a cast.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellHelperVisualizers
{
    using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
    using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellChainInfos;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
    using UnityEngine;

    [CreateAssetMenu(fileName = "SpellChainValueProvider_", menuName = "SuperSpellSaga/Spells/Spell Chain Value/Hit Chance")]
    public class HitChanceValueProviderDefinition : SpellChainValueProviderDefinition
    {
        [SerializeField] private float chancePerEntry = 0.1f;
        [SerializeField] private float baseChance = 0.1f;

        public override ILocalizedText GetValue(ISpellChain spellChain)
        {
            return new LocalizedPercentage(this.GetChance((int)spellChain.ChainLength));
        }

        public override ILocalizedText GetValue(SpellCastVO spellCast)
        {
            return new LocalizedPercentage(this.GetChance((int)spellCast.SpellLength));
        }

        private float GetChance(int spellLength)
        {
            // Clamped to 0..1. With the defaults, a length of 4 gives 0.1 + 0.4 = 0.5, and large
            // lengths stop at 1.
            return Mathf.Clamp01(this.baseChance + this.chancePerEntry * spellLength);
        }
    }
}
