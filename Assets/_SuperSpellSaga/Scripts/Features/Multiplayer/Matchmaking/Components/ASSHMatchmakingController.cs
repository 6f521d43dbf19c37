/*
 * Runs one matchmaking attempt for a game mode over Photon, from the first connect, through
 * joining or creating a room, to a finished PvP, bot or boss match. StartMatchmaking waits until
 * the backend has no open requests, then picks a role and room info and starts a chain of
 * PhotonTask objects. Each task is stored in currentTask through SetNewTask and run with a success
 * callback that starts the next step, plus the shared abort and fail handlers. The state, role and
 * roomInfo fields are shared by all these callbacks and decide how a failure is routed. The three
 * caller callbacks are cleared once the run finishes, aborts or fails, and the Observables mirror
 * the live task's abortable and slow-connection flags.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Components;
using Assets._SuperSpellSaga.Scripts.Components.Matchmaking.Services;
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Encrypting;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Match.Participants;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Helper;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Components;
using Assets._SuperSpellSaga.Scripts.Features.Observable;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using static Assets._SuperSpellSaga.Scripts.Game.Match.MatchTypes;
using Assets._SuperSpellSaga.Scripts.Network;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Network.Connection;
using Galbezo.Scripts.Logger;
using UnityUtilities.Extensions;
using ClassExtensions.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Tasks;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Components
{
    public class ASSHMatchmakingController : IMatchmakingController
    {
        /// <summary>
        /// NONE is chosen for bot and boss match types, where no room is searched for. MASTER and
        /// CLIENT are drawn at random for every other type, and only a master falls back to
        /// creating a room once joining runs out of attempts.
        /// </summary>
        public enum Role
        {
            NONE = 0,
            MASTER,
            CLIENT
        }

        /// <summary>
        /// The state field is read by the delayed callbacks and by OnTaskFailed to decide the next
        /// step. Aborting is set by AbortMatchmaking before the task reports back, and Aborted is
        /// never reset by anything shown, so StartMatchmaking will not run again on this instance.
        /// </summary>
        public enum States
        {
            NotStarted,

            Connecting,

            Connected,

            WaitingForPlayers,

            StartingMatch,

            Aborting,

            Aborted,

            Failed,

            Joining,

            Creating
        }

        public EMatchTypes MatchType { get; set; }

        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ASSHMatchmakingController));

        protected IGameMode gameMode;

        public Observable<Boolean> IsMatchAbortable { get; private set; }
        protected IMatchParticipantCreator matchParticipantCreator;

        protected TypedLobby lobby;

        protected AbstractRoomInfo roomInfo;

        public Observable<Boolean> HasSlowConnection { get; private set; }

        private float botMatchChance = 0f;

        /// <summary>
        /// Bot configuration from the latest bot or boss request. It is handed to both
        /// matchParticipantCreator and the request task, so the participants are built from the
        /// same configuration the task used.
        /// </summary>
        private BotMatchParticipant.BotConfig matchBotInfo;

        /// <summary>
        /// The task whose callbacks are live. Replace it only through SetNewTask, so the observable
        /// subscriptions move to the new task along with it.
        /// </summary>
        protected PhotonTask currentTask;

        private Int32 requestBotMatchCount;

        private Boolean isRoomReady;

        protected States state = States.NotStarted;

        public Observable<Boolean> IsStrongBotMatchAvailable { get; private set; }

        protected Role role;

        private event Action<List<IMatchParticipant>> onFinishedMatchmaking;

        private event Action<EMatchmakingAbortedReason> onAborted;

        private event Action onFail;

        /// <summary>
        /// The observables are created here, before any matchmaking starts, so the UI can subscribe
        /// to them as soon as the controller exists.
        /// </summary>
        public ASSHMatchmakingController(IGameMode gameMode, IMatchParticipantCreator matchParticipantCreator)
        {
            this.gameMode = gameMode;
            this.matchParticipantCreator = matchParticipantCreator;

            IsMatchAbortable = new Observable<Boolean>();
            HasSlowConnection = new Observable<Boolean>();
            IsStrongBotMatchAvailable = new Observable<Boolean>();
        }

        /// <summary>
        /// The callbacks are stored before the state check. A second call therefore replaces the
        /// callbacks of the run in progress without starting a new run.
        /// </summary>
        public virtual void StartMatchmaking(Action<List<IMatchParticipant>> onFinishedMatchmaking, Action<EMatchmakingAbortedReason> onAborted, Action onFailed)
        {
            LOGGER.LogInfo("Starting Matchmaking!");
            IsMatchAbortable.Value = true;

            this.onFinishedMatchmaking = onFinishedMatchmaking;
            this.onAborted = onAborted;
            this.onFail = onFailed;

            if (state != States.NotStarted)
            {
                LOGGER.LogInfo("state != ASSHMatchmakingController.States.NotStarted");
                return;
            }

            // Checking right away lets an offline start abort without waiting on the backend
            // queue.
            if (GlobalContext.GetService<NetworkService>().InternetReachable(true, false) == false)
            {
                Abort_Internal(EMatchmakingAbortedReason.NetworkError);
                return;
            }

            GlobalContext.GetService<IBackendConnetion>().WhenNoOpenRequests()
                .Then(() =>
                {
                    // Checks because of delay.
                    if (state == States.Aborted)
                    {
                        return;
                    }

                    // An abort asked for during the wait is reported as Error here, not as
                    // UserCancelRequested.
                    if (state == States.Aborting)
                    {
                        Abort_Internal(EMatchmakingAbortedReason.Error);
                        return;
                    }

                    if (GlobalContext.GetService<NetworkService>().InternetReachable(true, false) == false)
                    {
                        Abort_Internal(EMatchmakingAbortedReason.NetworkError);
                        return;
                    }

                    // The lobby name depends only on the mode id, for example id 3 gives
                    // "Lobby_3", so only players of the same mode share a lobby.
                    lobby = new TypedLobby("Lobby_" + gameMode.Id.ToString(), LobbyType.AsyncRandomLobby);

                    // The role has to be set before GetRoomInfo runs, because
                    // UpdateMatchmakingTime reads role to choose which duration range to draw
                    // from.
                    role = ChooseMatchmakingRole();
                    roomInfo = GetRoomInfo();

                    PhotonNetwork.offlineMode = false;
                    PhotonNetwork.automaticallySyncScene = false;
                    PhotonNetwork.autoJoinLobby = false;

                    state = States.Connecting;

                    SetNewTask(new Matchmaking_ConnectTask(GetVersion(), GetPhotonViewId()));
                    currentTask.Execute(OnConnected, OnTaskAborted, OnTaskFailed);
                });
        }

        #region Photon Callback

        /// <summary>
        /// Picks the next step by role. It is also entered again after a reconnect and from
        /// EnableBotMatch, so it must stay safe to call more than once in a run.
        /// </summary>
        protected virtual void OnConnected()
        {
            LOGGER.LogInfo("OnConnected");
            switch (role)
            {
                case Role.NONE:
                    if (MatchType == EMatchTypes.BossMatch)
                    {
                        RequestAreaBossMatch();
                        break;
                    }
                    // Mathf.Max keeps the delay from going negative when the time left is already
                    // used up; when it runs out, the bot fallback starts. An abort asked for while
                    // waiting reaches only the finished connect task, so it is reported here.
                    this.DelayedCall(Mathf.Max(0f, roomInfo.GetMatchmakingTimeLeft()), () =>
                    {
                        if (state == States.Aborting)
                        {
                            Abort_Internal(EMatchmakingAbortedReason.UserCancelRequested);
                        }
                        else if (state != States.Aborted)
                        {
                            EnableBotMatch();
                        }
                    });
                    break;
                // A master tries the join once. The resulting TooManyAttempts failure sends it to
                // OnTaskFailed, which switches it to creating a room.
                case Role.MASTER:
                    state = States.Joining;
                    Matchmaking_JoinTask joinTask = new Matchmaking_JoinTask(roomInfo, (Int32)gameMode.RequiredPlayerCount, lobby);
                    joinTask.MaxAttempts = 1;
                    SetNewTask(joinTask);
                    currentTask.Execute(OnJoinedRoom, OnTaskAborted, OnTaskFailed);
                    break;
                // A client keeps the join task's default attempt count. When that runs out,
                // OnTaskFailed sends it to the bot fallback, because its state is Joining but its
                // role is not MASTER.
                case Role.CLIENT:
                    state = States.Joining;
                    SetNewTask(new Matchmaking_JoinTask(roomInfo, (Int32)gameMode.RequiredPlayerCount, lobby));
                    currentTask.Execute(OnJoinedRoom, OnTaskAborted, OnTaskFailed);
                    break;
            }
        }

        /// <summary>
        /// Both the join path and the create path end in the same PvP request task with the same
        /// player count and room info.
        /// </summary>
        protected virtual void OnJoinedRoom()
        {
            SetNewTask(new Matchmaking_RequestPvPMatchTask((Int32)gameMode.RequiredPlayerCount, roomInfo));
            currentTask.Execute(OnPvPMatchReady, OnTaskAborted, OnTaskFailed);
        }

        protected virtual void OnCreatedRoom()
        {
          SetNewTask(new Matchmaking_RequestPvPMatchTask((Int32)gameMode.RequiredPlayerCount, roomInfo));
          currentTask.Execute(OnPvPMatchReady, OnTaskAborted, OnTaskFailed);
        }

        /// <summary>
        /// The cast holds because this method is only passed as the success callback of a
        /// Matchmaking_RequestPvPMatchTask. A null or empty profile list, or an exception from the
        /// participant creator, ends in an Error failure.
        /// </summary>
        protected virtual void OnPvPMatchReady()
        {
            Matchmaking_RequestPvPMatchTask task = (Matchmaking_RequestPvPMatchTask)currentTask;

            if (task.MatchPlayerProfiles == null)
            {
                LOGGER.LogException("MatchPlayerProfiles is null", new NullReferenceException());
                OnTaskFailed(EMatchmakingFailedReason.Error);
            }
            else
            {
                if (task.MatchPlayerProfiles.Count == 0)
                {
                    LOGGER.LogException("MatchPlayerProfiles has no entries", new Exception("MatchPlayerProfiles has no entries"));
                    OnTaskFailed(EMatchmakingFailedReason.Error);
                }
                else
                {
                    try
                    {
                        FinishMatchmaking_Internal(matchParticipantCreator.CreateMatchParticipants(task.MatchPlayerProfiles, EMatchTypes.PvPMatch));
                    }
                    catch (Exception e)
                    {
                        LOGGER.LogException("Exception while creating PvP Match", e);
                        OnTaskFailed(EMatchmakingFailedReason.Error);
                    }

                }
            }

        }

        /// <summary>
        /// One returned profile is built as a BotMatch, using the bot config set in
        /// RequestBotMatch. Two or more profiles are built as a PvPMatch instead.
        /// </summary>
        private void OnBotMatchReady()
        {
            Matchmaking_RequestBotMatch task = (Matchmaking_RequestBotMatch)currentTask;

            if (task.MatchPlayerProfiles == null)
            {
                LOGGER.LogException("MatchPlayerProfiles is null", new NullReferenceException());
                OnTaskFailed(EMatchmakingFailedReason.Error);
            }
            else
            {
                if (task.MatchPlayerProfiles.Count == 0)
                {
                    LOGGER.LogException("MatchPlayerProfiles has no entries", new Exception("MatchPlayerProfiles has no entries"));
                    OnTaskFailed(EMatchmakingFailedReason.Error);
                }
                else
                {
                    try
                    {
                        if (task.MatchPlayerProfiles.Count == 1)
                            FinishMatchmaking_Internal(matchParticipantCreator.CreateMatchParticipants(task.MatchPlayerProfiles, EMatchTypes.BotMatch));
                        else
                            FinishMatchmaking_Internal(matchParticipantCreator.CreateMatchParticipants(task.MatchPlayerProfiles, EMatchTypes.PvPMatch));
                    }
                    catch (Exception e)
                    {
                        LOGGER.LogException("Exception while creating Bot Match", e);
                        OnTaskFailed(EMatchmakingFailedReason.Error);
                    }
                }
            }
        }
    
        /// <summary>
        /// The profiles are built as a BossMatch, and FinishMatchmaking_Internal still checks that
        /// there are exactly two participants.
        /// </summary>
        private void OnBossMatchReady()
        {
            Matchmaking_RequestAreaBossTask task = (Matchmaking_RequestAreaBossTask)currentTask;
            FinishMatchmaking_Internal(matchParticipantCreator.CreateMatchParticipants(task.MatchPlayerProfiles, EMatchTypes.BossMatch));
        }

        /// <summary>
        /// Every task abort ends the whole run. Abort_Internal disconnects and reports the task's
        /// own reason to the caller.
        /// </summary>
        protected virtual void OnTaskAborted(EMatchmakingAbortedReason reason)
        {
            Abort_Internal(reason);
        }

        /// <summary>
        /// Chooses between giving up, retrying and falling back. TooManyAttempts depends on the
        /// state: while Connecting it fails, a master that is Joining switches to creating a room,
        /// and any other case (a client join or an exhausted room creation) goes to the bot
        /// fallback. NotConnected starts a fresh connect task, which leads back to OnConnected.
        /// </summary>
        protected virtual void OnTaskFailed(EMatchmakingFailedReason reason)
        {
            switch (reason)
            {
                case EMatchmakingFailedReason.Timeout:
                    OnFailed_Internal();
                    break;

                case EMatchmakingFailedReason.Error:
                    OnFailed_Internal();
                    break;

                case EMatchmakingFailedReason.TooManyAttempts:
                    if (state == States.Connecting)
                    {
                        OnFailed_Internal();
                    }
                    else if (state == States.Joining && role == Role.MASTER)
                    {
                        state = States.Creating;
                        SetNewTask(new Matchmaking_CreateRoomTask(roomInfo, lobby, false));
                        currentTask.Execute(OnCreatedRoom, OnTaskAborted, OnTaskFailed);
                    }
                    else
                    {
                        EnableBotMatch();
                    }
                    break;

                case EMatchmakingFailedReason.NotConnected:
                    state = States.Connecting;
                    SetNewTask(new Matchmaking_ConnectTask(GetVersion(), GetPhotonViewId()));
                    currentTask.Execute(OnConnected, OnTaskAborted, OnTaskFailed);
                    break;

                case EMatchmakingFailedReason.TooManyPlayers:
                    OnFailed_Internal();
                    break;

                case EMatchmakingFailedReason.NotEnoughPlayers:
                    EnableBotMatch();
                    break;

                case EMatchmakingFailedReason.OtherPlayerDisconnected:
                    EnableBotMatch();
                    break;

                case EMatchmakingFailedReason.NotInRoom:
                    //We will ignore this event as we are actively trying to join a room
                    break;

                // A reason not listed here throws, so any new failure reason needs a case added.
                default:
                    throw new ArgumentOutOfRangeException("reason", reason, null);
            }
        }



        #endregion

        /// <summary>
        /// The order matters: the old task is unsubscribed before it is replaced. Otherwise its
        /// flag changes would keep driving IsMatchAbortable and HasSlowConnection next to the new
        /// task's changes.
        /// </summary>
        protected void SetNewTask(PhotonTask newTask)
        {
            BeforeChangeTask();
            currentTask = newTask;
            AfterChangeTask();
        }

        private void BeforeChangeTask()
        {
            if (currentTask != null)
            {
                currentTask.IsAbortable.Unsubscribe(OnChangedIsAbortable);
                currentTask.SlowConnection.Unsubscribe(OnChangedIsSlowConnection);
            }
        }

        private void AfterChangeTask()
        {
            if (currentTask != null)
            {
                currentTask.IsAbortable.Subscribe(OnChangedIsAbortable);
                currentTask.SlowConnection.Subscribe(OnChangedIsSlowConnection);
            }
        }

        /// <summary>
        /// Only the new value is passed on. The UI sees the current task's abortable flag, except
        /// where RequestBotMatch or RequestAreaBossMatch sets it to false before their task starts.
        /// </summary>
        private void OnChangedIsAbortable(Boolean oldValue, Boolean newValue)
        {
            IsMatchAbortable.Value = newValue;
        }

        private void OnChangedIsSlowConnection(Boolean oldValue, Boolean newValue)
        {
            HasSlowConnection.Value = newValue;
        }

        /// <summary>
        /// Exactly two participants are needed. A count of 3, for example, logs "3/2" and takes the
        /// fail path. On success, all callbacks are cleared so that a later abort or failure never
        /// reaches the caller.
        /// </summary>
        protected virtual void FinishMatchmaking_Internal(List<IMatchParticipant> matchParticipants)
        {
            if (matchParticipants.Count != 2)
            {
                String errorText = String.Format(
                    "MatchParticipant count does not match needed participant count {0}/2",
                    matchParticipants.Count);

                LOGGER.LogException(errorText, new Exception(errorText));

                OnFailed_Internal();
            }
            else
            {
                onFinishedMatchmaking.TryInvoke(matchParticipants);

                onFinishedMatchmaking = null;
                onFail = null;
                onAborted = null;
            }
        }

        /// <summary>
        /// Setting Aborted stops the backend-wait callback and the delayed bot fallback. The finish
        /// and fail callbacks are cleared before onAborted runs, so a handler that calls back in
        /// cannot trigger them.
        /// </summary>
        protected virtual void Abort_Internal(EMatchmakingAbortedReason reason)
        {
            PhotonNetwork.Disconnect();
            state = States.Aborted;

            onFinishedMatchmaking = null;
            onFail = null;

            onAborted.TryInvoke(reason);

            onAborted = null;
        }

        /// <summary>
        /// The state is left unchanged here. The caller is told through onFail, and then all three
        /// callbacks are cleared.
        /// </summary>
        protected virtual void OnFailed_Internal()
        {
            PhotonNetwork.Disconnect();

            onFail.TryInvoke();

            onFinishedMatchmaking = null;
            onFail = null;
            onAborted = null;
        }

        #region Called by UI

        /// <summary>
        /// Returns false while the match is not abortable, for example once a bot or boss request
        /// has begun. A true result means the abort was started, not that it has finished. With a
        /// task running, the result comes later through OnTaskAborted with the given reason.
        /// Without a task, it aborts at once with UserCancelRequested.
        /// </summary>
        public Boolean AbortMatchmaking(EMatchmakingAbortedReason reason)
        {
            if (IsMatchAbortable.Value == false)
            {
                return false;
            }

            state = States.Aborting;

            if (currentTask == null)
            {
                state = States.Aborting;
                Abort_Internal(EMatchmakingAbortedReason.UserCancelRequested);
                return true;
            }

            currentTask.Abort(reason);

            return true;
        }

        #endregion

        #region Settings

        /// <summary>
        /// For PvP-type matches there is an even chance of either role: a draw below 0.5 gives
        /// MASTER, and any other draw gives CLIENT.
        /// </summary>
        protected virtual Role ChooseMatchmakingRole()
        {
            if (MatchType == EMatchTypes.BotMatch || MatchType == EMatchTypes.BossMatch)
            {
                return Role.NONE;
            }

            return UnityEngine.Random.Range(0f, 1f) < 0.5f ? Role.MASTER : Role.CLIENT;
        }

        /// <summary>
        /// A fixed id passed to every connect task. Subclasses may override it.
        /// </summary>
        protected virtual Int32 GetPhotonViewId()
        {
            return 127;
        }

        /// <summary>
        /// Builds arena room info for the game mode and gives it a matchmaking time drawn for the
        /// current role.
        /// </summary>
        protected virtual AbstractRoomInfo GetRoomInfo()
        {
            ArenaMatchRoomInfo roomInfo = GlobalContext.GetService<MatchmakingService>().CreateRoomInfo(gameMode);
            UpdateMatchmakingTime(roomInfo);
            return roomInfo;
        }

        /// <summary>
        /// Draws from the matchmaking ranges of the user's current area. With MaxDurationForcedBot
        /// at 6, for example, a NONE role gets a value from 0 to 6, which OnConnected later uses as
        /// the wait before the bot fallback. The default of 10 remains only for a role value
        /// outside the three cases.
        /// </summary>
        private void UpdateMatchmakingTime(AbstractRoomInfo roomInfo)
        {
            User user = GlobalContext.GetModel<IGameState>().User;
            var matchmakingDefinition = GlobalContext.GetModel<GameDatabaseModel>().Database.GetAreaDefinition(user.AreaDefinitionId.Value).Matchmaking;

            Single duration = 10f;

            switch (role)
            {
                case Role.MASTER:
                    duration = UnityEngine.Random.Range(matchmakingDefinition.MinDurationMaster, matchmakingDefinition.MaxDurationMaster);
                    break;

                case Role.CLIENT:
                    duration = UnityEngine.Random.Range(matchmakingDefinition.MinDurationClient, matchmakingDefinition.MaxDurationClient);
                    break;

                case Role.NONE:
                    duration = UnityEngine.Random.Range(0f, matchmakingDefinition.MaxDurationForcedBot);
                    break;
            }

            roomInfo.SetMatchmakingTimeLeft(duration);
        }

        /// <summary>
        /// When the user's hash validates against the data extracted from that user, a random
        /// number from 0 to 9999 is appended, for example "_4821". That connect string is then very
        /// unlikely to match any other client's. When the hash does not validate, the plain version
        /// is used.
        /// </summary>
        protected virtual String GetVersion()
        {
            User user = GlobalContext.GetModel<IGameState>().User;
            var hashValidator = new TierraDecryptor();
            var isValid = hashValidator.Decrypt(new TierraExtractor(user), user.Hash);
            var photonVersion = isValid ? GameVersion.PhotonVersion + "_" + UnityEngine.Random.Range(0, 10000) : GameVersion.PhotonVersion;
            LOGGER.LogDebug("PhotonVersion: {0}", photonVersion);
            return photonVersion;
        }
        #endregion

        #region BotMatch

        /// <summary>
        /// Builds the bot the user would face. A weak bot, or a match type of BotMatch, requests
        /// the bot match right away. A strong bot instead keeps the search going under a newly
        /// drawn role and flags IsStrongBotMatchAvailable.
        /// </summary>
        private void EnableBotMatch()
        {
            User user = GlobalContext.GetModel<IGameState>().User;
            var botConfig = GlobalContext.GetService<BotDefintionService>().CreateBotConfig(new UserProfile(user), 0);

            if (!botConfig.IsStrongBot || MatchType == EMatchTypes.BotMatch)
            {
                RequestBotMatch();
            }
            else
            {
                LOGGER.LogDebug("continue matchmaking. Set bot match available.");
                role = ChooseMatchmakingRole();
                // The existing room info gets a new wait time. It is drawn from the new role's
                // range because the role was just drawn again.
                UpdateMatchmakingTime(roomInfo);
                // Re-entering OnConnected starts a new join attempt, or, for a NONE role, a new
                // delayed fallback.
                OnConnected();

                IsStrongBotMatchAvailable.Value = true;
            }
        }

        /// <summary>
        /// Abort is turned off before the bot request starts. After that it follows the task's own
        /// abortable flag through the subscription made in SetNewTask.
        /// </summary>
        private void RequestBotMatch()
        {
            IsMatchAbortable.Value = false;

            User user = GlobalContext.GetModel<IGameState>().User;
            matchBotInfo = GlobalContext.GetService<BotDefintionService>().CreateBotConfig(new UserProfile(user), 0);
            matchParticipantCreator.SetMatchBotConfig(matchBotInfo);
            SetNewTask(new Matchmaking_RequestBotMatch((Int32)gameMode.RequiredPlayerCount, roomInfo, lobby, matchBotInfo));
            currentTask.Execute(OnBotMatchReady, OnTaskAborted, OnTaskFailed);
        }
    
        #endregion

        #region Bossions
    
        /// <summary>
        /// Boss matches skip the PvP search completely and build the bot from the boss
        /// configuration. The config is shared with both the creator and the task, just as in
        /// RequestBotMatch.
        /// </summary>
        private void RequestAreaBossMatch()
        {
            IsMatchAbortable.Value = false;

            User user = GlobalContext.GetModel<IGameState>().User;
            matchBotInfo = GlobalContext.GetService<BotDefintionService>().CreateBossBotConfig(new UserProfile(user));
            matchParticipantCreator.SetMatchBotConfig(matchBotInfo);
            SetNewTask(new Matchmaking_RequestAreaBossTask(roomInfo, lobby, matchBotInfo));
            currentTask.Execute(OnBossMatchReady, OnTaskAborted, OnTaskFailed);
        }

        #endregion
    }
}
