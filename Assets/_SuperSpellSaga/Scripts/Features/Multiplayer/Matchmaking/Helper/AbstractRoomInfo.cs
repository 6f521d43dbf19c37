/*
 * Base for room descriptions used in matchmaking. Subclasses turn their values into Photon room
 * properties, room options and a lobby filter query, while this class tracks a matchmaking
 * deadline in Unity game time.
 */
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Entities;
using CodeStage.AntiCheat.ObscuredTypes;
using ExitGames.Client.Photon;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Helper
{
  public abstract class AbstractRoomInfo : IPhotonEntity
  {
    /// <summary>
    /// -1 marks that no deadline is set, and every reader checks for a negative value first.
    /// </summary>
    private ObscuredFloat matchmakingTimeOut = -1f;
    private ObscuredFloat matchmakingStartTime = -1f;

    public abstract void UpdateProperties(Hashtable properties);

    public abstract Hashtable CreateProperties(bool forceUpdate);

    public abstract RoomOptions CreateRoomOptions();

    public abstract string CreateSqlQuery(int attempt);

    public void SetMatchmakingTimeLeft(float timeLeft)
    {
      matchmakingStartTime = Time.time;
      matchmakingTimeOut = matchmakingStartTime + timeLeft;
    }

    protected ObscuredFloat GetMatchmakingTimeout()
    {
      return matchmakingTimeOut;
    }

    public float GetMatchmakingTimeLeft()
    {
      if (matchmakingTimeOut >= 0f)
      {
        // Re-keys the obscured value on each read, so its encrypted form in memory keeps changing
        // while the value stays the same.
        matchmakingTimeOut.RandomizeCryptoKey();

        return matchmakingTimeOut - Time.time;
      }

      return float.MaxValue;
    }

    public float GetMatchmakingTimeLerp()
    {
      if (matchmakingTimeOut >= 0f)
      {
        var elapsedSeconds = Time.time - matchmakingStartTime;
        var totalDuration = matchmakingTimeOut - matchmakingStartTime;

        // Example: a 10 second limit set at time 100 gives 0.5 at time 105 and stays at 1 after
        // time 110.
        return Mathf.Clamp01(elapsedSeconds / totalDuration);
      }

      return 0f;
    }
  }
}
