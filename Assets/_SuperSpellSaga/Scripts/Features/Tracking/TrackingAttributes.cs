/*
 * Collects the key strings that tag tracking event fields. Each member is a const string, so the
 * compiler copies its value into every place that uses it, and the value, not the member name, is
 * the key text. Values mix snake_case and PascalCase, and several differ from their member names,
 * so anything matching keys must use the exact strings below.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Tracking
{
    /// <summary>
    /// Attributes used for tracking events. Mainly based off the GMC metrics, so do not change them arbitrarily.
    /// </summary>
    public static class TrackingAttributes
    {
        /// <summary>
        /// Generic keys for an event's action, name and value, all plain lowercase words.
        /// </summary>
        public const string Action = "action";
        public const string Name = "name";
        public const string Value = "value";

        /// <summary>
        /// SOURCE has an upper-case member name but lowercase key text; the item and source keys
        /// that follow are all snake_case.
        /// </summary>
        public const string SOURCE = "source";
        public const string ItemId = "item_id";
        public const string SourceId = "source_id";
        public const string ItemCategory = "item_category";
        public const string SourceCategory = "source_category ";
        public const string NewItemLevel = "new_item_level";
        public const string Quantity = "quantity";
        public const string Location = "location";
        public const string GoldSpent = "gold_spent";
        public const string GemsSpent = "gems_spent";
        public const string RunesSpent = "runes_spent";
        /// <summary>
        /// The key drops the word unlock: UnlockTokensSpent has the text "tokens_spent", matching
        /// UnlockTokensEarned as "tokens_earned" further down.
        /// </summary>
        public const string UnlockTokensSpent = "tokens_spent";
        public const string KeysSpent = "keys_spent";
        /// <summary>
        /// Spell points are one word in the key, "spellpoints_spent", even though the member name
        /// splits them.
        /// </summary>
        public const string SpellPointsSpent = "spellpoints_spent";
        public const string SkinUnlock = "skin_unlock";

        /// <summary>
        /// Quest context keys; the quest's area and the player's current area are separate fields.
        /// </summary>
        public const string AdditionalQuest = "additional_quest";
        public const string QuestLength = "quest_length";
        public const string QuestTime = "quest_time";
        public const string QuestLocationArea = "quest_location_area";
        public const string PlayerCurrentArea = "player_current_area";

        public const string MainHero = "main_hero";
        public const string SupportHeroes = "support_heroes";
        public const string QuestBonus = "quest_bonus";

        /// <summary>
        /// Hero unlock, unlock progress and hero_unlocked are three separate keys, followed by
        /// achievement, target, error and rename keys.
        /// </summary>
        public const string HeroUnlock = "hero_unlock";
        public const string HeroUnlockProgress = "hero_unlock_progress";
        public const string HeroUnlocked = "hero_unlocked";
        public const string AchievementId = "achievement_id";
        public const string TargetPlayerTag = "target_player_tag";
        public const string Error = "error";
        public const string OldName = "old_name";
        public const string NewName = "new_name";

        // Multiplayer
        public const string OpponentHeroId = "OpponentHeroId";

        /// <summary>
        /// In this group and the Area, Tutorial and purchase groups below, values are PascalCase
        /// equal to the member name, so SpellId has the text "SpellId"; QuestId and SPELLBOOK_ID
        /// are exceptions and stay snake_case.
        /// </summary>
        public const string SpellId = "SpellId";
        public const string RewardId = "RewardId";
        public const string QuestId = "quest_id";
        public const string SPELLBOOK_ID = "spellbook_id";

        public const string Area = "Area";
        public const string AreaId = "AreaId";
        public const string AreaIndex = "AreaIndex";
        public const string Stage = "Stage";
        public const string StageId = "StageId";
        public const string StageAreaIndex = "StageAreaIndex";

        /// <summary>
        /// The key text drops the Tutorial prefix: TutorialProgress is "Progress" and
        /// TutorialLevelIndex is "LevelIndex".
        /// </summary>
        public const string TutorialProgress = "Progress";
        public const string TutorialLevelIndex = "LevelIndex";

        /// <summary>
        /// Purchase keys, all PascalCase, covering product, price, currency, transaction and store
        /// details.
        /// </summary>
        public const string ProductId = "ProductId";
        public const string PackageId = "PackageId";
        public const string FormattedPrice = "FormattedPrice";
        public const string Currency = "Currency";
        public const string TransactionId = "TransactionId";
        public const string Store = "Store";
        public const string Payload = "Payload";
        public const string TestPayment = "TestPayment";
        public const string TrackingPrice = "TrackingPrice";
        public const string TrackingCurrency = "TrackingCurrency";

        /// <summary>
        /// OpponentPlayerType stays PascalCase, while the battle keys that follow return to
        /// snake_case.
        /// </summary>
        public const string OpponentPlayerType = "OpponentPlayerType";
        public const string TimeToBattle = "time_to_battle";
        public const string PlayerArea = "player_area";
        public const string PlayerStage = "player_stage";
        public const string BattleId = "battle_id";
        public const string BattleType = "battle_type";
        public const string BattleResult = "battle_result";
        public const string BattleTime = "battle_time";
        public const string HeroId = "hero_id";
        public const string SkinId = "skin_id";
        public const string HeroSkillRank = "hero_skill_rank";
        public const string NewSkillRank = "new_skill_rank";
        public const string HeroLevel = "hero_level";
        /// <summary>
        /// The member is spelled EnemeyId and must be referenced that way, but its key text is
        /// "enemy_id".
        /// </summary>
        public const string EnemeyId = "enemy_id";
        public const string OriginalEnemyId = "original_enemy_id";
        public const string EnemyHeroId = "enemy_hero_id";
        /// <summary>
        /// The skin key here is "enemy_hero_skinid", without the underscore that SkinId's "skin_id"
        /// has.
        /// </summary>
        public const string EnemyHeroSkinId = "enemy_hero_skinid";
        public const string EnemyHeroLevel = "enemy_hero_level";
        public const string EnemyHeroSkillRank = "enemy_hero_skill_rank";
        public const string EnemyHpStart = "enemy_hp_start";
        public const string SkillRankBonusApplied = "skill_rank_bonus_applied";
        public const string DailySummoningCooldown = "daily_summoning_cooldown";
        public const string HasKeys = "has_keys";
        public const string HeroKeyBalanceStart = "hero_key_balance_start";
        public const string ChestOpened = "chest_opened";
        public const string NewArea = "new_area";
        public const string NewStage = "new_stage";
        public const string HeroSpelldeck = "hero_spelldeck";
        public const string EnemySpelldeck = "enemy_spelldeck";
        public const string HeroLevelDiff = "hero_level_diff";
        public const string HeroRankDiff = "hero_rank_diff";
        public const string MatchViolations = "match_violations";

        public const string Promo = "promo";
        public const string FreeItems = "free_items";

        /// <summary>
        /// Shop keys come in families of a base key plus numbered variants: spellbook, runes and
        /// gold go up to _3, gems up to _6, and no constant exists beyond those.
        /// </summary>
        public const string ShopSpellbook = "shop_spellbook";
        public const string ShopSpellbook1 = "shop_spellbook_1";
        public const string ShopSpellbook2 = "shop_spellbook_2";
        public const string ShopSpellbook3 = "shop_spellbook_3";

        public const string ShopRunes = "shop_runes";
        public const string ShopRunes1 = "shop_runes_1";
        public const string ShopRunes2 = "shop_runes_2";
        public const string ShopRunes3 = "shop_runes_3";

        public const string ShopGems = "shop_gems";
        public const string ShopGems1 = "shop_gems_1";
        public const string ShopGems2 = "shop_gems_2";
        public const string ShopGems3 = "shop_gems_3";
        public const string ShopGems4 = "shop_gems_4";
        public const string ShopGems5 = "shop_gems_5";
        public const string ShopGems6 = "shop_gems_6";

        public const string ShopGold = "shop_gold";
        public const string ShopGold1 = "shop_gold_1";
        public const string ShopGold2 = "shop_gold_2";
        public const string ShopGold3 = "shop_gold_3";

        /// <summary>
        /// Earned amounts per currency or item; KeysEarned has the same text as
        /// TrackingTypes.KEYS_EARNED.
        /// </summary>
        public const string GoldEarned = "gold_earned";
        public const string RunesEarned = "runes_earned";
        public const string GemsEarned = "gems_earned";
        public const string UnlockTokensEarned = "tokens_earned";
        public const string VpEarned = "vp_earned";
        public const string SkinFragmentEarned = "skin_fragment_earned";
        public const string SpellsEarned = "spells_earned";
        public const string GemsCost = "gems_cost";
        public const string KeysEarned = "keys_earned";
        /// <summary>
        /// Hero key starting balance, keys received and closing balance are three separate keys.
        /// </summary>
        public const string HeroKeysStartingBalance = "hero_keys_starting_balance";
        public const string HeroKeysReceived = "hero_keys_received";
        public const string HeroKeysClosingBalance = "hero_keys_closing_balance";

        public const string TimeSpent = "time_spent";

        /// <summary>
        /// RewardQuantity is a composite format string:
        /// string.Format(TrackingAttributes.RewardQuantity, 2) gives "reward_quantity_2", while
        /// using it unformatted leaves the literal {0} in the key.
        /// </summary>
        public const string RewardQuantity = "reward_quantity_{0}";
        public const string RewardCombination = "reward_type_combination";
        
        /// <summary>
        /// Clan keys, all snake_case, describing the clan and the player's role in it.
        /// </summary>
        public const string ClanName = "clan_name";
        public const string ClanId = "clan_id";
        public const string ClanRole = "clan_role";
        public const string TotalMemberCount = "total_member_count";
        public const string ClanTag = "clan_tag";
        public const string ClanVP = "clan_vp";
        public const string ClanStatus = "clan_status";
        public const string ClanRegion = "clan_region";
    }
}
