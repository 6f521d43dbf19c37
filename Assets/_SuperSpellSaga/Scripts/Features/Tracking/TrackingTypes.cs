/*
 * Names the event types that go with tracking data, as const strings whose values are the event
 * names themselves. Values mix PascalCase and snake_case by group, and some coincide with
 * TrackingMetrics or TrackingAttributes values, so the same text appears in more than one class.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Tracking
{
    /// <summary>
    /// Types used for tracking events. Mainly based off the GMC metrics, so do not change them arbitrarily.
    /// </summary>
    public static class TrackingTypes
    {
        /// <summary>
        /// Tutorial level start and finish plus progress events, in PascalCase.
        /// </summary>
        public const string TUTORIAL_LEVEL_START = "TutorialLevelStart";
        public const string TUTORIAL_LEVEL_FINISH = "TutorialLevelFinish";
        public const string TUTORIAL_PROGRESS = "TutorialProgress";

        public const string TUTORIAL = "Tutorial";
        public const string CHANGED_NAME = "changed_name";

        /// <summary>
        /// Area and stage events come as start and finish pairs.
        /// </summary>
        public const string AREA_START = "AreaStart";
        public const string AREA_FINISH = "AreaFinish";
        public const string STAGE_START = "StageStart";
        public const string STAGE_FINISH = "StageFinish";
        
        /// <summary>
        /// Match outcome events, one per result.
        /// </summary>
        public const string MATCH_WON = "MatchWon";
        public const string MATCH_LOST = "MatchLost";

        public const string BATTLE = "battle";

        public const string COLLECTED_WIN_COUNT_REWARD = "CollectedWinCountReward";
        public const string COLLECTED_IDLE_REWARD = "CollectedIdleReward";
        public const string COLLECTED_HERO_KEYS = "CollectedHeroKeys";

        public const string QUEST_STARTED = "QuestStarted";
        public const string QUEST_REWARD_COLLECTED = "QuestRewardCollected";
        public const string INSTANT_REWARD_COLLECTED = "InstantRewardCollected";

        public const string BOUGHT_PACKAGE = "BoughtPackage";
        public const string PURCHASED_IN_APP = "PurchasedInApp";
        public const string PURCHASED_IN_APP_VERIFIED = "PurchasedInAppVerified";
        /// <summary>
        /// SPELL_UPGRADE stays PascalCase while SPELLBOOKS right after it is lowercase.
        /// </summary>
        public const string SPELL_UPGRADE = "SpellUpgrade";
        public const string SPELLBOOKS = "spellbooks";
        /// <summary>
        /// These three have the same text as TrackingMetrics.HeroRunes, SoftCurrency and
        /// HardCurrency.
        /// </summary>
        public const string HERO_RUNES = "HeroRunes";
        public const string SOFT_CURRENCY = "SoftCurrency";
        public const string HARD_CURRENCY = "HardCurrency";
        public const string PURCHASE_ITEM = "purchase_item";
        
        /// <summary>
        /// Event types from here on are snake_case; KEYS_EARNED has the same text as
        /// TrackingAttributes.KeysEarned.
        /// </summary>
        public const string CURRENCY_EARNED = "currency_earned";
        public const string USER_PROGRESS = "user_progress";
        public const string OPEN_SHOP = "open_shop";
        public const string KEYS_EARNED = "keys_earned";
        public const string DAILY_SUMMONING = "daily_summoning";
        public const string QUESTS = "quests";
        public const string ACHIEVEMENTS = "achievements";

        /// <summary>
        /// The remaining snake_case types, one per event group.
        /// </summary>
        public const string SHOP_PURCHASE = "shop_purchase";
        public const string KTPLAY = "ktplay";
        public const string AD_VIEW = "ad_view";
        public const string CLAN_INTERACTION = "clan_interaction";
        public const string PROMOTION = "promotion";
    }
}
