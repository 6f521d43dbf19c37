/*
 * Asset holding per-level XP thresholds and minimum Elo values that Hero uses for levelling.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Characters.Models
{
    [CreateAssetMenu(fileName = "CharacterLevelDefinition", menuName = "SuperSpellSaga/Characters/CharacterLevel - Definition")]
    public class CharacterLevelDefinition : ADefinition
    {
        [SerializeField] private List<int> requiredLevelXpAmount;
        [SerializeField] private List<int> minEloPerLevel;

        public List<int> RequiredLevelXpAmount => requiredLevelXpAmount;
        /// <summary>
        /// Entry i is the XP needed to leave level i+1, so N entries give N+1 levels, and the last
        /// level has no threshold.
        /// </summary>
        public ObscuredInt MaximalCharacterLevel => requiredLevelXpAmount.Count + 1;
        public List<int> MinEloPerLevel => minEloPerLevel;

        public ObscuredInt GetRequiredXp(ObscuredInt targetLevel)
        {
            // Shifts to a zero-based index so level 1 reads entry 0; with thresholds [100, 250],
            // level 2 gives 250, while level 3 (the max) or level 0 fall outside and give 0.
            targetLevel--;
            return (targetLevel < 0 || targetLevel >= requiredLevelXpAmount.Count)
                ? 0 : requiredLevelXpAmount[targetLevel];
        }
    }
}
