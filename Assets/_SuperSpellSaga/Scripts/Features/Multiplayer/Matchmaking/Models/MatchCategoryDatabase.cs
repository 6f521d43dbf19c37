/*
 * Looks up match categories in a serialized array of MatchCategoryDefinition assets by rating,
 * rank, bot power or position.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Definitions;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Models
{
  [Serializable]
  public class MatchCategoryDatabase
  {
    [UnityEngine.SerializeField]
    private MatchCategoryDefinition[] matchCategoryDefinitions;

    public MatchCategoryDefinition[] MatchCategoryDefinitions
    {
      get
      {
        return matchCategoryDefinitions;
      }
    }

    public MatchCategoryDefinition GetMatchCategory(ObscuredInt elo)
    {
      // Scanning from the end returns the last entry whose MinElo is at or below elo; with MinElo
      // values 0, 1000 and 2000, an elo of 1500 gives the middle entry. When elo is below every
      // MinElo it falls back to the first entry, and an empty array throws.
      for (int i = matchCategoryDefinitions.Length - 1; i >= 0; i--)
      {
        if (matchCategoryDefinitions[i].MinElo <= elo)
        {
          return matchCategoryDefinitions[i];
        }
      }

      return matchCategoryDefinitions[0];
    }

    public MatchCategoryDefinition GetMatchCategoryByRank(int rank)
    {
      foreach (var category in matchCategoryDefinitions)
      {
        if (category.Ranking == rank)
        {
          return category;
        }
      }

      return null;
    }

    public MatchCategoryDefinition GetMatchCategoryByPower(float botPower)
    {
      MatchCategoryDefinition selectedMatchCategoryDefinition = null;
      foreach (var matchCategory in matchCategoryDefinitions)
      {
        if (matchCategory.BotPowerLevel <= botPower)
        {
          // Keeps the highest BotPowerLevel not above botPower, and on a tie the later entry wins.
          // Returns null when every level is above botPower.
          if (selectedMatchCategoryDefinition == null || selectedMatchCategoryDefinition.BotPowerLevel <= matchCategory.BotPowerLevel)
          {
            selectedMatchCategoryDefinition = matchCategory;
          }
        }
      }

      return selectedMatchCategoryDefinition;
    }

    public MatchCategoryDefinition GetMatchCategoryByIndex(int index)
    {
      // Returns null instead of throwing for an out-of-range index.
      if (index < 0 || index >= matchCategoryDefinitions.Length)
      {
        return null;
      }

      return matchCategoryDefinitions[index];
    }
  }
}
