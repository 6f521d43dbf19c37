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
    }
}
