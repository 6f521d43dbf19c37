using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Matchmaking.INtros;
using static Assets._SuperSpellSaga.Scripts.Game.Match.MatchTypes;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Matchmaking
{
    /// <summary>
    /// Settings handed to the matchmaking dialog; GameMode overrides the dialog's default mode for
    /// intro, finish and offline fallback.
    /// </summary>
    public class MatchmakingDialogContext : IDialogContext
    {
        public IGameMode GameMode;

        /// <summary>
        /// If set, it will be used for that match only. If some other intro setup was set before and you want to get back to the default intro setup
        /// you need to set that explicitly for every match where you need it with null value as argument.
        /// </summary>
        public IMatchmakingIntroSetup CustomIntroSetup { get; set; }

        /// <summary>
        /// List of userIds to match. This will also mark the matchmaking as friendmatch, so you should not use third-party
        /// userIds for it.
        /// </summary>
        public List<string> TargetUsers = new List<string>();


        public MatchmakingDialogContext(IGameMode gameMode)
        {
            GameMode = gameMode;
        }
    }
}
