/*
 * Derives a value from a player's hitpoints, taking either the current hitpoints or the hitpoints
 * lost from the maximum, multiplying by a fraction and flooring. An optional cap limits the result
 * to a fixed maximum or one scaled by spell level. A chain preview uses the chain owner and the
 * first entry's spell level, while a cast uses the caster and the cast's level.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellHelperVisualizers
{
    using CodeStage.AntiCheat.ObscuredTypes;
    using GameToolBox.GameUtilities.Pooling.impl;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Services;
    using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
    using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
    using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellChainInfos;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
    using UnityEngine;

    using GameUtilities.Communication.Registries.impl;

    [CreateAssetMenu(fileName = "SpellChainValueProvider_", menuName = "SuperSpellSaga/Spells/Spell Chain Value/Caster Hitpoints")]
    public class PlayerLifeValueProviderDefinition : SpellChainValueProviderDefinition
    {
        /// <summary>
        /// Defaults to lost life; any mode other than CurrentLife takes the lost-life branch.
        /// </summary>
        [SerializeField] private EModes mode = EModes.LostLife;
        /// <summary>
        /// Fraction applied to the life value, such as 0.5 for half; 0 makes the result 0.
        /// </summary>
        [SerializeField] private float percentage;
        
        [SerializeField] private bool capAtMaxmimum = false;
        [SerializeField] private int maximum;
        [SerializeField] private bool scaleMaximumByLevel = false;

        public override ILocalizedText GetValue(ISpellChain spellChain)
        {
            // Direct cast: a first entry without a SpellEntryAttachment throws
            // InvalidCastException.
            var spellEntryAttachment = (SpellEntryAttachment)spellChain.First.Attachment;
            return GetPower(spellChain.Owner, (int)spellEntryAttachment.Spell.Level);
        }

        public override ILocalizedText GetValue(SpellCastVO spellCast)
        {
            return GetPower(spellCast.Caster, (int)spellCast.SpellLevel);
        }

        private ILocalizedText GetPower(SuperSpellPlayer player, int spellLevel)
        {
            int value;

            if (this.mode == EModes.CurrentLife)
            {
                value = player.Hitpoints;
            }
            else
            {
                value = player.MaxHitpoints - player.Hitpoints;
            }

            // Example: maximum 100, current 40, LostLife and percentage 0.25 give 60 * 0.25 = 15.
            var power = Mathf.FloorToInt(value * this.percentage);
            if (this.capAtMaxmimum)
            {
                // Without level scaling the raw maximum is the cap; with it the cap is recomputed
                // from the spell level. A power of 15 against a cap of 10 gives 10.
                ObscuredInt max = this.maximum;
                if (this.scaleMaximumByLevel)
                {
                    max = SpellDefinition.GetCalculatedPower(spellLevel, this.maximum);
                }
                power = Mathf.Min(power, max);
            }

            return new LocalizedNumber(power, false);
        }

        public enum EModes
        {
            LostLife,
            CurrentLife
        }
    }
}
