/*
 * Holds the tuning values of one match category as a Unity asset, created through the editor's
 * asset menu and edited in the inspector. MatchCategoryDatabase keeps an array of these and picks
 * one by MinElo, by Ranking, by BotPowerLevel or by array position, so those four values decide
 * which category a lookup returns. Every value sits in a serialized private field behind a get/set
 * property, and most use ObscuredInt or ObscuredFloat so the value is kept encrypted in memory.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Definitions
{
  [CreateAssetMenu(fileName = "MatchCategoryDefinition_", menuName = "SuperSpellSaga/Meta/Match Category")]
  public class MatchCategoryDefinition : ADefinition
  {
    /// <summary>
    /// Plain int, not obscured. GetMatchCategoryByIndex looks up by array position and never reads
    /// this value.
    /// </summary>
    [SerializeField]
    private int index;
    public int Index
    {
      get
      {
        return index;
      }

      set
      {
        index = value;
      }
    }

    /// <summary>
    /// Stored as a plain int but exposed as ObscuredInt, so each get and set converts between the
    /// two. GetMatchCategoryByRank compares it for equality and returns the first category that
    /// matches.
    /// </summary>
    [SerializeField]
    private int ranking;
    public ObscuredInt Ranking
    {
      get
      {
        return ranking;
      }
      set
      {
        ranking = value;
      }
    }

    /// <summary>
    /// GetMatchCategory returns the last array entry whose MinElo is at or below the player's
    /// value, so the inspector order of categories matters for this field.
    /// </summary>
    [SerializeField]
    private ObscuredInt minElo;
    public ObscuredInt MinElo
    {
      get
      {
        return minElo;
      }
      set
      {
        minElo = value;
      }
    }

    [SerializeField]
    private ObscuredInt maxElo;
    public ObscuredInt MaxElo
    {
      get
      {
        return maxElo;
      }
      set
      {
        maxElo = value;
      }
    }

    /// <summary>
    /// GetMatchCategoryByPower picks the category with the highest BotPowerLevel that does not
    /// exceed the requested power.
    /// </summary>
    [SerializeField]
    private ObscuredFloat botPowerLevel;
    public ObscuredFloat BotPowerLevel
    {
      get
      {
        return botPowerLevel;
      }
      set
      {
        botPowerLevel = value;
      }
    }

    [SerializeField]
    private ObscuredFloat botHandicap;
    public ObscuredFloat BotHandicap
    {
      get
      {
        return botHandicap;
      }

      set
      {
        botHandicap = value;
      }
    }

    [SerializeField]
    private ObscuredInt minEloRange;
    public ObscuredInt MinEloRange
    {
      get
      {
        return minEloRange;
      }

      set
      {
        minEloRange = value;
      }
    }

    [SerializeField]
    private ObscuredInt maxEloRange;
    public ObscuredInt MaxEloRange
    {
      get
      {
        return maxEloRange;
      }

      set
      {
        maxEloRange = value;
      }
    }

    [SerializeField]
    private ObscuredInt positiveEloRange;
    public ObscuredInt PositiveEloRange
    {
      get
      {
        return positiveEloRange;
      }

      set
      {
        positiveEloRange = value;
      }
    }

    [SerializeField]
    private ObscuredInt negativeEloRange;
    public ObscuredInt NegativeEloRange
    {
      get
      {
        return negativeEloRange;
      }

      set
      {
        negativeEloRange = value;
      }
    }

    [SerializeField]
    private ObscuredFloat eloPowerRange;
    public ObscuredFloat EloPowerRange
    {
      get
      {
        return eloPowerRange;
      }

      set
      {
        eloPowerRange = value;
      }
    }

    [SerializeField]
    private ObscuredFloat botRubberbandingMultiplier;
    public ObscuredFloat BotRubberbandingMultiplier
    {
      get
      {
        return botRubberbandingMultiplier;
      }
      set
      {
        botRubberbandingMultiplier = value;
      }
    }

    [SerializeField]
    private ObscuredFloat dynamicEloBoostFactor;
    public ObscuredFloat DynamicEloBoostFactor
    {
      get
      {
        return dynamicEloBoostFactor;
      }
      set
      {
        dynamicEloBoostFactor = value;
      }
    }

    [SerializeField]
    private ObscuredInt teamBonusIncrease;
    public ObscuredInt TeamBonusIncrease
    {
      get
      {
        return teamBonusIncrease;
      }
      set
      {
        teamBonusIncrease = value;
      }
    }
  }
}
