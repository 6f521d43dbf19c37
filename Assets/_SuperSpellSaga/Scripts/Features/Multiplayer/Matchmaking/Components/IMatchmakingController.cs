/*
 * Runs matchmaking and reports its end through one of three callbacks: finished with participants,
 * aborted with a reason, or failed.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Observable;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using static Assets._SuperSpellSaga.Scripts.Game.Match.MatchTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Components
{
    public interface IMatchmakingController
    {
        /// <summary>
        /// Three Observable&lt;bool&gt; flags expose whether aborting is possible, whether the
        /// connection is slow and whether a strong bot match is available.
        /// </summary>
        Observable<bool> IsMatchAbortable { get; }

        Observable<bool> HasSlowConnection { get; }

        Observable<bool> IsStrongBotMatchAvailable { get; }

        void StartMatchmaking(Action<List<IMatchParticipant>> onFinishedMatchmaking, Action<EMatchmakingAbortedReason> onAborted, Action onFailed);

        bool AbortMatchmaking(EMatchmakingAbortedReason reason);
    }
}
