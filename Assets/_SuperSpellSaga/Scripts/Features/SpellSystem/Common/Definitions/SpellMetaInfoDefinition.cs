/*
 * Holds the editor-authored gameplay metadata for one spell: its type, projectile count, execution
 * speed, any secondary effects, and two flags. All data is set in the inspector and exposed
 * through read-only getters. The nested enums are stored by Unity as their integer values, so
 * inserting or reordering members would change what existing assets load.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions
{
    [CreateAssetMenu(fileName = "SpellMetaInfo_", menuName = "SuperSpellSaga/Spells/Meta Info")]
    public class SpellMetaInfoDefinition : ScriptableObject
    {
        /// <summary>
        /// Free-form notes shown as a multi-line text box in the inspector. No getter reads it
        /// here.
        /// </summary>
        [TextArea(3, 6)]
        [SerializeField]
        private string info;

        [SerializeField]
        private ESpellType spellType = ESpellType.PROJECTILE;

        /// <summary>
        /// Kept as ObscuredInt and returned as ObscuredInt. It converts implicitly to and from int.
        /// </summary>
        [SerializeField]
        private ObscuredInt projectileCount = 1;

        [SerializeField]
        private ESpellExecutionSpeeds speed = ESpellExecutionSpeeds.Normal;

        /// <summary>
        /// One entry per extra effect. Each entry carries its own trigger condition, chance, count,
        /// target side and modifications.
        /// </summary>
        [SerializeField]
        private SecondaryEffectInfo[] secondaryEffects;

        /// <summary>
        /// Returned unchanged through TargetsAll. Nothing in this class reads it.
        /// </summary>
        [SerializeField]
        private ObscuredBool targetsAll = false;

        [SerializeField]
        private ObscuredBool doAcceptPowerTolerance = false;

        public ESpellType SpellType
        {
            get { return spellType; }
        }

        public ObscuredInt ProjectileCount
        {
            get { return projectileCount; }
        }

        public ESpellExecutionSpeeds Speed
        {
            get { return speed; }
        }

        public SecondaryEffectInfo[] SecondaryEffects
        {
            get { return secondaryEffects; }
        }

        public ObscuredBool TargetsAll
        {
            get { return targetsAll; }
        }

        public ObscuredBool DoAcceptPowerTolerance
        {
            get { return doAcceptPowerTolerance; }
        }

        /// <summary>
        /// Plain serializable record with public fields, edited inline inside the spell's
        /// inspector.
        /// </summary>
        [Serializable]
        public class SecondaryEffectInfo
        {
            public SecondaryEffect Effect;

            public SecondaryEffectCondition Condition;

            /// <summary>
            /// Starts at 1 for new entries. The field stays a float, so authors can enter
            /// fractional values.
            /// </summary>
            public ObscuredFloat Chance = 1;

            public ObscuredInt Count;

            /// <summary>
            /// Chooses between the opponent and the caster as the effect's target side.
            /// </summary>
            public ObscuredBool TargetsOpponent;

            public ObscuredInt CasterTokenBase = 0;

            /// <summary>
            /// Ordered list of flags that adjust how this effect is applied. An empty array applies
            /// none of them.
            /// </summary>
            public SecondaryEffectModification[] Modifications;
        }

        public enum ESpellType
        {
            UNKNOWN,
            PROJECTILE,
            HEAL,
            SHIELD,
            ACTIVE,
            DAMAGE_OVER_TIME,
            NON_DMG_PROJECTILE,
            PASSIVE
        }

        /// <summary>
        /// Serialized by position, so new effects belong at the end. Inserting one earlier would
        /// shift the stored values of every later member.
        /// </summary>
        public enum SecondaryEffect
        {
            UNDEFINED,
            CREATE_TOKEN_BLEED,
            DELETE_ELEMENT,
            CREATE_SPELL_BASIC,
            CREATE_SPELL_ADVANCED,
            CREATE_SPELL_ELITE,
            CREATE_SPELL_ULTIMATE,
            CREATE_SPELL_RANDOM,
            CREATE_SPECIFIC_MANA,
            DELETE_SPECIFIC_MANA,
            DISCHARGE_SPELLBAR_CHARGE,
            SPECIAL_POSITIVE,
            SPECIAL_NEGATIVE,
            CREATE_TOKEN_RAGE,
            CREATE_TOKEN_FURY,
            DESTROY_SHIELD_CARD,
            DELETE_TOKEN,
            DELETE_DEBUFF,
            OPTIMIZE_MANA,
            ACTIVE_BREAK_ALWAYS,
            HEAL,
            CREATE_ELEMENT,
            CREATE_TOKEN_IMMORTALITY,
            CREATE_TOKEN_STUNNED,
            CREATE_TOKEN_WEAKNESS,
            CREATE_TOKEN_STRENGTH,
            CREATE_DEBUFF,
            CREATE_TOKEN_BLINDNESS,
            CHARGE_SPELLBAR,
            BREAK_ACTIVE_SHIELD,
            SPAWN_MANA_AT_LOCATION,
            DEAL_DAMAGE,
            DESTROY_SPELL_CARD,
            DESTROY_ATTACK_SPELL_CARD,
            CREATE_TOKEN_HEAT,
            DUPLICATE_MATCH_DOUBLE,
            CREATE_SICKNESS_TOKEN,
            SPELLBREAKER_BONUS,
            CREATE_RANDOM_MANA,
            CREATE_CHI_TOKEN,
            MULTIPLY_SPELL_POWER,
            CREATE_TOKEN_FIREMARK,
            UNCHARGE_SPELLBAR,
            CREATE_TOKEN_INSTABILITY,
            DESTROY_HEAL_SPELL_CARD,
            DESTROY_SPELL_CARD_ELITE,
            DESTROY_SPELL_CARD_ULTIMATE,
            CREATE_TRAP_TOKEN,
            CREATE_CRYSTALNET_TOKEN,
            CREATE_TOKEN_POISON,
            DEAL_FIXED_DAMAGE,
            DESTROY_SPELL_CARD_BASIC,
            DESTROY_SPELL_CARD_ADVANCED,
            DESTROY_MANA,
            CREATE_GHOST_TOKEN,
            CREATE_SPIRIT_TOKEN,
            FLAT_SPELLPOWER,
            INCREASE_SPELL_LEVEL,
            CREATE_ENERGIZED_TOKEN,
            CREATE_WATER_TOKEN_BUFF,
            CREATE_WATER_TOKEN_DEBUFF,
            CREATE_ICE_TOKEN,
            CREATE_BUFF,
            DELETE_BUFF,
            CREATE_TOKEN_LIGHTLINK,
            CREATE_TOKEN_BLESSED,
            CREATE_TOKEN_AURA,
            INCREASE_ANY_SPELL_LEVEL
        }

        /// <summary>
        /// Names the event that triggers a secondary effect.
        /// </summary>
        public enum SecondaryEffectCondition
        {
            ALWAYS,
            ON_HIT,
            ON_BLOCK,
            ON_BREAK,
            ON_BLOCKED,
            ON_TIMEOUT,
            OVER_TIME
        }

        /// <summary>
        /// Numbering starts at 1, so a zero value matches no named member. The values are not
        /// powers of two and are not meant to be combined as bit flags.
        /// </summary>
        public enum SecondaryEffectModification
        {
            BLOCKED_POWER = 1,
            UNBLOCKABLE = 2,
            TARGET_TOKEN_BASED = 3,
            ONCE = 4
        }
    }
}
