/*
 * Holds matchmaking time limits as one editor-created asset. The defaults below apply until the
 * inspector overrides them, and code can only read each value through its property.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Definitions
{
  [CreateAssetMenu(fileName = "MatchmakingDefinition_", menuName = "SuperSpellSaga/Matchmaking/Matchmaking - Definition")]
  public class MatchmakingDefinition : ScriptableObject
  {
    /// <summary>
    /// The backing field is an ObscuredInt, so the value is cast to int and then widened to
    /// ObscuredFloat; a setting of 10 is read as 10.0.
    /// </summary>
    public ObscuredFloat MaxDurationForcedBot
    {
      get
      {
        return (int)maxDurationForcedBot;
      }
    }

    public ObscuredFloat MaxDurationMaster
    {
      get
      {
        return maxDurationMaster;
      }
    }

    public ObscuredFloat MaxDurationClient
    {
      get
      {
        return maxDurationClient;
      }
    }

    public ObscuredFloat MinDurationMaster
    {
      get
      {
        return minDurationMaster;
      }
    }

    public ObscuredFloat MinDurationClient
    {
      get
      {
        return minDurationClient;
      }
    }

    public ObscuredFloat LevelTolerance
    {
      get
      {
        return levelTolerance;
      }
    }

    /// <summary>
    /// Takes whole numbers only, unlike the other durations, which accept fractions.
    /// </summary>
    [SerializeField]
    private ObscuredInt maxDurationForcedBot = 10;

    [SerializeField]
    private ObscuredFloat maxDurationMaster = 10f;

    [SerializeField]
    private ObscuredFloat minDurationMaster = 5f;

    [SerializeField]
    private ObscuredFloat minDurationClient = 10f;

    [SerializeField]
    private ObscuredFloat maxDurationClient = 10f;

    [SerializeField]
    private ObscuredFloat levelTolerance = 1f;
  }
}
