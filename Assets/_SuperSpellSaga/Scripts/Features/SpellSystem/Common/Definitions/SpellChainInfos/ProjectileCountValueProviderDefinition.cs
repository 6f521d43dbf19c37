/*
 * Spell-chain value asset that reports a spell definition's MetaInfoProjectileCount. It ignores
 * players and power. For a chain, the definition comes from the spell attached to the chain's
 * first entry. For a cast, it comes straight from spellCast.Spell.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellChainInfos
{
    [CreateAssetMenu(fileName = "SpellChainValueProvider_", menuName = "SuperSpellSaga/Spells/Spell Chain Value/Projectile count")]
    public class ProjectileCountValueProviderDefinition : SpellChainValueProviderDefinition
    {

        public override ILocalizedText GetValue(ISpellChain spellChain)
        {
            // Only the first entry is read; the chain's other entries do not affect the count.
            SpellEntryAttachment attachment = spellChain.First.Attachment as SpellEntryAttachment;
            return new LocalizedNumber(GetProjectileCount(attachment.Spell.SpellDefinition));
        }

        public override ILocalizedText GetValue(SpellCastVO spellCast)
        {
            return new LocalizedNumber(GetProjectileCount(spellCast.Spell));
        }

        private int GetProjectileCount(SpellDefinition spell)
        {
            // The count is a fixed value on the definition, so the same spell always reports the
            // same number.
            return (int)spell.MetaInfoProjectileCount;
        }
    }
}
