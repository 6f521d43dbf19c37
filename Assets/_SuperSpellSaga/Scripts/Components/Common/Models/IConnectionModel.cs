/*
 * Read-only model of the network connection: flags for connected, connecting, in lobby and in
 * room, plus a single connection state value.
 */
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer;
using GameUtilities.Communication.Models.api;

namespace Assets._SuperSpellSaga.Scripts.Components.Common.Models
{
    public interface IConnectionModel : IModel
    {
        bool IsConnected { get; }
        bool IsConnecting { get; }
        bool InLobby { get; }
        bool InRoom { get; }


        EConnectionState ConnectionState { get; }
    }
}
