/*
 * Kinds of player statistics, each given its own explicit integer value from 0 to 30.
 */
namespace _SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers
{
  public enum EPlayerStatTypes
  {
    /// <summary>
    /// The numbers are written out, so reordering or inserting entries leaves every existing value
    /// unchanged; a new kind would take 31.
    /// </summary>
    AreaUnlocked = 0,
    BossfightsWon = 1,
    FriendBonusCollected = 2,
    HeroLevelUp = 3,
    HeroUnlocked = 4,
    MatchLost = 5,
    MatchPlayed = 6,
    MatchWon = 7,
    QuestFinished = 8,
    SpellUpgraded = 9,
    StageUnlocked = 10,
    WinCountCollected = 11,
    SpellLevelReached = 12,
    HeroLevelReached = 13,
    SpellsUnlocked = 14,
    HeroRankReached = 15,
    EndgameProgress = 16,
    TotalSoftCurrencySpend = 17,
    TotalHardCurrencySpend = 18,
    TotalCreditsSpend = 19,
    MatchPvpPlayed = 20,
    MatchPvpWon = 21,
    MatchPvpLost = 22,
    MatchBotPlayed = 23,
    MatchBotWon = 24,
    MatchBotLost = 25,
    TotalKeysSpend = 26,
    MatchBossPlayed = 27,
    MatchBossWon = 28,
    MatchBossLost = 29,
    HighestScoreReached = 30
  }
}
