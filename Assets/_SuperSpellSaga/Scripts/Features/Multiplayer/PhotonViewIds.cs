/*
 * Fixed Photon view ids: match 124, matchmaking handlers 126 to 129, emote manager 130.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer
{
    public static class PhotonViewIds
    {
        public const int MatchmakingRpcHandler = 126;

        public const int DefaultMatchmakingRpcHandler = 127;

        public const int FriendMatchmakingRpcHandler = 128;

        public const int ArenaMatchmakingRpcHandler = 129;

        /// <summary>
        /// Listed out of numeric order; 125 is unassigned.
        /// </summary>
        public const int MatchRpcHandler = 124;

        public const int EmoteManager = 130;
    }
}
