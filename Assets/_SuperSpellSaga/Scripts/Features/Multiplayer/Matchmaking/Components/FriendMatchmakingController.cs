/*
 * Picks whether the local player hosts or joins a friend match. It first compares friend bonus
 * time with other friends who are looking for a friendly fight and have either targeted this
 * player or targeted no one. If no such friend has a bonus time different from the local player's,
 * the role is drawn at random with a bias toward CLIENT. During join tasks, every tenth attempt
 * forces MASTER. This lets two matching friends each work out the opposite role from the same
 * bonus-time values.
 */
using Assets._SuperSpellSaga.Scripts.Features.Chat.Enums;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Models;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Match.Participants;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Components;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Helper;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Tasks;
using Assets._SuperSpellSaga.Scripts.Features.Social.Entities;
using static Assets._SuperSpellSaga.Scripts.Game.Match.MatchTypes;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using System;
using System.Collections.Generic;
using UnityEngine;
using static Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.EMatchTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Components {
    public class FriendMatchmakingController : ATargetUserMatchmakingController {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(FriendMatchmakingController));

        public FriendMatchmakingController(IGameMode gameMode, IMatchParticipantCreator matchParticipantCreator) : base(gameMode, matchParticipantCreator) {

        }

        protected override EMatchTypes GetMatchType() {
            return FriendMatch;
        }

        protected override ASSHMatchmakingController.Role ChooseMatchmakingRole() {
            Friend localPlayer = GlobalContext.GetModel<IGameState>().User.FriendObject;

            // The first flag records whether any friend settled the role. The second defaults to
            // MASTER but is always overwritten by the friend check or the random pick.
            bool determinateRoleByFriendBonusTime = false;
            bool becomeMaster = true;

            List<Friend> clanMembers = GlobalContext.GetService<FriendService>().GetFriendsWithStatus(EPlayerStatus.LOOKING_FOR_FRIENDLYFIGHT);
            // Each friend that qualifies overwrites becomeMaster, so when several qualify, the
            // last one in the list decides.
            foreach (Friend friend in clanMembers) {
                if (string.Equals(localPlayer.Tag, friend.Tag)) {
                    continue;
                }

                IChatModel chatModel = GlobalContext.GetModel<IChatModel>();
                var onlineStatus = chatModel.GetOnlineStatus(friend.Tag);
                string statusMessage = onlineStatus.statusMessage;
                // Friends whose status message names a different player are skipped. An empty
                // message or one equal to the local tag still counts.
                if (!string.IsNullOrEmpty(statusMessage) && !string.Equals(statusMessage, localPlayer.Tag)) {
                    continue;
                }

                // Equal bonus times cannot break the tie, so that friend is ignored and the next
                // one is checked.
                if (friend.FriendBonusTimeLeft.Value == localPlayer.FriendBonusTimeLeft.Value) {
                    continue;
                }

                // Example: friend at 30 and local player at 10 gives MASTER here, while the friend
                // computes 10 > 30, gets false and becomes CLIENT, so the two sides pair up.
                becomeMaster = friend.FriendBonusTimeLeft.Value > localPlayer.FriendBonusTimeLeft.Value;
                determinateRoleByFriendBonusTime = true;
                LOGGER.LogInfo("Pick role based on friend list. Master Role = " + becomeMaster);
            }

            if (!determinateRoleByFriendBonusTime) {
                if (currentTask is Matchmaking_JoinTask) {
                    Matchmaking_JoinTask joinTask = currentTask as Matchmaking_JoinTask;
                    // Range(0, 8) returns 0 to 7, so only 0 passes and MASTER has a one-in-eight
                    // chance. Attempts 10, 20, 30 and so on force MASTER no matter what the roll
                    // is.
                    becomeMaster = UnityEngine.Random.Range(0, 8) <= 0 || joinTask.Attempt % 10 == 0;
                } else {
                    becomeMaster = UnityEngine.Random.Range(0, 8) <= 0;
                }

                LOGGER.LogInfo("Pick role randomly. Master Role = " + becomeMaster.ToString());
            }

            // The bool is mapped to a role here: false means join as CLIENT and true means host as
            // MASTER.
            if (!becomeMaster) {
                return ASSHMatchmakingController.Role.CLIENT;
            }
            return ASSHMatchmakingController.Role.MASTER;
        }
    }
}
