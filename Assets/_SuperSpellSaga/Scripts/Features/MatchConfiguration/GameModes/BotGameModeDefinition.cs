/*
 * Defines a one-player offline match against a bot and reports its result. It uses the same
 * deck-based wave provider and the same win and tick conditions as the area boss mode. When the
 * mode gives rewards, FinishMatch sends the whole result to the offline reward request, and its
 * reply drives the completion signal. Without WithRewards, no completion signal is dispatched from
 * this method. Replay data is uploaded whenever it is present.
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
using Assets._SuperSpellSaga.Scripts.Game.Match;
using Assets._SuperSpellSaga.Scripts.Game.Match.Conditions;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.Network.Signals;
using Assets.GameToolBox.GameUtilities.Conditions.api;
using Assets.GameToolBox.GameUtilities.Conditions.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes
{
    /// <summary>
    /// Any user created game
    /// Both (two) players are present (opponent might be bot)
    /// </summary>
    [CreateAssetMenu(fileName = "GameMode_Bot", menuName = "SuperSpellSaga/Game Modes/Bot Mode")]
    public class BotGameModeDefinition : AGameModeDefinition
    {
        /// <summary>
        /// The number of support cards passed to the inner deck wave provider.
        /// </summary>
        [SerializeField] private ObscuredInt spawnSupportCount;
        [SerializeField] private AArenaProviderDefinition arenaProvider;
        [SerializeField] private BotDefinition preselectedBotDefinition;

        /// <summary>
        /// Created on first access by MatchParticipantCreator and then reused for this asset.
        /// </summary>
        private DefaultMatchParticipantCreator matchParticipantCreator;

        public override EMatchTypes MatchType => EMatchTypes.BotMatch;
        public override ObscuredInt RequiredPlayerCount => 1;
        public override EConnectionModes ConnectionMode => EConnectionModes.Offline;


        /// <summary>
        /// The deck provider spawns with spawnSupportCount support cards and is wrapped by a level
        /// provider that gets the same deck and seed.
        /// </summary>
        public override ICardWaveProvider CreateWaveProvider(SuperSpellPlayer player) =>
            new PlayerLevelWaveProvider(
                new DeckCardWaveProvider(
                    player.CardDeck, 
                    player.Seed, 
                    spawnSupportCount), 
                player.CardDeck, 
                player.Seed);

        /// <summary>
        /// The match ends when the alive check with a threshold of 2 fails, or when the match state
        /// reaches MatchPhaseDrawTick.
        /// </summary>
        public override List<ICondition> GetWinConditions() => new()
        {
            new OrCondition(
                new NotCondition(new EnoughParticipantsAliveCondition(GlobalContext.GetModel<IPlayerModel>(), 2) ),
                new MatchTimeoutCondition(GlobalContext.GetModel<IMatchStateModel>(), MatchPhaseDrawTick))
            ,
        };

        /// <summary>
        /// The ticker's only condition reads the running state from the match state model.
        /// </summary>
        public override List<ICondition> GetTickConditions() => new()
        {
            new IsMatchRunningCondition(GlobalContext.GetModel<IMatchStateModel>()),
        };

        public override IArenaProvider GetArenaProvider() => arenaProvider;

        /// <summary>
        /// An offline match: its result goes to the backend as an offline match, and the match
        /// completes once the reward has arrived (a reward only for a local win).
        /// </summary>
        public override void FinishMatch(MatchResultVO matchResult, string matchId)
        {
            if (WithRewards)
            {
                GetOfflineMatchRewardBackendRequest.SendRequest(matchResult, MatchType, false).Then((MatchReward reward) =>
                {
                    // The backend reply is requested for every result, but its reward is passed on
                    // only for a non-draw local win. Draws and losses complete with null. IsDraw
                    // is checked first, so Winner is not read on a draw.
                    bool showReward = !matchResult.IsDraw && matchResult.Winner.IsLocalPlayer;
                    GlobalContext.GetSignal<MatchCompletedSignal>().Dispatch(matchResult, showReward ? reward : null);
                }).Catch(ex =>
                {
                    // On failure, only the failure signal is dispatched, tagged with the request
                    // type, and the match gets no completion signal here.
                    GlobalContext.GetSignal<BackendRequestFailedSignal>().Dispatch<GetOfflineMatchRewardBackendRequest>(ex);
                });
            }

            // The replay upload runs whether or not rewards are on, and it does not wait for the
            // reward request.
            if (matchResult.ReplayData != null)
                AddMatchReplayDataRequest.SendRequest(matchResult.ReplayData, false);
        }

        public override IMatchParticipantCreator MatchParticipantCreator
        {
            get
            {
                if (matchParticipantCreator == null)
                {
                    matchParticipantCreator = new();
                }
                return matchParticipantCreator;
            }
        }
    }
}
