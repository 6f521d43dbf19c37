/*
 * Spell-chain value asset that reports how much health a player is missing. For a chain it uses
 * the chain owner, and for a cast the caster. It returns MaxHitpoints minus Hitpoints, so 30
 * maximum and 18 current gives 12.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellChainInfos
{
    [CreateAssetMenu(fileName = "SpellChainValueProvider_", menuName = "SuperSpellSaga/Spells/Spell Chain Value/MissingHealth")]
    public class MissingHealthValueProviderDefinition : SpellChainValueProviderDefinition
    {
        public override ILocalizedText GetValue(ISpellChain spellChain)
        {
            return GetMissingHealth(spellChain.Owner);
        }

        public override ILocalizedText GetValue(SpellCastVO spellCast)
        {
            return GetMissingHealth(spellCast.Caster);
        }

        private ILocalizedText GetMissingHealth(SuperSpellPlayer caster)
        {
            // Both values are cast to int before subtracting; a player at full health yields 0.
            return new LocalizedNumber((int)caster.MaxHitpoints - (int)caster.Hitpoints);
        }
    }
}
