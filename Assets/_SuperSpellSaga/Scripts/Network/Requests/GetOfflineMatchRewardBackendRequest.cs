/*
 * Reports the result of a match played against a bot or area boss, which has no backend match id
 * or replay, and claims its reward. From the local MatchResultVO it picks the winner id and the
 * opponent, then copies the opponent's profile into a BackendMatchBotInfo. That info is posted to
 * reward/offlinematch with an empty match id and replay. The BackendMatchReward answer goes
 * through HandleBackendMatchReward with the user-update handle registered before the send, and the
 * returned promise resolves with the resulting MatchReward.
 */
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.AbilitySystem.Utilities;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.ActionSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.CardSystem;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Exceptions;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Meta.Utilities;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using GameUtilities.Communication.Registries.impl;
using Newtonsoft.Json;
using RSG;
using Galbezo.Network;
using Galbezo.Network.Requests;
using Galbezo.Resource.Storage;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests {
    public class GetOfflineMatchRewardBackendRequest : ASuperSpellBackendRequest<GetOfflineMatchRewardBackendRequest> {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(GetOfflineMatchRewardBackendRequest));

        /// <summary>
        /// matchResult.Winner and Loser are read only when IsDraw is false; on a draw the opponent
        /// comes from PlayerService instead.
        /// </summary>
        public static IPromise<MatchReward> SendRequest(MatchResultVO matchResult, EMatchTypes matchType, bool withIndicator) {
            SuperSpellPlayer opponentPlayer = null;
            string winnerId = "";
            if (!matchResult.IsDraw) {
                // A local win sends the local player id as winner and the loser as opponent.
                // Otherwise the opponent is the winner and the winner id is the fixed string Bot,
                // for area bosses too.
                if (matchResult.Winner.IsLocalPlayer) {
                    var localUserTag = (string)GlobalContext.GetModel<IGameState>().PlayerId;
                    opponentPlayer = matchResult.Loser;
                    winnerId = localUserTag;
                } else {
                    winnerId = "Bot";
                    opponentPlayer = matchResult.Winner;
                }
            } else {
                // A draw has no winner, so the opponent is looked up as the local player's
                // opponent and winnerId stays empty.
                var playerService = GlobalContext.GetService<PlayerService>();
                opponentPlayer = playerService.GetOpponentOfLocalPlayer();
                winnerId = "";
            }

            var botInfo = new BackendMatchBotInfo {
                areaDefinitionId = opponentPlayer.PlayerProfile.AreaId,
                heroDefinitionId = opponentPlayer.TheCharacterDefinition.Id,
                heroLevel = opponentPlayer.PlayerProfile.CharacterLevel,
                playerName = opponentPlayer.PlayerProfile.PlayerName,
                skinDefinitionId = opponentPlayer.PlayerProfile.SkinId
            };
            // Every match type other than BossMatch is reported as Bot.
            var offlineMatchResult = new BackendOfflineMatchResult {
                opponentType = matchType == EMatchTypes.BossMatch ? "AreaBoss" : "Bot",
                opponentInfo = botInfo,
            };

            // winnerHp is the winner's remaining hitpoints as a fraction of the maximum, e.g. 30
            // of 120 gives 0.25, and a draw sends 0. Both values are decrypted and cast to float
            // before dividing, so the fraction is not cut to an integer.
            offlineMatchResult.matchResult = new BackendMatchResult {
                matchId = "",
                replay = "",
                winnerId = winnerId,
                winnerHp = matchResult.IsDraw ? 0.0f : (float)matchResult.Winner.Hitpoints.GetDecrypted() / (float)matchResult.Winner.MaxHitpoints.GetDecrypted(),
            };
            var userUpdateHandle = BackendResponseHandler.RegisterUserUpdate();
            var returnPromise = new Promise<MatchReward>();
            SendRequest<BackendMatchReward>(offlineMatchResult, withIndicator, DefaultExceptionHandler)
            .Then((backendReward) => {
                var matchRewards = BackendResponseHandler.HandleBackendMatchReward(userUpdateHandle, backendReward, matchType);
                returnPromise.Resolve(matchRewards);
            })
            .Catch(ex => {
                returnPromise.Reject(ex);
            });
            return returnPromise;
        }

        // COMMUNICATION DETAILS

        public override string Path {
            get { return PATH; }
        }

        public const string PATH = "reward/offlinematch";
        public override EHttpMethodType MethodType { get { return EHttpMethodType.POST; } }
    }
}
