/*
 * Steps of the matchmaking flow, from disconnected through lobby and room roles to a started
 * match.
 */
namespace Assets._SuperSpellSaga.Scripts
{
    public enum EMatchmakingStates
    {
        Disconnected,
        Connecting,
        ConnectedToMaster,
        Lobby,
        TryToJoinRandomRoom,
        CreatingRoom,
        MasterOfRoom,
        ClientOfRoom,
        MatchStarted
    }
}
