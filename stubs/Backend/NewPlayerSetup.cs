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
        /// The XP each level-up of a hero asks, by hero definition id, from level 1 (the game's
        /// requiredLevelXpAmount); the last level is one past the list.
        /// </summary>
        public Dictionary<int, List<int>> HeroLevelXp = new Dictionary<int, List<int>>();

        /// <summary>
        /// The spell points a clan request asks for, by area definition id and spell definition id
        /// (the area's spell sharing request size of the spell's category).
        /// </summary>
        public Dictionary<int, Dictionary<int, int>> SpellPointRequestSizes = new Dictionary<int, Dictionary<int, int>>();

        public class Stage
        {
            public int AreaDefinitionId;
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
