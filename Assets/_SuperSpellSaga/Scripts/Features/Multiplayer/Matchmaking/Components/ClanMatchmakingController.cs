/*
 * Sets up clan training matches: it builds the room info with the local user's clan tag and a
 * random matchmaking timeout, then picks whether this client hosts the room or joins one. The base
 * controller calls these overrides and supplies the gameMode, currentTask, userTags and roomInfo
 * state they read. Role choice is fixed on the first join attempt and becomes a coin flip on later
 * attempts. Each failed task draws a new timeout for the room info that is already stored, so
 * retries do not all wait the same time.
 */
using Assets._SuperSpellSaga.Scripts.Features.Chat.Models;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Match.Participants;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Helper;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Tasks;
using Assets._SuperSpellSaga.Scripts.Features.Social.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Game.FightScene.VOs;
using static Assets._SuperSpellSaga.Scripts.Game.Match.MatchTypes;
using Assets._SuperSpellSaga.Scripts.Game.Models;
using Assets._SuperSpellSaga.Scripts.Game.Services.Gateway.api;
using Assets._SuperSpellSaga.Scripts.Game.Services.Gateway.requests;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;
using static Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.EMatchTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Components {
    public class ClanMatchmakingController : ATargetUserMatchmakingController {
        /// <summary>
        /// Unity's float Random.Range includes both ends, so every timeout falls between 5 and 7
        /// inclusive.
        /// </summary>
        private static readonly float CLAN_MATCHMAKING_TIMEOUT_MIN = 5f;
        private static readonly float CLAN_MATCHMAKING_TIMEOUT_MAX = 7f;

        public ClanMatchmakingController(IGameMode gameMode, IMatchParticipantCreator matchParticipantCreator) : base(gameMode, matchParticipantCreator) {

        }

        protected override EMatchTypes GetMatchType() {
            return ClanTrainingMatch;
        }

        protected override AbstractRoomInfo GetRoomInfo() {
            User user = GlobalContext.GetModel<IGameState>().User;
            // A user with no clan gets an empty tag rather than null in the room info.
            string clanTag = "";
            if (user.Clan != null) {
                clanTag = user.Clan.Tag;
            }
            ClanTrainingMatchRoomInfo roomInfo = new ClanTrainingMatchRoomInfo(gameMode, clanTag);
            // A new timeout is drawn each time room info is built, so two builds can get different
            // values, for example 5.3 and 6.8.
            roomInfo.SetMatchmakingTimeLeft(GetMatchmakingTimeout());
            return roomInfo;
        }

        private float GetMatchmakingTimeout() {
            return Random.Range(CLAN_MATCHMAKING_TIMEOUT_MIN, CLAN_MATCHMAKING_TIMEOUT_MAX);
        }

        protected override ASSHMatchmakingController.Role ChooseMatchmakingRole() {
            // On the first join attempt the role is fixed: exactly one user tag makes this side
            // CLIENT, and zero, several or a null list make it MASTER.
            if (currentTask is Matchmaking_JoinTask joinTask && joinTask.Attempt == 1) {
                if (userTags != null && userTags.Count == 1) {
                    return ASSHMatchmakingController.Role.CLIENT;
                }
                return ASSHMatchmakingController.Role.MASTER;
            }

            // The int overload excludes the max, so this yields 0 or 1 and each role has an even
            // chance on later attempts.
            int randomIndex = Random.Range(0, 2);
            if (randomIndex != 0) {
                return ASSHMatchmakingController.Role.CLIENT;
            }
            return ASSHMatchmakingController.Role.MASTER;
        }

        protected override void OnTaskFailed(EMatchmakingFailedReason reason) {
            base.OnTaskFailed(reason);

            // Only a room info that already exists gets a new timeout after the base failure
            // handling runs; a null one is left for GetRoomInfo to build later.
            if (roomInfo != null) {
                roomInfo.SetMatchmakingTimeLeft(GetMatchmakingTimeout());
            }
        }
    }
}
