/*
 * Wraps a PhotonPlayer in a match and mirrors two of its custom properties: the player profile
 * under key pP and a seed under key seed. UpdateProperties reads both back from Photon, and
 * ApplyToPhoton writes the local values and the profile's name up to Photon. Callers therefore
 * re-read after remote changes and apply after local ones.
 */
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Common.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using ExitGames.Client.Photon;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Entities
{
  public class MatchClient
  {
    public readonly PhotonPlayer Player;
    public PhotonPlayerProfile PlayerProfile
    {
      get
      {
        return playerProfile.Value;
      }
      set
      {
        playerProfile.UpdateValue(value);
      }
    }

    public int Seed
    {
      get
      {
        return seed;
      }
      set
      {
        seed.UpdateValue(value);
      }
    }

    public ObscuredInt ClientId => Player.ID;
    public string PlayerName => Player.NickName;
    /// <summary>
    /// Compares object identity with PhotonNetwork.player rather than IDs, so it holds only for
    /// that same PhotonPlayer instance.
    /// </summary>
    public bool IsLocalClient => ReferenceEquals(Player, PhotonNetwork.player);
    public bool HasLoadedScene { get; set; }

    private readonly PhotonProperty<PhotonPlayerProfile> playerProfile = new PhotonProperty<PhotonPlayerProfile>("pP", null);
    /// <summary>
    /// int.MinValue is the default until a seed is read from Photon or set.
    /// </summary>
    private readonly PhotonProperty<int> seed = new PhotonProperty<int>("seed", int.MinValue);

    public MatchClient(PhotonPlayer player)
    {
      Player = player;
      UpdateProperties();
    }

    public void UpdateProperties()
    {
      playerProfile.ParseFromProperties(Player.CustomProperties);
      seed.ParseFromProperties(Player.CustomProperties);
    }

    public void ApplyToPhoton()
    {
      // Dereferences the profile, so it must have been set or parsed before this call; a null
      // profile throws here.
      Player.NickName = playerProfile.Value.PlayerName;
      Player.SetCustomProperties(CreateCustomProperties(false));
    }

    private Hashtable CreateCustomProperties(bool forceUpdate)
    {
      Hashtable properties = new Hashtable();
      playerProfile.ApplyToProperties(properties, forceUpdate);
      seed.ApplyToProperties(properties, forceUpdate);
      return properties;
    }
  }
}
