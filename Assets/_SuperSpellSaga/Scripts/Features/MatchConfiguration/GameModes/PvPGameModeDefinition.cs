/*
 * A ScriptableObject asset that configures PvP matches. It holds the inspector-set player count,
 * arena provider and spawn support count, and returns the win, tick and turn condition lists, each
 * built from models read from GlobalContext when the method is called. CreateWaveProvider draws
 * card waves from each player's own deck and seed. FinishMatch requests either a reward or a user
 * refresh from the backend, dispatches MatchCompletedSignal when the request succeeds, and sends
 * replay data right away. The participant creator is created once and shared by every matchmaking
 * controller this asset hands out, and each controller's match type is set from the active hero's
 * rank.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Arena.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Arena.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Controllers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Match.Participants;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Components;
using Assets._SuperSpellSaga.Scripts.Game.Match.Conditions;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.Network.Signals;
using Assets.GameToolBox.GameUtilities.Conditions.api;
using Assets.GameToolBox.GameUtilities.Conditions.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Network.Requests;
using Galbezo.Scripts.Logger;
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes {
    /// <summary>
    /// GameMode definition for PvP matches.
    /// </summary>
    [CreateAssetMenu(fileName = "GameMode_PvP", menuName = "SuperSpellSaga/Game Modes/PvP Mode")]
    public class PvPGameModeDefinition : AGameModeDefinition {
        /// <summary>
        /// The required player count for the PvP-Match
        /// </summary>
        [SerializeField]
        private ObscuredInt requiredPlayerCount = 2;

        /// <summary>
        /// Maximum duration for waiting during match preparation.
        /// </summary>
        [Obsolete]
        [SerializeField]
        private ObscuredFloat maximalMatchmakingDuration = 5;

        /// <summary>
        /// Exposed read-only through MaximalPhotonPlayerLifeTime; unlike the neighbouring fields it
        /// is a plain int rather than an obscured type.
        /// </summary>
        [SerializeField]
        private int maximalPhotonPlayerLifeTime = 5;

        /// <summary>
        /// The <see cref="IArenaProvider"/> for the mode.
        /// </summary>
        [SerializeField]
        private AArenaProviderDefinition arenaProvider;

        /// <summary>
        /// Forwarded as the third argument of the DeckCardWaveProvider built in CreateWaveProvider.
        /// </summary>
        [SerializeField]
        private ObscuredInt spawnSupportCount;
        #region Properties
        /// <summary>
        /// Stays PvPMatch even when MatchmakingController sets BotMatch on its controller, so
        /// FinishMatch always requests rewards with PvPMatch.
        /// </summary>
        public override EMatchTypes MatchType => EMatchTypes.PvPMatch;

        public override ObscuredInt RequiredPlayerCount => requiredPlayerCount;

        [Obsolete]
        public ObscuredFloat MaximalMatchmakingDuration => maximalMatchmakingDuration;

        public int MaximalPhotonPlayerLifeTime => maximalPhotonPlayerLifeTime;

        /// <summary>
        /// Read from PhotonNetwork.offlineMode on every access, so the result follows the current
        /// Photon flag rather than any asset setting.
        /// </summary>
        public override EConnectionModes ConnectionMode => PhotonNetwork.offlineMode ? EConnectionModes.Offline : EConnectionModes.Online;
        #endregion
        #region Public Methods
        /// <summary>
        /// Returns the <see cref="arenaProvider"/>
        /// </summary>
        public override IArenaProvider GetArenaProvider() {
            // Returns the serialized asset as assigned in the inspector, or null if none was
            // assigned.
            return arenaProvider;
        }

        /// <summary>
        /// The single OrCondition holds once fewer than two participants are alive or the match
        /// reaches MatchPhaseDrawTick, cast to int. Example: in a two-player match where one player
        /// dies, EnoughParticipantsAlive with 2 is false, the NotCondition is true, and the Or is
        /// satisfied.
        /// </summary>
        public override List<ICondition> GetWinConditions() {
            List<ICondition> winConditions = new List<ICondition>();

            winConditions.Add(new OrCondition(
                new NotCondition(new EnoughParticipantsAliveCondition(GlobalContext.GetModel<IPlayerModel>(), 2)),
                new MatchTimeoutCondition(GlobalContext.GetModel<IMatchStateModel>(), (int)MatchPhaseDrawTick)));

            return winConditions;
        }

        /// <summary>
        /// Builds new condition instances on every call, bound to the IMatchStateModel registered
        /// at that moment.
        /// </summary>
        public override List<ICondition> GetTickConditions() {
            return new List<ICondition> {
                new IsMatchRunningCondition(GlobalContext.GetModel<IMatchStateModel>()),
                new HashCodeMismatchCondition()
            };
        }

        /// <summary>
        /// Unlike ADefaultGameModeDefinition, the list starts with IsGameUnpausedCondition ahead of
        /// the sync and handshake checks.
        /// </summary>
        public override List<ICondition> GetTurnConditions() {
            return new List<ICondition> {
                new IsGameUnpausedCondition(),
                new PlayerInSyncCondition(GlobalContext.GetModel<IPlayerModel>(), GlobalContext.GetModel<IMatchStateModel>(), GlobalContext.GetModel<IMatchConfigurationModel>()),
                new FirstHandshakeReceivedCondition(GlobalContext.GetModel<IPlayerModel>())
            };
        }

        /// <summary>
        /// The inner deck provider and the PlayerLevelWaveProvider wrapper get the same deck and
        /// seed, so both work from the same card source.
        /// </summary>
        public override ICardWaveProvider CreateWaveProvider(SuperSpellPlayer player) {
            return new PlayerLevelWaveProvider(new DeckCardWaveProvider(player.CardDeck, player.Seed, spawnSupportCount), player.CardDeck, player.Seed);
        }

        /// <summary>
        /// Exactly one backend request is sent: a reward request for a non-draw local win with
        /// WithRewards set, otherwise a user refresh. The replay upload is sent immediately and
        /// does not wait for either request.
        /// </summary>
        public override void FinishMatch(MatchResultVO matchResult, String matchId) {
            LOGGER.LogInfo("Finishing PvP Match!");

            // Short-circuit evaluation means Winner is read only when IsDraw is false.
            if(!matchResult.IsDraw && matchResult.Winner.IsLocalPlayer && WithRewards) {
                GetMatchRewardBackendRequest.SendRequest(matchId, MatchType).Then((reward) => {
                    GlobalContext.GetSignal<MatchCompletedSignal>().Dispatch(matchResult, reward);
                }).Catch(ex => {
                    // On failure, MatchCompletedSignal is not dispatched on this path. Only
                    // BackendRequestFailedSignal is raised.
                    GlobalContext.GetSignal<BackendRequestFailedSignal>().Dispatch<GetUserBackendRequest>(ex);
                });
            } else {
                // The handle is registered before the request goes out and is passed back with the
                // response, so HandleBackendUser can match the update to this request.
                var handle = BackendResponseHandler.RegisterUserUpdate();

                GetUserBackendRequest.SendRequest<BackendUser>(exceptionHandler: ASuperSpellBackendRequest<GetUserBackendRequest>.DefaultExceptionHandler).Then((user) => {
                    // A null reward marks a match without a reward. The signal is dispatched
                    // before the user data reaches BackendResponseHandler.
                    GlobalContext.GetSignal<MatchCompletedSignal>().Dispatch(matchResult, null);
                    BackendResponseHandler.HandleBackendUser(handle, user);
                }).Catch(ex => {

                    // Only these two exception types are logged, but every exception, including
                    // these, is then dispatched as a failed request.
                    if(ex is NullReferenceException || ex is IndexOutOfRangeException) {
                        LOGGER.LogException("FinishMatch - Lost", ex);
                    }

                    GlobalContext.GetSignal<BackendRequestFailedSignal>().Dispatch<GetUserBackendRequest>(ex);
                });
            }

            // Send replay data
            if(matchResult.ReplayData != null)
                AddMatchReplayDataRequest.SendRequest(matchResult.ReplayData);
        }
        #endregion
        /// <summary>
        /// Instance to provide match participants based on matchmaking results.
        /// </summary>
        private DefaultMatchParticipantCreator matchParticipantCreator;
        /// <summary>
        /// Created on first access and then reused for the life of this asset instance.
        /// </summary>
        public override IMatchParticipantCreator MatchParticipantCreator {
            get {
                if(matchParticipantCreator == null) {
                    matchParticipantCreator = new DefaultMatchParticipantCreator();
                }
                return matchParticipantCreator;
            }
        }

        /// <summary>
        /// Creates <see cref="IMatchmakingController"/> for the PvPMode
        /// </summary>
        public override IMatchmakingController MatchmakingController {
            // Unlike the participant creator, a new controller is built on every get, and it
            // shares the cached creator.
            get {
                var mmController = new ASSHMatchmakingController(this, MatchParticipantCreator);

                var hero = GlobalContext.GetModel<IGameState>().User.HeroStorage.ActiveHero;

                // Requires IGameState with a User and HeroStorage. A missing hero or a rank-1 hero
                // gets a bot match. Example: Rank 1 gives BotMatch, and Rank 3 gives PvPMatch.
                if(hero == null || hero.Rank == 1) {
                    mmController.MatchType = EMatchTypes.BotMatch;
                }
                else {
                    mmController.MatchType = EMatchTypes.PvPMatch;
                }

                return mmController;
            }
        }

        #region Attributes
        /// <summary>
        /// <see cref="ILogger"/>
        /// </summary>
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(PvPGameModeDefinition));
        #endregion
    }
}
