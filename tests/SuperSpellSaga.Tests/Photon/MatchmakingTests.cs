using System;
using System.Collections.Generic;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Components;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Game.Match.Tasks;
using Assets._SuperSpellSaga.Scripts.Photon;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using Newtonsoft.Json.Linq;
using Xunit;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using static Assets._SuperSpellSaga.Scripts.Game.Match.MatchTypes;

namespace SuperSpellSaga.Tests.Photon
{
    /// <summary>
    /// Matchmaking through the game's own controller, as its game mode builds it, against the room server
    /// stand-in as the player joins it, from the menu the start flow reaches.
    /// </summary>
    [Collection("GlobalContext")]
    public class MatchmakingTests
    {
        [Fact]
        public void WithNobodyOnlineRandomMatchmakingEndsInTheServersBotMatch()
        {
            string sentMatchId = null;
            PhotonNetwork.EventCallback onEvent = (code, content, senderId) =>
            {
                if (code == PhotonEventCodes.START_MATCH)
                {
                    sentMatchId = (string)JObject.Parse((string)MatchServer.Decode((byte[])content))["matchId"];
                }
            };
            string dispatchedMatchId = null;
            Action<string> onMatchId = id => dispatchedMatchId = id;
            using (PlayerRun run = PlayerRun.Start())
            {
                ReachTheMenu(run);
                PhotonNetwork.OnEventCall += onEvent;
                GlobalContext.GetSignal<SetMatchIdSignal>().AddListener(onMatchId);
                IMatchmakingController controller = GameMode(EMatchTypes.PvPMatch).MatchmakingController;
                List<IMatchParticipant> participants = null;
                bool ended = false;
                controller.StartMatchmaking(found => { participants = found; ended = true; }, reason => ended = true, () => ended = true);

                Frames.RunUntil(() => ended, "Matchmaking did not end within a minute.");

                Assert.NotNull(participants);
                Assert.Equal(2, participants.Count);
                PlayerMatchParticipant player = Assert.IsType<PlayerMatchParticipant>(participants[0]);
                Assert.Equal(PhotonNetwork.player.ID, player.MatchPlayerId);
                Assert.IsType<BotMatchParticipant>(participants[1]);
                Assert.NotNull(sentMatchId);
                Assert.Equal(sentMatchId, dispatchedMatchId);
            }
        }

        /// <summary>
        /// Friend matchmaking has no end of its own while the friend stays away (the master's room times out and
        /// the search starts again); the player's cancel ends it: the client disconnects and the run is aborted.
        /// </summary>
        [Fact]
        public void FriendMatchmakingWithTheFriendAwayEndsWhenThePlayerCancels()
        {
            using (PlayerRun run = PlayerRun.Start())
            {
                ReachTheMenu(run);
                ATargetUserMatchmakingController controller = (ATargetUserMatchmakingController)GameMode(EMatchTypes.FriendMatch).MatchmakingController;
                controller.Configure(new List<string> { "FRIEND01" });
                EMatchmakingAbortedReason? aborted = null;
                bool finishedOrFailed = false;
                controller.StartMatchmaking(found => finishedOrFailed = true, reason => aborted = reason, () => finishedOrFailed = true);
                Frames.RunUntil(() => PhotonNetwork.connectedAndReady, "Matchmaking did not connect.");

                Assert.True(controller.AbortMatchmaking(EMatchmakingAbortedReason.UserCancelRequested));
                Frames.RunUntil(() => aborted != null || finishedOrFailed, "Matchmaking did not end after the cancel.");

                Assert.Equal(EMatchmakingAbortedReason.UserCancelRequested, aborted);
                Assert.False(finishedOrFailed);
                Assert.False(PhotonNetwork.connected);
            }
        }

        /// <summary>
        /// With a hero of rank 1 (the data's match category from Elo 100) random matchmaking is the bot match:
        /// connected, it waits out its time before asking the room server for the bot. The player's cancel in that
        /// wait ends the run aborted, and no bot match starts.
        /// </summary>
        [Fact]
        public void BotMatchmakingCancelledWhileWaitingForTheBotEndsAborted()
        {
            using (PlayerRun run = PlayerRun.Start())
            {
                ReachTheMenu(run);
                GlobalContext.GetModel<IGameState>().User.HeroStorage.ActiveHero.Elo = 100;
                ASSHMatchmakingController controller = (ASSHMatchmakingController)GameMode(EMatchTypes.PvPMatch).MatchmakingController;
                Assert.Equal(EMatchTypes.BotMatch, controller.MatchType);
                EMatchmakingAbortedReason? aborted = null;
                bool finishedOrFailed = false;
                controller.StartMatchmaking(found => finishedOrFailed = true, reason => aborted = reason, () => finishedOrFailed = true);
                Frames.RunUntil(() => PhotonNetwork.connectedAndReady, "Matchmaking did not connect.");

                Assert.True(controller.AbortMatchmaking(EMatchmakingAbortedReason.UserCancelRequested));
                Frames.RunUntil(() => aborted != null || finishedOrFailed, "Matchmaking did not end after the cancel.");

                Assert.Equal(EMatchmakingAbortedReason.UserCancelRequested, aborted);
                Assert.False(finishedOrFailed);
                Assert.False(PhotonNetwork.connected);
            }
        }

        /// <summary>
        /// In the room of the server's bot match, the match's replacement of a player by a bot waits for the
        /// server's answer (event 6) with the match id; another event that reaches the client first (the match id
        /// event, 21) is not its answer and leaves it waiting.
        /// </summary>
        [Fact]
        public void ReplacingAPlayerWithABotWaitsPastAnotherEventForTheServersAnswer()
        {
            using (PlayerRun run = PlayerRun.Start())
            {
                ReachTheMenu(run);
                string matchId = null;
                GlobalContext.GetSignal<SetMatchIdSignal>().AddListener(id => matchId = id);
                List<IMatchParticipant> participants = null;
                bool ended = false;
                GameMode(EMatchTypes.PvPMatch).MatchmakingController.StartMatchmaking(found => { participants = found; ended = true; }, reason => ended = true, () => ended = true);
                Frames.RunUntil(() => ended, "Matchmaking did not end within a minute.");
                SuperSpellPlayer player = participants[0].Create();
                BotDefinition bot = GlobalContext.GetService<BotDefintionService>().GetAppropriatedBotByPlayer(player);
                string started = matchId;
                matchId = null;
                EMatchmakingFailedReason? failed = null;
                bool finished = false;

                GlobalContext.GetService<PhotonPlugin>().PhotonGameObject.RaiseEvent(PhotonEventCodes.FRIEND_MATCH_ID, "other", true, new RaiseEventOptions { TargetActors = new[] { PhotonNetwork.player.ID } });
                new Match_ReplacePlayerWithBotTask(player, bot).Execute(() => finished = true, null, reason => failed = reason);
                Frames.RunUntil(() => finished || failed != null, "The replacement did not end.");

                Assert.Null(failed);
                Assert.True(finished);
                Assert.NotNull(started);
                Assert.Equal(started, matchId);
            }
        }

        private static IGameMode GameMode(EMatchTypes matchType)
        {
            return GlobalContext.GetModel<GameDatabaseModel>().Database.GameModeDatabase.GetGameMode(matchType);
        }

        /// <summary>
        /// The start flow of the player's own first scene on a device that finished the tutorial (the game's own
        /// mark of it): the agreement tapped, the login, the menu scene.
        /// </summary>
        private static void ReachTheMenu(PlayerRun run)
        {
            ObscuredPrefs.SetInt("tutorial_level_index", int.MaxValue);
            run.ToTheMenu();
        }
    }
}
