/*
 * Defines a one-player online boss match and settles its outcome. The match ends on a single OR
 * condition, which combines a negated participants-alive check with a timeout at the draw tick. A
 * local win with rewards enabled asks the backend for the reward and completes the match with it.
 * Any other result turns the boss's lost hitpoints into a damage fraction and counts the attack.
 * If that fraction beats the stored best, it is saved and a map transition is scheduled before the
 * match completes without a reward. Replay data is uploaded in both cases.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Arena.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Arena.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Controllers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers.PositionGetters;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Match.Participants;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Components;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Game.Match;
using Assets._SuperSpellSaga.Scripts.Game.Match.Conditions;
using Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.Network.Signals;
using Assets.GameToolBox.GameUtilities.Conditions.api;
using Assets.GameToolBox.GameUtilities.Conditions.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes
{
    [CreateAssetMenu(fileName = "GameMode_AreaBoss", menuName = "SuperSpellSaga/Game Modes/Area Boss")]
    public class AreaBossGameModeDefinition : AGameModeDefinition
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(AreaBossGameModeDefinition));
        public const float MAX_AREA_BOSS_DMG = 0.9f;

        /// <summary>
        /// The number of support cards passed to the inner deck wave provider.
        /// </summary>
        [SerializeField] private ObscuredInt spawnSupportCount;
        [SerializeField] private AArenaProviderDefinition arenaProvider;
        /// <summary>
        /// Created on first access by MatchParticipantCreator and then reused for this asset.
        /// </summary>
        private AreaBossParticipantCreator matchParticipantCreator;

        public override EMatchTypes MatchType => EMatchTypes.BossMatch;
        public override ObscuredInt RequiredPlayerCount => 1;
        public override EConnectionModes ConnectionMode => EConnectionModes.Online;

        /// <summary>
        /// The deck provider handles spawning with spawnSupportCount support cards, and the outer
        /// level provider wraps it using the same deck and seed.
        /// </summary>
        public override ICardWaveProvider CreateWaveProvider(SuperSpellPlayer player) =>
            new PlayerLevelWaveProvider(new DeckCardWaveProvider(player.CardDeck, player.Seed, spawnSupportCount), player.CardDeck, player.Seed);

        /// <summary>
        /// There is one OR condition: it holds when the alive check with a threshold of 2 fails, or
        /// when the match state reaches MatchPhaseDrawTick.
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

        public override void FinishMatch(MatchResultVO matchResult, string matchId)
        {
            LOGGER.LogInfo("Finishing Boss Match!");

            // IsDraw is checked first, so Winner is never read on a draw. A local win with
            // WithRewards off falls through to the damage branch as a full kill.
            if (!matchResult.IsDraw && (bool)matchResult.Winner.IsLocalPlayer && WithRewards)
            {
                // On success, the completion signal carries the reward. On failure, only
                // BackendRequestFailedSignal is dispatched, tagged with the request type, and no
                // completion signal is sent from here.
                GetMatchRewardBackendRequest.SendRequest(matchId, MatchType).Then((MatchReward reward) =>
                {
                    GlobalContext.GetSignal<MatchCompletedSignal>().Dispatch(matchResult, reward);
                    return;
                }).Catch((ex) =>
                        {
                            GlobalContext.GetSignal<BackendRequestFailedSignal>().Dispatch<GetMatchRewardBackendRequest>(ex);
                            return;
                        });
            }
            else
            {
                // When the boss wins, damage is the fraction of its hitpoints lost, e.g. 30 of 100
                // left gives 0.7; a local win counts as a full kill. A draw counts as
                // MAX_AREA_BOSS_DMG (0.9), so a draw never records a full
                // kill. MaxHitpoints of zero would divide by zero.
                ObscuredFloat bossDmg = matchResult.IsDraw ? MAX_AREA_BOSS_DMG : ((bool)matchResult.Winner.IsLocalPlayer ? 1.0f : (1.0f - (float)matchResult.Winner.Hitpoints / (float)matchResult.Winner.MaxHitpoints));

                // The attack counter rises on every finish that takes this branch, even when the
                // best damage does not improve.
                User user = GlobalContext.GetModel<IGameState>().User;
                user.AreaBossAttacks.Value += 1;
                // Only a new best is recorded. For example, with a stored 0.5, a run of 0.7 is
                // saved and triggers a transition, while a run of 0.4 leaves the state unchanged.
                if (bossDmg > user.AreaBossDamage.Value)
                {
                    // The snapshot must be taken before the assignment so that PreviousState holds
                    // the old damage and NewState holds the new one.
                    var prevState = new PlayerProfileSnapshot(user);

                    user.AreaBossDamage.Value = bossDmg;
                    var newState = new PlayerProfileSnapshot(user);

                    MapTransition sourceMapTransition = new MapTransition
                    {
                        PreviousState = prevState,
                        NewState = newState,
                        PositionGetter = new BossPositionGetter(prevState.WorldState.AreaId),
                        ScrollToSource = true
                    };

                    GlobalContext.GetSignal<ScheduleMapTransitionSignal>().Dispatch(sourceMapTransition);
                }

                // The match completes with no reward. The backend then receives the stored best,
                // which is the higher of the old best and this run's damage.
                GlobalContext.GetSignal<MatchCompletedSignal>().Dispatch(matchResult, null);
                UpdateBossDamageBackendRequest.SendRequest(user.AreaBossDamage.Value).Done();
            }

            // The replay upload runs after either branch, whatever the result of the reward
            // request.
            if (matchResult.ReplayData != null)
            {
                AddMatchReplayDataRequest.SendRequest(matchResult.ReplayData);
            }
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

        /// <summary>
        /// A new controller is built on each access, bound to this definition and the cached
        /// participant creator, with its match type set to BossMatch.
        /// </summary>
        public override IMatchmakingController MatchmakingController => new ASSHMatchmakingController(this, MatchParticipantCreator)
        {
            MatchType = EMatchTypes.BossMatch
        };
    }
}
