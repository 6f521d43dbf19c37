/*
 * Holds the command strings for debug cheats as compile-time constants, grouped by game area.
 * Because they are const, their values are copied into each calling assembly when it compiles, so
 * changing a string means rebuilding those callers. Every value shown is distinct; keep new ones
 * unique so no two cheats share a command.
 */
namespace Assets._SuperSpellSaga.Scripts.Cheats
{
    public static class CheatCodes
    {
        //Resources
        public const string GetSoftCurrency      = "getSoftCurrency";
        public const string GetCredits           = "getCredits";
        public const string GetUnlockTokens      = "getUnlockTokens";
        public const string GetHardCurrency      = "getHardCurrency";
        
        //Heroes
        public const string UnlockHero           = "unlockHero";
        public const string UnlockSkin           = "unlockSkin";
        /// <summary>
        /// The command text is unlockHeroes, which differs from the field name, so search by the
        /// string when tracing where it is handled.
        /// </summary>
        public const string UnlockAllHeroes      = "unlockHeroes";
        /// <summary>
        /// The text is unlockSpells, while UnlockSpells further down is unlockSpellsForHero; the
        /// two are easy to mix up.
        /// </summary>
        public const string UnlockAllSpellsForAllHeroes = "unlockSpells";
        /// <summary>
        /// Grouped under Heroes, and its text nextArea drops the Goto prefix of the field name.
        /// </summary>
        public const string GotoNextArea         = "nextArea";
        public const string UnlockDevHeroes      = "unlockDevHeroes";

        //Spellbook
        public const string GetSpellPoints       = "getSpellPoints";

        //Matches
        public const string WinMatch             = "winMatch";
        public const string LoseMatch            = "loseMatch";

        //Win Count
        public const string ResetWinCountReward  = "resetWinCountReward";
        public const string FinishWinCountReward = "finishWinCountReward";

        //Leveling
        public const string LevelUpHero          = "levelUpHero";
        public const string ChangeHeroRank       = "changeHeroRank";
        public const string GetQuest             = "getQuest";
        public const string FinishQuests         = "finishQuests";
        public const string GetInstantReward     = "getInstantReward";
        public const string MaxHeroLevel         = "maxHeroLevel";

        //Friend bonus
        public const string UnlockFriendBonusReward = "unlockFriendBonus";
        public const string AddFriendBonusScore     = "addFriendBonusScore";

        //Campaign
        public const string UnlockBossStage         = "unlockBossStage";
        public const string UnlockNextStage         = "unlockNextStage";

        public const string ResetFreeKeysPackage       = "resetFreeKeysPackage";
        public const string ResetFreeSpellbookPackage  = "resetFreeSpellbookPackage";

        public const string ResetSpellRequest          = "resetSpellRequest";
        public const string ResetSpellSharing          = "resetSpellSharing";

        public const string UnlockAllSkins             = "unlockAllSkins";
        public const string GetSkinFragmentForActiveHero = "getSkinFragmentForActiveHero";
        public const string GetRunes                     = "getRunes";
        /// <summary>
        /// The text is unlockSpellsForHero, distinct from UnlockAllSpellsForAllHeroes, whose text
        /// is unlockSpells.
        /// </summary>
        public const string UnlockSpells                 = "unlockSpellsForHero";

        public const string IncreasePlayerStat = "increasePlayerStat";

        public const string GetReward = "getReward";
        public const string UnlockEmotes = "unlockEmotes";

        public const string SetPremiumScore = "setPremiumScore";

        public const string ResetAdTimer = "resetAdTimer";


        //Endgame
        public const string UnlockEndgame     = "unlockEndgame";
        public const string EndEndgameSeason  = "endEndgameSeason";
        public const string ClearSeasonRewards = "clearSeasonRewards";

        //Community
        public const string AddUserModification = "addUserModification";
        public const string AddRenamingTokens = "addRenamingTokens";

        //Log
        public const string SetLogLevel           = "setLogLevel";
        public const string SetPapertrailEnabled  = "setPapertrailEnabled";
    }
}
