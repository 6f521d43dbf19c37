/*
 * Describes a two-player clan training room. It publishes the game mode id and clan tag as room
 * properties, lists just those two in the lobby, and builds a lobby query that matches rooms with
 * the same pair. CreateRoomOptions takes the initial room properties from CreateProperties, which
 * also attaches the stage, the match service endpoint, the decrypted API key and the application
 * version.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Others.Configs;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Common.Entities;
using CodeStage.AntiCheat.ObscuredTypes;
using ExitGames.Client.Photon;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Network.ConnectionProvider;
using Galbezo.Scripts.Logger;
using Galbezo.Scripts.Utility.Sha256.Services;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Helper
{
  public class ClanTrainingMatchRoomInfo : AbstractRoomInfo
  {
    private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ClanTrainingMatchRoomInfo));

    private readonly PhotonProperty<int> gameModeId = new PhotonProperty<int>("C0", int.MinValue);
    private readonly PhotonProperty<string> clanTag = new PhotonProperty<string>("C1", string.Empty);

    public ClanTrainingMatchRoomInfo(IGameMode gameMode, string clanTag)
    {
      this.gameModeId.UpdateValue(gameMode.Id);
      this.clanTag.UpdateValue(clanTag);
    }

    public override void UpdateProperties(Hashtable properties)
    {
      gameModeId.ParseFromProperties(properties);
      clanTag.ParseFromProperties(properties);
    }

    public override Hashtable CreateProperties(bool forceUpdate)
    {
      Hashtable properties = new Hashtable();
      gameModeId.ApplyToProperties(properties, forceUpdate);
      clanTag.ApplyToProperties(properties, forceUpdate);

      var connectionInfo = global::GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<AwsConnectionInfo>();
      // These extra entries are written on every call whatever forceUpdate is, and they are not
      // listed in the lobby.
      properties["stage"] = connectionInfo.Stage;

      var serviceInfo = connectionInfo.GetServiceInfo("match");
      properties["url"] = serviceInfo.Endpoint;
      properties["apiKey"] = serviceInfo.ApiKey.GetDecrypted();

      properties["version"] = UnityEngine.Application.version;

      return properties;
    }

    public override RoomOptions CreateRoomOptions()
    {
      RoomOptions roomOptions = new RoomOptions();
      roomOptions.MaxPlayers = 2;
      // Photon takes these in milliseconds: a player may rejoin within 3 seconds, and an empty
      // room stays alive for 10 seconds.
      roomOptions.PlayerTtl = 3000;
      roomOptions.EmptyRoomTtl = 10000;
      roomOptions.Plugins = new string[] { "FriendMatchPlugin" };
      // Only lobby-listed properties can be used in the query from CreateSqlQuery, so both keys
      // must stay in this list.
      roomOptions.CustomRoomPropertiesForLobby = new string[]
      {
        gameModeId.Key, clanTag.Key
      };
      roomOptions.CustomRoomProperties = CreateProperties(true);
      return roomOptions;
    }

    public override string CreateSqlQuery(int attempt)
    {
      // Doubles single quotes so the tag stays one string literal; mode 3 with tag O'K gives C0 =
      // 3 AND C1 = 'O''K'. The attempt number does not change the query.
      string escapedClanTag = (clanTag.Value ?? string.Empty).Replace("'", "''");
      return $"{gameModeId.Key} = {gameModeId.Value} AND {clanTag.Key} = '{escapedClanTag}'";
    }
  }
}
