// Stand-in for the game's backend server: what a new account starts with (the values of the game's user setup).
using System.Collections.Generic;

namespace SuperSpellSaga.Backend
{
    /// <summary>
    /// The start values of a new account, filled by whoever starts the server (the player takes
    /// them from the game's UserDefinition).
    /// </summary>
    public class NewPlayerSetup
    {
        public string PlayerName = "You";
        public int SoftCurrency;
        public int HardCurrency;
        public int Credits;
        public int UnlockTokens;
        public int RenamingTokens;
        public int HeroDefinitionId;
        public int SkinDefinitionId;
        public int SpellTreeDefinitionId;
        public int AreaDefinitionId;
        public int StageDefinitionId;
        public List<int> Emotes = new List<int>();
        /// <summary>Every emote of the data's emote database (the "unlockEmotes" cheat unlocks them).</summary>
        public List<int> AllEmotes = new List<int>();
        public int LogLevel;

        /// <summary>
        /// The account level name of a new account (the game's EAccountLevels: DEFAULT, TESTER,
        /// DEVELOPER); whoever starts the server passes the setting on.
        /// </summary>
        public string AccountLevel = "DEFAULT";

        /// <summary>
        /// The slots of the start hero's spell tree as a new account holds them: the spell's
        /// definition id, the default slot index (-1 for none) and the level (the spell's start level
        /// for a slot with a default slot index, else 0: locked). Spells unlocked or selected later
        /// are found by these ids.
        /// </summary>
        public List<StartSpell> StartSpells = new List<StartSpell>();

        public class StartSpell
        {
            public int SpellSlotDefinitionId;
            public int SpellDefinitionId;
            public int SlotIndex;
            public int Level;
        }

        /// <summary>
        /// The stages by stage definition id: an account that reaches a stage gets its map slots.
        /// </summary>
        public Dictionary<int, Stage> Stages = new Dictionary<int, Stage>();

        /// <summary>
        /// A reward's durationInSeconds by reward definition id (-1: none); a quest runs that long.
        /// </summary>
        public Dictionary<int, int> RewardDurations = new Dictionary<int, int>();

        /// <summary>
        /// The upgrade costs of each spell's category by spell definition id, one a level from
        /// level 1 (the game's UpgradeCosts).
        /// </summary>
        public Dictionary<int, List<UpgradeCost>> SpellUpgradeCosts = new Dictionary<int, List<UpgradeCost>>();

        /// <summary>
        /// The unlock token costs of each spell's category by spell definition id, one an unlock
        /// the hero has done (the game's spellUnlockCosts).
        /// </summary>
        public Dictionary<int, List<int>> SpellUnlockCosts = new Dictionary<int, List<int>>();

        /// <summary>
        /// The XP each level-up of a hero asks, by hero definition id, from level 1 (the game's
        /// requiredLevelXpAmount); the last level is one past the list.
        /// </summary>
        public Dictionary<int, List<int>> HeroLevelXp = new Dictionary<int, List<int>>();

        /// <summary>
        /// The lowest Elo of each rank (the game's match categories: ranking and MinElo); a hero's
        /// rank is the highest whose lowest Elo its Elo reaches.
        /// </summary>
        public SortedDictionary<int, int> RankMinElo = new SortedDictionary<int, int>();

        /// <summary>
        /// The spell points a clan request asks for, by area definition id and spell definition id
        /// (the area's spell sharing request size of the spell's category).
        /// </summary>
        public Dictionary<int, Dictionary<int, int>> SpellPointRequestSizes = new Dictionary<int, Dictionary<int, int>>();

        /// <summary>
        /// The playable heroes by hero definition id (the start hero among them): what an account
        /// that unlocks one gets.
        /// </summary>
        public Dictionary<int, Hero> Heroes = new Dictionary<int, Hero>();

        /// <summary>
        /// The areas by area definition id, and the first of their chain.
        /// </summary>
        public Dictionary<int, Area> Areas = new Dictionary<int, Area>();
        public int FirstAreaId;

        /// <summary>
        /// The reward definitions by id: what collecting one grants.
        /// </summary>
        public Dictionary<int, Reward> Rewards = new Dictionary<int, Reward>();

        /// <summary>
        /// The shop packages (and the areas' idle-reward and hero-key packages) by definition id.
        /// </summary>
        public Dictionary<int, ShopPackage> ShopPackages = new Dictionary<int, ShopPackage>();

        /// <summary>
        /// The player stats of the achievement database by stat type name.
        /// </summary>
        public Dictionary<string, PlayerStat> PlayerStats = new Dictionary<string, PlayerStat>();

        /// <summary>
        /// What a currency cheat that sends no amount grants, by the account's currency field
        /// (softCurrency, hardCurrency, credits, unlockTokens), and a runes cheat: the dearest single
        /// price the data asks in it, so that one cheat pays for any one thing.
        /// </summary>
        public Dictionary<string, int> CheatAmounts = new Dictionary<string, int>();
        public int CheatRunes;

        /// <summary>
        /// The game's win-count rule (WinCountRewardHelper): the victories and the seconds a
        /// win-count reward asks before it can be collected.
        /// </summary>
        public int WinCountRequiredWins;
        public int WinCountCooldown;

        /// <summary>
        /// The game's idle-reward storage (User.IdleRewardStorage): the stacks it holds at most.
        /// </summary>
        public int IdleRewardMaxStacks;

        /// <summary>
        /// The soft currency a clan costs to create (UserDefinition.clanCreationCost).
        /// </summary>
        public int ClanCreationCost;

        /// <summary>
        /// The stage points a won match adds (the game's own match reward, GetMatchRewardRequestResponseCreator);
        /// the account's victory points rise by as many.
        /// </summary>
        public int MatchStagePoints;

        /// <summary>
        /// The share of a quest's duration its ad bonus takes off, and its part of the quest's bonus
        /// (the game's AdService.GetQuestAdBonus).
        /// </summary>
        public float QuestAdBonus;

        /// <summary>
        /// A quest's bonus share for each level of a support hero (the game's SuperSpellTypes.GetSupportSlotBonus).
        /// </summary>
        public float QuestSupportBonusPerLevel;

        public class Hero
        {
            public int DefaultSkinId;
            public int SpellTreeDefinitionId;
            /// <summary>The runes that unlock it for an account that does not hold it (0: none asked).</summary>
            public int RunesToUnlock;
            /// <summary>Every slot of its spell tree, as a new account holds the start hero's.</summary>
            public List<StartSpell> Spells = new List<StartSpell>();
            /// <summary>Its skins by skin definition id.</summary>
            public Dictionary<int, Skin> Skins = new Dictionary<int, Skin>();
        }

        public class Skin
        {
            public int PricePerFragment;
            public int RequiredFragments;
        }

        public class Area
        {
            public int NextAreaId = -1;
            public List<int> StageIds = new List<int>();
            public List<int> RewardIds = new List<int>();
            public int IdleRewardPackageId = -1;
            public int HeroKeysPackageId = -1;
            public bool Endgame;
        }

        /// <summary>
        /// A reward definition: its condition type name (EConditionType), duration (-1: none),
        /// weight among the area's rewards of its condition, what it grants, and for a quest the
        /// hard currency a parallel start costs (QuestDetails.StartParalellPrice).
        /// </summary>
        public class Reward
        {
            public string ConditionType;
            public int Duration = -1;
            public int Weight = 1;
            public int ParallelQuestPrice;
            /// <summary>The friend bonus score a friend bonus reward asks (FriendBonusDetails.MinScore).</summary>
            public int FriendBonusMinScore;
            /// <summary>An opponent reward's level delta bounds, both held (OpponentRewardDetails: minimal, maximal); null for other rewards.</summary>
            public int[] OpponentLevelDeltas;
            /// <summary>A quest's hero slots: the mana definition ids of its first hero slot list.</summary>
            public List<int> HeroSlots = new List<int>();
            public List<RewardItem> Items = new List<RewardItem>();
        }

        /// <summary>
        /// One entry of a reward list: the reward type name (ERewardType), the amount between min
        /// and max, the chance it is granted at all and the definitions it names with their weights.
        /// </summary>
        public class RewardItem
        {
            public string Type;
            public float Min;
            public float Max;
            public float Chance = 1;
            public List<Defined> Defined = new List<Defined>();
            /// <summary>Spell points the player may convert (the reward's spell point details allow it).</summary>
            public bool Convertible;
        }

        /// <summary>
        /// A definition a reward entry names: its kind (Hero, Spell, Skin, Reward), id, the hero of
        /// a skin, its weight.
        /// </summary>
        public class Defined
        {
            public string Kind;
            public int Id;
            public int HeroId;
            public int Weight;
        }

        /// <summary>
        /// A shop package: its type name (EShopPackageType), payment type name (EShopPaymentType),
        /// cost and reward (-1: none).
        /// </summary>
        public class ShopPackage
        {
            public string Type;
            public string PaymentType;
            public int Amount;
            public int RewardDefinitionId = -1;
        }

        /// <summary>
        /// A player stat: its start value and milestones (the counter each asks, its reward).
        /// </summary>
        public class PlayerStat
        {
            public int InitValue;
            public List<int> MilestoneCounters = new List<int>();
            public List<int> MilestoneRewards = new List<int>();
        }

        public class Stage
        {
            public int AreaDefinitionId;
            /// <summary>The stage points the stage asks: a win then moves on to the next stage, on the area's last the area boss can be fought.</summary>
            public int Points;
            public List<MapSlot> MapSlots = new List<MapSlot>();
        }

        /// <summary>
        /// A map slot and the reward it gets when its stage is reached (its unlock reward, -1 for
        /// none); a quest's hero slots are the mana definition ids of its first hero slot list.
        /// </summary>
        public class MapSlot
        {
            public int MapSlotDefinitionId;
            public int RewardDefinitionId = -1;
            public bool Quest;
            /// <summary>An ad chest can be placed in it (MapSlotDefinition.AcceptAdChests).</summary>
            public bool AcceptsAdChests;
            public List<int> HeroSlots = new List<int>();
        }

        public class UpgradeCost
        {
            public int SpellPoints;
            public int SoftCurrency;
            public int XpForHero;
        }
    }
}
