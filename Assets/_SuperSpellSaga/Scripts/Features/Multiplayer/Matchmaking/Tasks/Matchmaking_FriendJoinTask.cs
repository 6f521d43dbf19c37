/*
 * Friend-match variant of the join task that caps retries. Both join-failure callbacks fail with
 * TooManyAttempts when the attempt count is a multiple of ten. Otherwise they hand over to the
 * base random-join retry path, which stops the timers and starts a new attempt.
 */
using Galbezo.Scripts.Logger;
using ExitGames.Client.Photon.Lite;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Tasks
{
    public class Matchmaking_FriendJoinTask : Matchmaking_JoinTask
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(Matchmaking_FriendJoinTask));

        public Matchmaking_FriendJoinTask(Helper.AbstractRoomInfo roomInfo, int requiredPlayerCount, TypedLobby lobby) : base (roomInfo, requiredPlayerCount, lobby)
        {
        }

        public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
        {
            LOGGER.LogInfo("OnPhotonJoinRoomFailed - Start Retry! Message: {0}", codeAndMsg[1]);
            // Attempt is raised before each join request, so it is at least 1 here. Failures of
            // attempts 1 to 9 retry, and the failure of attempt 10 ends the task.
            if( this.Attempt % 10 == 0)
            {
                OnFailed(Game.Match.MatchTypes.EMatchmakingFailedReason.TooManyAttempts);
            }
            else
            {
                base.OnPhotonRandomJoinFailed(codeAndMsg);
            }
        }

        /// <summary>
        /// Applies the same multiple-of-ten rule to random-join failures.
        /// </summary>
        public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
        {
            LOGGER.LogInfo("OnPhotonJoinRoomFailed - Start Retry! Message: {0}", codeAndMsg[1]);
            if (this.Attempt % 10 == 0)
            {
                OnFailed(Game.Match.MatchTypes.EMatchmakingFailedReason.TooManyAttempts);
            } else
            {
                base.OnPhotonRandomJoinFailed(codeAndMsg);
            }

        }
    }
}
