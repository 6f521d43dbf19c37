/*
 * Serialized asset describing one spell: its category, description, mana type, visuals, power and
 * charge settings, meta tags, chain info and the path to its sequence asset. It mostly exposes
 * these values read-only. It also answers whether the spell carries given meta tags. It converts a
 * base value and a level into scaled power with a shared formula, which is used for both the main
 * power and the secondary meta value. The two meta-info values are the only fields it lets callers
 * change.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellPowerModifier;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UtilityTester.CardDeckSystem.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs
{
    [CreateAssetMenu(fileName = "SpellDefinition", menuName = "SuperSpellSaga/Spells/Spell")]
    public class SpellDefinition : ADefinition, ICard
    {
        #region fields

        [SerializeField] private SpellCategoryDefinition category;

        [SerializeField] private SpellDescriptionDefinition description;

        /// <summary>
        /// The path to the asset inside the "Resources" folder.
        /// </summary>
        [SerializeField, AssetPath(typeof(SpellSequenceDefinition))]
        public string sequenceAssetPath;

        [SerializeField] private ManaDefinition manaType;

        [SerializeField] private ASpellPowerModifierDefinition[] spellPowerModifiers;
        [SerializeField] private ASpellChargeCalculationDefinition spellChargeCalculation;
        [SerializeField] private List<EEffectMetaInformation> metaInformation;
        [SerializeField] private SpellVisualsDefinition visuals;
        [SerializeField] private SpellMetaInfoDefinition spellMetaInfo;
        [SerializeField] private SpellChainInfoDefinition spellChainInfo;
        /// <summary>
        /// The base value fed into GetCalculatedPower. A value of 0 makes the power 0 at every
        /// level.
        /// </summary>
        [SerializeField] private ObscuredInt basePower = 1;
        [SerializeField] private ECastSpeeds castSpeed = ECastSpeeds.Normal;
        /// <summary>
        /// The level a spell starts at. GetCalculatedPower returns the base value unchanged for
        /// level 1 and below.
        /// </summary>
        [SerializeField] private ObscuredInt startLevel = 1;

        [SerializeField] private ObscuredInt metaInfoSecondaryValue = 0;
        [SerializeField] private ObscuredInt metaInfoProjectileCount = 0;
        
        #endregion

        #region propreties

        public SpellDescriptionDefinition Description => description;

        public SpellVisualsDefinition Visuals => visuals;

        public ManaDefinition ManaType => manaType;

        public SpellCategoryDefinition Category => category;

        public ECastSpeeds CastSpeed => castSpeed;

        public ObscuredInt BasePower => basePower;

        public ObscuredInt MetaInfoSecondaryValue
        {
            get => metaInfoSecondaryValue;
            // Writes to the asset instance itself, so every user of this SpellDefinition sees the
            // change. It also changes what GetCalculatedMetaInfoSecondaryValue returns.
            set => metaInfoSecondaryValue = value;
        }

        public ObscuredInt MetaInfoProjectileCount
        {
            get => metaInfoProjectileCount;
            // Like the secondary value setter, this changes the shared asset instance rather than
            // a per-cast copy.
            set => metaInfoProjectileCount = value;
        }

        public ObscuredInt StartLevel => startLevel;

        public string SequenceAssetPath => sequenceAssetPath;

        public ASpellChargeCalculationDefinition SpellChargeCalculation => spellChargeCalculation;
        public SpellMetaInfoDefinition SpellMetaInfo => spellMetaInfo;

        public ASpellPowerModifierDefinition[] PowerModifiers => spellPowerModifiers;

        public override string ToString()
        {
            return $"[SpellDefinition] {Description.Name}";
        }

        public List<EEffectMetaInformation> GetMetaInformation()
        {
            return metaInformation;
        }

        /// <summary>
        /// Requires every tag in the array to be present. It returns false when no meta list is
        /// set, even if the array is empty. It returns true for an empty array when the list
        /// exists. A null array with a non-null list throws, because the foreach dereferences it.
        /// </summary>
        public bool HasMeta(EEffectMetaInformation[] requiredMetaInformation)
        {
            if (metaInformation != null)
            {
                foreach (var info in requiredMetaInformation)
                {
                    if (!metaInformation.Contains(info))
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Single-tag form; a null meta list yields false instead of throwing.
        /// </summary>
        public bool HasMeta(EEffectMetaInformation requiredMetaInformation)
        {
            return metaInformation != null && metaInformation.Contains(requiredMetaInformation);
        }

        public static ObscuredInt GetCalculatedPower(ObscuredInt level, ObscuredInt basePower)
        {
            // A zero base short-circuits before any scaling, so a spell with no base value never
            // gains power from levels.
            if (basePower == 0)
            {
                return 0;
            }

            // Levels of 1 or less, including 0 and negative levels, return the base value
            // unscaled.
            if (level <= 1)
            {
                return basePower;
            }

            // Two growth curves are computed: 20% compounding per level above 1, and +1 per level
            // above 1. Whichever is larger wins.
            var exponentialPowerScaling = basePower * Mathf.Pow(1.2f, level - 1);
            var linearPowerScaling = level - 1 + basePower;

            // The float result is truncated toward zero. For example, base 5 at level 3 gives
            // max(5×1.44=7.2, 7) = 7.2, which becomes 7. Base 1 at level 3 gives max(1.44, 3) = 3,
            // so small bases follow the linear curve.
            return (int) Mathf.Max(exponentialPowerScaling, linearPowerScaling);
        }

        /// <summary>
        /// Calculates the power this spell has in in the given level 
        /// </summary>
        /// <param name="level">the power level of this Spell</param>
        public ObscuredInt GetCalculatedPower(ObscuredInt level)
        {
            return GetCalculatedPower(level, basePower);
        }

        /// <summary>
        /// Calculates the power this spells MetaInfo value in the given level 
        /// </summary>
        /// <param name="level">the power level of this Spell</param>
        public ObscuredInt GetCalculatedMetaInfoSecondaryValue(ObscuredInt level)
        {
            // Reuses the same formula with metaInfoSecondaryValue as the base, so a secondary
            // value of 0 stays 0 at every level.
            return GetCalculatedPower(level, metaInfoSecondaryValue);
        }

        public SpellChainInfoDefinition SpellChainInfo => spellChainInfo;

        #endregion
    }
}
