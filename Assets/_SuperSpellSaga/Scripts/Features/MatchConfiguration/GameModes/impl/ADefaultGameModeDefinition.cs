/*
 * An abstract ScriptableObject base that gives game modes one shared setup: an inspector-set
 * player count, arena provider and spawn support count, one win condition, tick and turn condition
 * lists, deck-based wave providers, and backend reporting at match end. Subclasses supply
 * MatchType, which FinishMatch passes to the reward request. The condition lists read models from
 * GlobalContext when called, so those models must already be registered. Every controller that
 * reads MatchParticipantCreator gets the same lazily created participant creator.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Arena.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Arena.impl;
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

namespace Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.impl {
    /// <summary>
    /// Provides default implementations for game mode definitions to remove code redundancy.
    /// </summary>
    public abstract class ADefaultGameModeDefinition : AGameModeDefinition {
        /// <summary>
        /// The required player count for the gameMode
        /// </summary>
        [SerializeField]
        private ObscuredInt requiredPlayerCount = 2;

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

        /// <summary>
        /// Comes from the serialized field, which defaults to 2 unless changed in the asset.
        /// </summary>
        public override ObscuredInt RequiredPlayerCount => requiredPlayerCount;

        /// <summary>
        /// Read from PhotonNetwork.offlineMode on every access rather than stored in the asset.
        /// </summary>
        public override EConnectionModes ConnectionMode => PhotonNetwork.offlineMode ? EConnectionModes.Offline : EConnectionModes.Online;
        #region Public Methods
        /// <summary>
        /// Returns the <see cref="arenaProvider"/>
        /// </summary>
        public override IArenaProvider GetArenaProvider() {
            // Returns the inspector-assigned asset, or null if none was set.
            return arenaProvider;
        }

        /// <summary>
        /// The single OrCondition holds once fewer than two participants are alive or the match
        /// reaches MatchPhaseDrawTick, cast to int. Example: with two players and one dead, the
        /// NotCondition turns true and the Or is satisfied.
        /// </summary>
        public override List<ICondition> GetWinConditions() {
            List<ICondition> winConditions = new List<ICondition>();

            winConditions.Add(new OrCondition(new NotCondition(new EnoughParticipantsAliveCondition(GlobalContext.GetModel<IPlayerModel>(), 2)),
                new MatchTimeoutCondition(GlobalContext.GetModel<IMatchStateModel>(), (int)MatchPhaseDrawTick)));

            return winConditions;
        }

        /// <summary>
        /// New instances are bound to the IMatchStateModel registered at the time of the call.
        /// </summary>
        public override List<ICondition> GetTickConditions() {
            return new List<ICondition> {
                new IsMatchRunningCondition(GlobalContext.GetModel<IMatchStateModel>()),
                new HashCodeMismatchCondition()
            };
        }

        /// <summary>
        /// Unlike PvPGameModeDefinition, no IsGameUnpausedCondition is in this list. Only the sync
        /// and first-handshake checks are included.
        /// </summary>
        public override List<ICondition> GetTurnConditions() {
            return new List<ICondition> {
                new PlayerInSyncCondition(GlobalContext.GetModel<IPlayerModel>(), GlobalContext.GetModel<IMatchStateModel>(), GlobalContext.GetModel<IMatchConfigurationModel>()),
                new FirstHandshakeReceivedCondition(GlobalContext.GetModel<IPlayerModel>())
            };
        }

        /// <summary>
        /// The deck provider and the PlayerLevelWaveProvider wrapper get the same deck and seed.
        /// </summary>
        public override ICardWaveProvider CreateWaveProvider(SuperSpellPlayer player) {
            return new PlayerLevelWaveProvider(new DeckCardWaveProvider(player.CardDeck, player.Seed, spawnSupportCount), player.CardDeck, player.Seed);
        }

        /// <summary>
        /// The log line includes the asset name, so each subclass asset can be told apart in logs.
        /// The replay upload runs without waiting for either backend request.
        /// </summary>
        public override void FinishMatch(MatchResultVO matchResult, String matchId) {
            LOGGER.LogInfo("Finishing Match: " + name);

            // Winner is read only when IsDraw is false. Draws, losses and modes without rewards
            // take the user-refresh branch instead.
            if(!matchResult.IsDraw && matchResult.Winner.IsLocalPlayer && WithRewards) {
                GetMatchRewardBackendRequest.SendRequest(matchId, MatchType).Then((reward) => {
                    GlobalContext.GetSignal<MatchCompletedSignal>().Dispatch(matchResult, reward);
                }).Catch(ex => {
                    // On failure, MatchCompletedSignal is not dispatched. Only
                    // BackendRequestFailedSignal is raised.
                    GlobalContext.GetSignal<BackendRequestFailedSignal>().Dispatch<GetUserBackendRequest>(ex);
                });
            } else {
                // The handle must be registered before sending, since the response handler
                // receives it together with the returned user.
                var handle = BackendResponseHandler.RegisterUserUpdate();

                GetUserBackendRequest.SendRequest<BackendUser>(exceptionHandler: ASuperSpellBackendRequest<GetUserBackendRequest>.DefaultExceptionHandler).Then((user) => {
                    // A null reward marks completion without a reward. The signal fires before the
                    // user data is handled.
                    GlobalContext.GetSignal<MatchCompletedSignal>().Dispatch(matchResult, null);
                    BackendResponseHandler.HandleBackendUser(handle, user);
                }).Catch(ex => {

                    // Only these two types are logged, but every exception is passed on to
                    // BackendRequestFailedSignal.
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

        /// <summary>
        /// Instance to provide match participants based on matchmaking results.
        /// The only supported type should be <see cref="DefaultMatchParticipantCreator"/>!
        /// </summary>
        private DefaultMatchParticipantCreator matchParticipantCreator;
        /// <summary>
        /// Created on first access and reused afterwards, so all controllers share one creator per
        /// asset.
        /// </summary>
        public override IMatchParticipantCreator MatchParticipantCreator {
            get {
                if(matchParticipantCreator == null) {
                    matchParticipantCreator = new DefaultMatchParticipantCreator();
                }
                return matchParticipantCreator;
            }
        }
        #endregion
        #region Attributes
        /// <summary>
        /// <see cref="ILogger"/>
        /// </summary>
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ADefaultGameModeDefinition));
        #endregion
    }
}
