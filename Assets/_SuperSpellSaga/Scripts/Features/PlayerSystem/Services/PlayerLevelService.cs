using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Services.api;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services
{
    /// <summary>
    /// Level and XP queries for a player, based on the leveling definition given to the
    /// constructor.
    /// </summary>
    public class PlayerLevelService : IService
    {
        private readonly MatchLevelingDefinition config;

        public PlayerLevelService(MatchLevelingDefinition config)
        {
            this.config = config;
        }

        /// <summary>
        ///     Returns the highest level a player can reach
        /// </summary>
        public ObscuredInt GetMaximalPlayerLevel()
        {
            return config.MaximalPlayerLevel;
        }

        /// <summary>
        ///     gets the xp needed for the player to level up
        /// </summary>
        public ObscuredInt GetRequiredXpPerLevel(SuperSpellPlayer player)
        {
            // The required XP depends on the player's current level, so this changes after each
            // level up.
            return config.GetRequiredLevelUpXp(player.Level);
        }

        /// <summary>
        ///     gets the progress of the player to level up
        /// </summary>
        public ObscuredFloat GetProgressOfNextLevel(SuperSpellPlayer player)
        {
            // Level progress as a fraction of the XP required for the current level, e.g. 50 XP of
            // 200 required gives 0.25. The float casts keep this from being integer division,
            // which would give 0.
            return (float) player.XP / (float) GetRequiredXpPerLevel(player);
        }

        /// <summary>
        ///     true if the player has the highest level implemented
        /// </summary>
        public ObscuredBool HasPlayerMaxLevel(SuperSpellPlayer player)
        {
            // Uses >= so a level above the configured maximum still counts as maxed.
            return player.Level >= GetMaximalPlayerLevel();
        }
    }
}
