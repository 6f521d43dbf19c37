/*
 * Reports the applied damage from the latest damage result that IMatchDamageModel returns for a
 * player, optionally capped by a level-scaled maximum. A chain preview uses the chain owner and
 * the first entry's spell level, while a cast uses the caster and the cast's level. With no damage
 * result the value is 0.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellHelperVisualizers
{
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
    using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
    using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellChainInfos;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
    using UnityEngine;

    using GameUtilities.Communication.Registries.impl;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.Models;

    [CreateAssetMenu(fileName = "SpellChainValueProvider_", menuName = "SuperSpellSaga/Spells/Spell Chain Value/Last received hit")]
    public class LastReceivedHitValueProviderDefinition : SpellChainValueProviderDefinition
    {
        /// <summary>
        /// -1 turns the cap off; any value of 0 or more is scaled by spell level and limits the
        /// result.
        /// </summary>
        [SerializeField] private int scaledMaxValue = -1;

        public override ILocalizedText GetValue(ISpellChain spellChain)
        {
            // Uses 'as' with a null fallback, so a first entry without a SpellEntryAttachment
            // gives level 1 instead of throwing.
            return new LocalizedNumber(this.GetPower(spellChain.Owner, (spellChain.First.Attachment as SpellEntryAttachment)?.Spell.Level ?? 1));
        }

        public override ILocalizedText GetValue(SpellCastVO spellCast)
        {
            return new LocalizedNumber(this.GetPower(spellCast.Caster, (int)spellCast.SpellLevel));
        }

        private int GetPower(SuperSpellPlayer player, int spellLevel)
        {
            var damageResult = GlobalContext.GetModel<IMatchDamageModel>().GetLatestDamageResult(player, false);

            if (damageResult != null)
            {
                var result = damageResult.AppliedDamage;
                if (scaledMaxValue > -1)
                {
                    // Example: applied damage 30 against a scaled maximum of 20 returns 20, while
                    // 15 is returned unchanged.
                    var max = SpellDefinition.GetCalculatedPower(spellLevel, this.scaledMaxValue);
                    if (result > max)
                    {
                        result = max;
                    }
                }
                return result;
            }

            // no damage done so no damage received -> VOID
            return 0;
        }
    }
}
