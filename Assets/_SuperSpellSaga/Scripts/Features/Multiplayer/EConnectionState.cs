/*
 * Network connection stage: not connected, in a lobby or in a room.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer
{
    public enum EConnectionState
    {
        NotConnected,

        Lobby,

        Room
    }
}
