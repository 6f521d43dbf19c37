namespace Assets._SuperSpellSaga.Scripts.Meta.Definitions
{
    /// <summary>
    /// Reward types.
    /// </summary>
    public enum ERewardType
    {
        /// <summary>
        /// None
        /// </summary>
        NONE = -1,
        
        /// <summary>
        /// Soft Currency
        /// </summary>
        SOFT_CURRENCY,

        /// <summary>
        /// Hard Currency
        /// </summary>
        HARD_CURRENCY,

        /// <summary>
        /// Hero Runes
        /// </summary>
        HERO_RUNES,

        /// <summary>
        /// Skill Points
        /// </summary>
        SPELL_POINTS,

        /// <summary>
        /// Stage Points
        /// </summary>
        STAGE_POINTS,

        /// <summary>
        /// Map Reward
        /// </summary>
        MAP_REWARD,
      
        /// <summary>
        /// Hero Key
        /// </summary>
        HERO_KEYS,
      
      	/// <summary>
        /// Skin Fragment
        /// </summary>
        SKIN_FRAGMENT,

        /// <summary>
        /// Credits
        /// </summary>
        CREDITS,

        /// <summary>
        /// Skin Fragment Counter
        /// </summary>
        SKIN_FRAGMENT_COUNTER,
      
        /// <summary>
        /// Premium Score
        /// </summary>
        PREMIUM_SCORE,
      
        /// <summary>
        /// Unlock Tokens
        /// </summary>
        UNLOCK_TOKENS
    }
}
