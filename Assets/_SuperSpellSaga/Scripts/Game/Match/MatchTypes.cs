/*
 * Shared match constants and matchmaking outcome enums, with the constants held in the anti-cheat
 * library's obscured types.
 */
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Game.Match {
    public static class MatchTypes {
        public enum EMatchmakingFailedReason {
            Timeout,
            Error,
            TooManyAttempts,
            NotConnected,
            NotInRoom,
            TooManyPlayers,
            NotEnoughPlayers,
            OtherPlayerDisconnected
        }

        public enum EMatchmakingAbortedReason {
            None,
            Error,
            NetworkError,
            UserCancelRequested,
            StrongBotMatchRequested
        }

        public static readonly ObscuredString VERSION = "0.3.b";
		public static readonly ObscuredInt TICKS_PER_TURN = 5;
		public static readonly ObscuredInt LOCKSTEP_TURNS = 2;
		public static readonly ObscuredFloat TURN_TIME = 0.5f;
		/// <summary>
		/// Derived from the turn length: 0.5 s / 5 ticks gives 0.1 s between ticks, which is the
		/// interval MatchTicker uses for its timer.
		/// </summary>
		public static readonly ObscuredFloat TICK_TIME = TURN_TIME / TICKS_PER_TURN;
    }
}
