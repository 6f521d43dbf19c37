/*
 * Wraps a PhotonPlayer seen from the room and tracks whether it is a spectator, read from the
 * spectator custom property, which starts as false.
 */
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Common.Entities;
using CodeStage.AntiCheat.ObscuredTypes;
using ExitGames.Client.Photon;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Entities
{
  public class RoomClient
  {
    public readonly PhotonPlayer Player;

    public ObscuredInt ClientId => Player.ID;
    public bool IsSpectator => isSpectator;

    protected readonly PhotonProperty<bool> isSpectator = new PhotonProperty<bool>("spectator", false);

    public RoomClient(PhotonPlayer player)
    {
      Player = player;
      ParseProperties(player.CustomProperties);
    }

    /// <summary>
    /// Call again after Photon reports changed player properties, because the constructor reads
    /// them only once.
    /// </summary>
    public void UpdateProperties()
    {
      ParseProperties(Player.CustomProperties);
    }

    protected void ParseProperties(Hashtable properties)
    {
      isSpectator.ParseFromProperties(properties);
    }
  }
}
