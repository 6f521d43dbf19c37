#pragma warning disable 1591

namespace Assets._SuperSpellSaga.Scripts.Meta.Definitions
{
    public enum EConditionType
    {
        /// <summary>
        /// NONE is 0, so it is the default value when no condition is set. Stored values depend on
        /// member order, so new values should only be added at the end.
        /// </summary>
        NONE,
        QUEST,
        MATCH_REWARD,
        WIN_COUNT_REWARD,
        IDLE_REWARD,
        MATCH_REWARD_FALLBACK,
        MATCH_REWARD_AREA_BOSS,
        FRIENDBONUS_REWARD,
        SHOP,
        ACHIEVEMENT,
        OPPONENT_REWARD,
        FALLBACK_SPELLBOOK,
        AD_REWARD_CHEST,
        AD_OFFER,
        SEASON_END_REWARD,
        SEASON_END,
        SPELL_SHARING,
        /// <summary>
        /// SPELL_POINT_CONVERSION and SPELL_UNLOCK are at the end, after the older values, so the
        /// earlier numbers stay the same.
        /// </summary>
        SPELL_POINT_CONVERSION,
        SPELL_UNLOCK
    }
}
