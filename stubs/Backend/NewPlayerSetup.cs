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
    }
}
