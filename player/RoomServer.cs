// The start: hands the room server stand-in (MatchServer, which cannot reference the game) what it needs of the
// game: the codec of event contents (the encrypter of the game's own Photon object, so the server reads and writes
// them as the game's clients do) and the players' match profiles. The one client of this process is the local
// user, so the one profile known is that user's, as the game's own parser writes it for a match. The clan log's chat
// messages travel between two players' processes (PhotonRelay) through the game's own serializers of them. Each
// match result the room server keeps goes to the backend stand-in of this process.
using System.IO;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Photon;
using ExitGames.Client.Photon;
using Galbezo.Network.Encrypter;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityUtilities.Persistence.Serializers.api;

public static partial class Program
{
    public static void ConnectRoomServer()
    {
        MatchServer.Decode = content => PhotonEncrypter().DecryptToObject(content);
        MatchServer.Encode = content => PhotonEncrypter().Encrypt(content);
        MatchServer.PlayerProfile = playerId =>
        {
            IGameState gameState = GlobalContext.GetModel<IGameState>();
            User user = gameState != null ? gameState.User : null;
            if (user == null || (string)user.PlayerId != playerId)
            {
                return null;
            }
            return JsonUtility.ToJson(NetworkParser.ParseMatchPlayerProfile(user), false);
        };
        MatchServer.ResultKept = result => SuperSpellSaga.Backend.BackendServer.Current?.KeepMatchResult(result.MatchId, result.PlayerIds, result.WinnerId, result.Draw, result.AreaBoss, result.Match);
        RegisterChatMessage(200, new ClanLogMessageSerializer());
        RegisterChatMessage(201, new ClanUpdateSerializer());
    }

    private static void RegisterChatMessage<T>(byte code, ISerializer<T> serializer)
    {
        PhotonPeer.RegisterType(typeof(T), code, value =>
        {
            MemoryStream stream = new MemoryStream();
            using (BinaryWriter writer = new BinaryWriter(stream)) serializer.Serialize(writer, (T)value);
            return stream.ToArray();
        }, bytes => serializer.Deserialize(new BinaryReader(new MemoryStream(bytes))));
    }

    private static IEncrypter PhotonEncrypter()
    {
        PhotonGameObject photon = GlobalContext.GetService<PhotonPlugin>().PhotonGameObject;
        return (IEncrypter)typeof(PhotonGameObject).GetField("encrypter", Instance).GetValue(photon);
    }
}
