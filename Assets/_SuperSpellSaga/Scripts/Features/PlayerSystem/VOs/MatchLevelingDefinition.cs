using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.VOs
{
    [CreateAssetMenu(fileName = "MatchLevelingDefinition", menuName = "SuperSpellSaga/Game Modes/Leveling Definition")]
    public class MatchLevelingDefinition : ScriptableObject
    {
        /// <summary>
        /// Entry i holds the XP needed to leave level i+1, so level 1 uses index 0.
        /// </summary>
        [SerializeField]
        private ObscuredInt[] requiredLevelUpXp;


        /// <summary>
        /// With 4 entries, levels 1 to 4 can level up and level 5 is the cap.
        /// </summary>
        public ObscuredInt MaximalPlayerLevel => requiredLevelUpXp.Length + 1;
       
        public ObscuredInt GetRequiredLevelUpXp(ObscuredInt currentLevel)
        {
            // required Xp represents the amount needed to level up in the requested level - but because levelIndex = levelUp - 1 (level one has index 0) + 1 for one level above (LevelUpXp) we have:
            if (currentLevel < MaximalPlayerLevel)
            {
                // Level 0 or below would index out of range; callers must pass a level of at least
                // 1.
                return requiredLevelUpXp[currentLevel - 1];
            }

            // At or above the cap no further XP is required.
            return 0;
        }

    }
}
