/*
 * Asset that holds a character's tuning data: health, sort order, unlock values, starting Elo and
 * keys, level curve, hit audio and skins. Most values are ObscuredInt or ObscuredBool from the
 * anti-cheat library. Most members are plain getters, and a few values also have setters. The
 * logic lies in scaling health by level and in finding a skin by id, with a fallback to the
 * default skin.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;

using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.Characters.Definitions
{
    /// <summary>
    /// Adds an entry at this path to the editor's asset Create menu, using the given default file
    /// name.
    /// </summary>
    [CreateAssetMenu(fileName = "Character_CharName", menuName = "SuperSpellSaga/Characters/Character - Definition")]
    public class CharacterDefinition : ADefinition
    {
        [SerializeField] private ObscuredInt sortingOrder = 0;
        [SerializeField] private ObscuredInt healthPoints = 1000;
        [SerializeField] private ObscuredInt unlockPriority;
        [SerializeField] private bool isDevCharacter;

        [SerializeField] private ObscuredInt startElo;
        [SerializeField] private ObscuredInt startEloBooster;
        [SerializeField] private ObscuredBool isNpc = false;
        [SerializeField] private ObscuredInt startKeys = 5;


        [SerializeField] private CharacterDetailsDefinition details;
        [SerializeField] private SpellTreeDefinition spellTree;
        [SerializeField] private ObscuredInt runesToUnlock;
        [SerializeField] private CharacterLevelDefinition levelDefinition;
        [SerializeField] private AAudioProvider hitAudio;
        [SerializeField] private AAudioProvider nonDamageHitAudio;

        [SerializeField] private SkinDefinition defaultSkin;
        [SerializeField] private List<SkinDefinition> skins;

        [SerializeField] private SkinDefinition bossBotSkin;

        public bool IsDevCharacter { get { return isDevCharacter; } }
        public CharacterDetailsDefinition Details { get { return details; } }
        public SpellTreeDefinition SpellTree { get { return spellTree; } }
        public ObscuredInt HealthPoints { get { return healthPoints; } }

        /// <summary>
        /// Scales base health by 1.2 raised to the level minus one, so level 1 returns the base and
        /// each further level multiplies it by 1.2. With the default 1000, level 3 gives 1000 *
        /// 1.44 = 1440. The float result is cast back to an int, which drops any fraction. A level
        /// of 0 or below returns the base value unscaled.
        /// </summary>
        public ObscuredInt GetHealthPoints(ObscuredFloat level)
        {
            if (level > 0)
            {
                return (ObscuredInt)(HealthPoints * (float)System.Math.Pow(1.2f, (float)level - 1));
            }

            return HealthPoints;
        }

        /// <summary>
        /// Hands the XP curve lookup to the assigned level definition.
        /// </summary>
        public ObscuredInt GetRequiredXpForLevel(ObscuredInt level)
        {
            return LevelDefinition.GetRequiredXp(level);
        }

        public CharacterLevelDefinition LevelDefinition { get { return levelDefinition; } }

        /// <summary>
        /// RunesToUnlock, StartElo, StartEloBooster and StartKeys are the only values here with
        /// setters.
        /// </summary>
        public ObscuredInt RunesToUnlock { get { return runesToUnlock; } set { runesToUnlock = value; } }

        public AAudioProvider HitAudio { get { return hitAudio; } }

        public AAudioProvider NonDamageHitAudio { get { return nonDamageHitAudio; } }

        public ObscuredInt SortingOrder { get { return sortingOrder; } }

        public ObscuredBool IsNpc { get { return isNpc; } }

        public ObscuredInt StartElo { get { return startElo; } set { startElo = value; } }

        public ObscuredInt StartEloBooster { get { return startEloBooster; } set { startEloBooster = value; } }

        public SkinDefinition DefaultSkin => defaultSkin;

        public List<SkinDefinition> Skins => skins;

        public ObscuredInt StartKeys { get { return startKeys; } set { startKeys = value; } }

        public SkinDefinition BossBotSkin => bossBotSkin;

        /// <summary>
        /// Checks the default skin first, then the boss-bot skin, then the skins list, and returns
        /// the first match on id. The boss-bot skin may be unset, but defaultSkin and skins are
        /// used without null checks. If no skin matches, it returns the default skin, or null when
        /// autoReturnDefault is false.
        /// </summary>
        public SkinDefinition GetSkin(int skinId, bool autoReturnDefault = true)
        {
            if (defaultSkin.Id == skinId)
            {
                return defaultSkin;
            }
            if (bossBotSkin != null && bossBotSkin.Id == skinId)
            {
                return bossBotSkin;
            }

            foreach (SkinDefinition skin in skins)
            {
                if (skin.Id == skinId)
                {
                    return skin;
                }
            }
            return autoReturnDefault ? defaultSkin : null;
        }
        public ObscuredInt UnlockPriority { get { return unlockPriority; } }

    }
}
