/*
 * Runs matchmaking against specific target users over Photon, with the local side either creating
 * the room or joining it. StartMatchmaking runs the base start and then broadcasts the player's
 * online status. After connecting, OnConnected picks a task by role: a client runs a join task and
 * a master runs a create-room task. Both paths end in OnJoinedRoom or OnCreatedRoom, which start
 * the same friend-match request task. When that task completes, OnFriendMatchReady turns the
 * received profiles into participants. OnTaskFailed decides whether to retry under the same role,
 * choose a new role, ignore the failure or fail.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Enums;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Match.Participants;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Helper;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Tasks;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using static Assets._SuperSpellSaga.Scripts.Game.Match.MatchTypes;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using Assets._SuperSpellSaga.Scripts.Constants;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Components
{
    /// <summary>
    /// Base class for matchmaking controllers specifically targeting a specific player
    /// </summary>
    public abstract class ATargetUserMatchmakingController : ASSHMatchmakingController
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ATargetUserMatchmakingController));

        /// <summary>
        /// How often we can retry to join the match room before failing the conclusion
        /// </summary>
        private int joinAttempts = 0;

        /// <summary>
        /// Target user tags passed into the room info. When the list holds exactly one tag,
        /// StartMatchmaking also sends that tag with the status signal.
        /// </summary>
        protected List<string> userTags;

        /// <summary>
        /// Status broadcast when matchmaking starts. SetPlayerStatus must be called before
        /// StartMatchmaking for the value to take effect.
        /// </summary>
        protected EPlayerStatus playerStatus;

        /// <summary>
        /// Called from the base constructor chain through the constructor below, so overrides run
        /// before the derived constructor body and must not depend on state that body sets.
        /// </summary>
        protected abstract EMatchTypes GetMatchType();

        public void SetPlayerStatus(EPlayerStatus status)
        {
            playerStatus = status;
        }

        public void Configure(List<string> userTags)
        {
            this.userTags = userTags;
        }

        public ATargetUserMatchmakingController(IGameMode gameMode, IMatchParticipantCreator matchParticipantCreator)
            : base(gameMode, matchParticipantCreator)
        {
            MatchType = GetMatchType();
        }

        public override void StartMatchmaking(Action<List<IMatchParticipant>> onFinishedMatchmaking, Action<EMatchmakingAbortedReason> onAborted, Action onFailed)
        {
            base.StartMatchmaking(onFinishedMatchmaking, onAborted, onFailed);

            // The second argument is the tag only for a single-entry list: ["x"] sends "x", while
            // an empty list, a two-entry list or a null list sends null.
            GlobalContext.GetSignal<ChangeClientOnlineStatusSignal>().Dispatch(playerStatus, userTags != null && userTags.Count == 1 ? userTags[0] : null);
        }

        protected override string GetVersion()
        {
            return GameVersion.PhotonVersion;
        }

        protected override AbstractRoomInfo GetRoomInfo()
        {
            // The room info combines the game mode, the local user's own friend tag and the target
            // tags.
            return new FriendlyMatchRoomInfo(gameMode, GlobalContext.GetModel<IGameState>().User.FriendObject.Tag, userTags);
        }

        protected override int GetPhotonViewId()
        {
            return 128;
        }

        private void OnFriendMatchReady()
        {
            // This method is only passed as the success callback of the request task started in
            // OnCreatedRoom or OnJoinedRoom, and SetNewTask makes that task current, so the cast
            // reads its collected profiles.
            var friendlyMatchTask = currentTask as Matchmaking_RequestFriendMatchTask;
            FinishMatchmaking_Internal(matchParticipantCreator.CreateMatchParticipants(friendlyMatchTask.MatchPlayerProfiles, GetMatchType()));
        }

        protected override void OnConnected()
        {
            // The client joins a room sized to the mode's required player count. The master
            // creates the room itself. Any other role falls back to the base behaviour.
            if (role == ASSHMatchmakingController.Role.CLIENT)
            {
                state = States.Joining;

                SetNewTask(new Matchmaking_FriendJoinTask(roomInfo, (int)gameMode.RequiredPlayerCount, lobby));
                currentTask.Execute(OnJoinedRoom, OnTaskAborted, OnTaskFailed);
            }
            else if (role == ASSHMatchmakingController.Role.MASTER)
            {
                state = States.Creating;

                SetNewTask(new Matchmaking_CreateRoomTask(roomInfo, lobby, false));
                currentTask.Execute(OnCreatedRoom, OnTaskAborted, OnTaskFailed);
            }
            else
            {
                base.OnConnected();
            }
        }

        protected override void OnTaskFailed(EMatchmakingFailedReason reason)
        {
            switch (reason)
            {
                // On too many attempts, a master repeats room creation with the same role, while a
                // client picks a role again before reconnecting and may become master.
                case EMatchmakingFailedReason.TooManyAttempts:
                    if (role == Role.MASTER)
                    {
                        OnConnected();
                    }
                    else if (role == Role.CLIENT)
                    {
                        role = ChooseMatchmakingRole();
                        OnConnected();
                    }
                    break;
                case EMatchmakingFailedReason.NotEnoughPlayers:
                    // Hide and close the current room so no further players join it before a role
                    // is chosen again and the flow restarts.
                    if(PhotonNetwork.room != null)
                    {
                        PhotonNetwork.room.IsVisible = false;
                        PhotonNetwork.room.IsOpen = false;
                    }
                   
                    role = ChooseMatchmakingRole();
                    OnConnected();
                    break;
                // Ignored: neither a retry nor a failure callback happens here.
                case EMatchmakingFailedReason.NotInRoom:
                    break;
                case EMatchmakingFailedReason.OtherPlayerDisconnected:
                    // Losing the other player ends matchmaking through the failure path instead of
                    // retrying.
                    OnFailed_Internal();
                    break;
                default:
                    base.OnTaskFailed(reason);
                    break;
            }
        }

        protected override void OnCreatedRoom()
        {
            LOGGER.LogInfo("OnCreatedRoom");

            // Creator and joiner converge on the same request task, so completion is handled
            // identically by OnFriendMatchReady.
            SetNewTask(new Matchmaking_RequestFriendMatchTask((int)gameMode.RequiredPlayerCount, roomInfo));
            currentTask.Execute(OnFriendMatchReady, OnTaskAborted, OnTaskFailed);
        }

        protected override void OnJoinedRoom()
        {
            LOGGER.LogInfo("OnJoinedRoom");

            SetNewTask(new Matchmaking_RequestFriendMatchTask((int)gameMode.RequiredPlayerCount, roomInfo));
            currentTask.Execute(OnFriendMatchReady, OnTaskAborted, OnTaskFailed);
        }
    }
}
