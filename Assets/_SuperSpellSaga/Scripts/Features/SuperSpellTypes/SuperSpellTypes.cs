/*
 * Shared time constants in seconds and a linear level bonus.
 */
namespace Assets._SuperSpellSaga.Scripts
{
    public static class SuperSpellTypes
    {
        public const int ONE_MINUTE_IN_SECONDS = 60;
        public const int ONE_HOUR_IN_SECONDS = 3600;
        public const int ONE_DAY_IN_SECONDS = 86400;

        public const float QUEST_SLOT_LEVEL_MODIFIER = 0.07f;
        
        /// <summary>
        /// Grows by 0.07 per level: level 10 gives about 0.7, level 0 gives 0.
        /// </summary>
        public static float GetSupportSlotBonus(int heroLevel)
        {
            return heroLevel * QUEST_SLOT_LEVEL_MODIFIER;
        }
    }
}
