/*
 * Watches the network side of a running match and decides what happens when the connection or the
 * other player goes away. The constructor wires three observers (connection, reconnection and
 * synchronization) and the match-start, match-finish and scene-loading signals, and registers the
 * instance as a Photon listener. Each observer callback stops or starts the others so that the one
 * suited to the current state runs. A lost connection leads to a reconnect attempt and then to one
 * of three outcomes: taking an own room, replacing the remote player with a bot, or falling back
 * to an offline game mode. At match end in online modes it raises a finish event to every room
 * member and waits, under a timeout, for that event to arrive before calling the game mode's
 * FinishMatch.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.BotSystem;
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.ErrorHandling;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Cheating.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop;
using MatchResult = Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Tasks;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Replays;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Game.Match.Observer;
using Assets._SuperSpellSaga.Scripts.Game.Match.Signals;
using Assets._SuperSpellSaga.Scripts.Game.Match.Tasks;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using Assets._SuperSpellSaga.Scripts.Photon;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using Galbezo.Scripts.Logger;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace Assets._SuperSpellSaga.Scripts.Game.Match
{
    /// <summary>
    /// Implements IPhotonListener so that the PhotonGameObject forwards connection callbacks and
    /// custom events to it. Registration happens in the constructor and is undone in Dispose, or
    /// earlier when OnFailedToReconnect switches the match to offline play.
    /// </summary>
    public class MatchPhotonService : IService, IDisposable, IPhotonListener
    {
        /// <summary>
        /// Seconds to wait after raising EVENT_MATCH_FINISHED for that event to come back. If the
        /// timer fires first, OnPhotonFinishMatchTimeout treats the wait as a failed reconnection.
        /// </summary>
        public const float PHOTON_FINISH_MATCH_TIMEOUT = 20f;

        /// <summary>
        /// Custom event codes matched in OnPhotonEvent. Every client in the room raises and
        /// receives these events, so each client has to use the same values.
        /// </summary>
        private const byte EVENT_MATCH_FINISHED = 3;
        private const byte EVENT_MATCH_ID = 21;
        private const byte EVENT_CLOSE_CONNECTION = 199;

        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(MatchPhotonService));

        /// <summary>
        /// Set in OnMatchStarted to true only when no player is a bot. It is cleared again once a
        /// departed opponent has been handled, so later reconnections skip the opponent check.
        /// </summary>
        public bool IsPvPMatch { get; private set; }
        /// <summary>
        /// Starts true and is cleared when the match finishes, when a departed opponent is not
        /// replaced by a bot, or when reconnection finally fails.
        /// </summary>
        public bool IsOnlineMatch { get; private set; }
        /// <summary>
        /// Cleared by DisconnectPhoton and by a final reconnect failure. Nothing in this class sets
        /// it back to true after construction.
        /// </summary>
        public bool IsConnected { get; private set; }

        /// <summary>
        /// True while a bot-replacement or own-room task runs, and cleared by their success
        /// callbacks. A failing task goes to OnFailedToReconnect, which clears the flag only if it
        /// gets to the end of the offline path.
        /// </summary>
        public bool IsPaused { get; private set; }
        /// <summary>
        /// Set first thing in OnMatchFinished. The finish-event handler, the disconnect handlers
        /// and the offline fallback read it to decide whether a match result already exists.
        /// </summary>
        private bool isMatchFinished;
        /// <summary>
        /// Set once EVENT_MATCH_FINISHED arrives. In online modes, whichever of OnMatchFinished and
        /// OnPhotonEvent runs second is the one that calls FinishMatch, so the local finish and the
        /// network event may come in either order.
        /// </summary>
        private bool receivedMatchFinishFromPhoton;
        /// <summary>
        /// Non-null only while the finish event is awaited. It is removed and nulled when the event
        /// arrives or when reconnecting finally fails, and the timeout callback nulls it itself.
        /// </summary>
        private TimerHandle photonFinishMathTimeoutHandle;

        private ConnectionObserver conObserver;
        private ReconnectionObserver reconObserver;
        private SynchronizationObserver syncObserver;
        /// <summary>
        /// The running own-room task, if there is one. It is aborted before a new one starts or
        /// when the scene changes mid-match, and it is nulled when the task succeeds.
        /// </summary>
        private PhotonTask currentTask;

        /// <summary>
        /// Assumes an online, connected match until told otherwise. It reads the game mode from the
        /// configuration model, so that model must already hold a mode when the service is created.
        /// </summary>
        public MatchPhotonService()
        {
            IsOnlineMatch = true;
            IsConnected = true;

            syncObserver = new SynchronizationObserver();
            if (GlobalContext.GetModel<IMatchConfigurationModel>().GameMode.ReplaceWithBot)
            {
                // When the synchronization observer reports its threshold, this client moves to
                // its own room through GetOwnRoom. The hook fires at most once, and
                // ReplacePlayerWithBot detaches it again.
                syncObserver.OnTresholdReached.AddListenerOnce(GetOwnRoom);
            }

            conObserver = new ConnectionObserver();
            conObserver.OnConnectionLost.AddListener(OnLostConnection);

            reconObserver = new ReconnectionObserver();
            reconObserver.OnFailedToReconnect.AddListener(OnFailedToReconnect);
            reconObserver.OnReconnected.AddListener(OnReconnected);

            GlobalContext.GetSignal<MatchStartedSignal>().AddListener(OnMatchStarted);
            GlobalContext.GetSignal<MatchFinishedSignal>().AddListener(OnMatchFinished);
            // DisconnectPhoton stays attached until Dispose, so every scene load closes the Photon
            // connection, including a normal one after the match.
            GlobalContext.GetSignal<StartedLoadingSceneSignal>().AddListener(DisconnectPhoton);
            
            // add a listener in general
            GlobalContext.GetService<PhotonPlugin>().PhotonGameObject.AddListener(this);
        }

        /// <summary>
        /// Ignored while a reconnection attempt runs, so callers cannot restart sync checks in the
        /// middle of a reconnect. Otherwise it starts or stops the synchronization observer.
        /// </summary>
        public void SetSyncing(bool isSyncing)
        {
            if (reconObserver.IsRunning)
                return;

            if (isSyncing)
                syncObserver.Start();
            else
                syncObserver.Stop();
        }

        /// <summary>
        /// Attached only after the match starts and detached in OnMatchFinished, so it handles only
        /// a scene change that interrupts a live match. It aborts any own-room task and runs the
        /// finish path with a null result, which tears down observers and listeners but sends no
        /// network event.
        /// </summary>
        private void OnStartedLoadingSceneSignal(string scene)
        {
            LOGGER.LogWarning("Changing scene before Match was finished!");
            if (currentTask != null)
            {
                currentTask.Abort(MatchTypes.EMatchmakingAbortedReason.UserCancelRequested);
                currentTask = null;
            }
            OnMatchFinished(null);
        }

        /// <summary>
        /// The default parameter lets this method serve as a StartedLoadingSceneSignal listener
        /// that ignores the scene name. It disconnects only if still connected, but it always marks
        /// the service as disconnected.
        /// </summary>
        private void DisconnectPhoton(string scene = null)
        {
            if (PhotonNetwork.connected)
            {
                LOGGER.LogInfo("Disconnecting Photon!");
                PhotonNetwork.Disconnect();
            }
            IsConnected = false;
        }

        #region Observer
        /// <summary>
        /// Runs once per service because it detaches itself, and it switches the scene-loading hook
        /// to the interrupt handler. The connection observer starts in every case, whether or not
        /// the match is PvP.
        /// </summary>
        private void OnMatchStarted()
        {
            GlobalContext.GetSignal<MatchStartedSignal>().RemoveListener(OnMatchStarted);
            GlobalContext.GetSignal<StartedLoadingSceneSignal>().AddListener(OnStartedLoadingSceneSignal);

            IPlayerModel playerModel = GlobalContext.GetModel<IPlayerModel>();

            // A single bot among the players makes the match non-PvP, and the loop stops at the
            // first bot it finds.
            IsPvPMatch = true;
            foreach (SuperSpellPlayer player in playerModel.GetPlayers())
            {
                if (player.PlayerType == EPlayerTypes.Bot)
                {
                    IsPvPMatch = false;
                    break;
                }
            }

            conObserver.Start();

            if (IsPvPMatch)
            {
                // A room holding one player means the opponent left before the match began. The
                // remote player is the first player whose MatchPlayerId differs from the local
                // one. That player is either replaced by a bot or, when the mode does not allow
                // bots, the match goes offline. After either branch the match is no longer PvP and
                // no hash-mismatch handler is attached.
                if (PhotonNetwork.connectedAndReady && PhotonNetwork.room != null && PhotonNetwork.room.PlayerCount == 1) // other player disconnected before match has started
                {
                    SuperSpellPlayer localMatchPlayer = playerModel.GetLocalPlayer();
                    SuperSpellPlayer remoteMatchPlayer = playerModel.GetPlayers().Find(player => player.MatchPlayerId != localMatchPlayer.MatchPlayerId);

                    if (GlobalContext.GetModel<IMatchConfigurationModel>().GameMode.ReplaceWithBot)
                    {
                        ReplacePlayerWithBot(remoteMatchPlayer, GlobalContext.GetService<BotDefintionService>().GetAppropriatedBotByPlayer(remoteMatchPlayer));
                    }
                    else
                    {
                        LOGGER.LogInfo("Player will not be replaced with Bot!");
                        IsOnlineMatch = false;
                        remoteMatchPlayer.ReportedTurn = GlobalContext.GetModel<IMatchStateModel>().CurrentTurn; //set ReportedTurn to make the simulation quit blocking ranking
                    }
                    IsPvPMatch = false;
                    return;
                }
                else
                {
                    // In a live PvP match a handshake hash mismatch is handled once.
                    // OnHashCodeMismatch then either moves this client to an own room or falls
                    // back to offline play.
                    GlobalContext.GetSignal<HandshakeHashMismatchOccuredSignal>().AddListenerOnce(OnHashCodeMismatch);
                }
            }
        }

        /// <summary>
        /// Stops all three observers and detaches the finish, interrupt and mismatch listeners
        /// before anything else, so a later connection loss cannot restart reconnection for a
        /// finished match. A null result, as passed by the scene-change handler, ends the method
        /// after this teardown.
        /// </summary>
        private void OnMatchFinished(MatchResultVO result)
        {
            isMatchFinished = true;
            syncObserver.Stop();
            conObserver.Stop();
            reconObserver.Stop();

            GlobalContext.GetSignal<MatchFinishedSignal>().RemoveListener(OnMatchFinished);
            GlobalContext.GetSignal<StartedLoadingSceneSignal>().RemoveListener(OnStartedLoadingSceneSignal);
            GlobalContext.GetSignal<HandshakeHashMismatchOccuredSignal>().RemoveListener(OnHashCodeMismatch);

            IsOnlineMatch = false;

            if (result != null)
            {
                IMatchConfigurationModel configModel = GlobalContext.GetModel<IMatchConfigurationModel>();
                string matchId = configModel.MatchId;

                RaiseEventOptions raiseEventOptions = new RaiseEventOptions();
                raiseEventOptions.Receivers = ReceiverGroup.All;
                raiseEventOptions.TargetActors = null;

                // The winner id is -1 for a draw, otherwise the winner participant's
                // ResultMatchPlayerId.
                int winnerId = result.IsDraw ? -1 : result.Winner.MatchParticipant.ResultMatchPlayerId;

                // The event payload holds three values in order: the winner id, the winner's
                // remaining hit-point ratio, and the observer hash as a string. The ratio is 0 for
                // a draw; for example, a winner at 30 of 120 hit points sends 0.25. Both branches
                // below build the same payload.
                object[] args = null;
                MatchRecorder matchRecorder = GlobalContext.GetService<MatchReplayService>().MatchRecoder;
                // A replay is stored only when a recorder exists and the game mode asks for
                // recording. The replay is attached to the result and appended to the user's
                // public profile match list.
                if (matchRecorder != null && configModel.GameMode.RecordReplay)
                {
                    MatchReplay replay = matchRecorder.GenerateReplay();
                    args = new object[] {
                        winnerId,
                        result.IsDraw ? 0f : (float)result.Winner.Hitpoints.GetDecrypted() / (float)result.Winner.MaxHitpoints.GetDecrypted(),
                        GlobalContext.GetService<MatchObserverService>().GetHash().ToString()
                    };

                    // StartTimeUTC is built from the replay's CreationTimestamp, read as DateTime
                    // ticks.
                    var matchData = new MatchData
                    {
                        Id = matchId,
                        Version = GameVersion.ReplayVersion,
                        MatchType = configModel.GameMode.MatchType,
                        StartTimeUTC = new DateTime(replay.CreationTimestamp),
                        Replay = replay,
                    };

                    // Profiles that are already MatchPlayerData are updated in place with the
                    // outcome. Bot profiles are wrapped in a new MatchPlayerData, and a profile of
                    // any other type is left out of the replay's player list.
                    if (result.IsDraw)
                    {
                        foreach (SuperSpellPlayer player in GlobalContext.GetModel<IPlayerModel>().GetPlayers())
                        {
                            if (player.PlayerProfile is MatchPlayerData)
                            {
                                var matchPlayerData = player.PlayerProfile as MatchPlayerData;
                                matchPlayerData.Result = MatchResult.EMatchResults.Draw;

                                matchData.Players.Add(matchPlayerData);
                            }
                            else if (player.PlayerProfile is BotPlayerProfile)
                            {
                                matchData.Players.Add(new MatchPlayerData(player.PlayerProfile as BotPlayerProfile, MatchResult.EMatchResults.Draw));
                            }
                        }
                    }
                    else
                    {
                        // In a decided match the winner is added before the loser, tagged Victory
                        // and Defeat respectively.
                        if (result.Winner.PlayerProfile is MatchPlayerData)
                        {
                            var winner = result.Winner.PlayerProfile as MatchPlayerData;
                            winner.Result = MatchResult.EMatchResults.Victory;

                            matchData.Players.Add(winner);
                        }
                        else if (result.Winner.PlayerProfile is BotPlayerProfile)
                        {
                            matchData.Players.Add(new MatchPlayerData(result.Winner.PlayerProfile as BotPlayerProfile, MatchResult.EMatchResults.Victory));
                        }

                        if (result.Loser.PlayerProfile is MatchPlayerData)
                        {
                            var loser = result.Loser.PlayerProfile as MatchPlayerData;
                            loser.Result = MatchResult.EMatchResults.Defeat;

                            matchData.Players.Add(loser);
                        }
                        else if (result.Loser.PlayerProfile is BotPlayerProfile)
                        {
                            matchData.Players.Add(new MatchPlayerData(result.Loser.PlayerProfile as BotPlayerProfile, MatchResult.EMatchResults.Defeat));
                        }
                    }

                    result.ReplayData = matchData;
                    GlobalContext.GetModel<IGameState>().User.PublicProfile.Matches.Add(matchData);
                }
                else
                {
                    args = new object[] {
                        winnerId,
                        result.IsDraw ? 0f : (float)result.Winner.Hitpoints.GetDecrypted() / (float)result.Winner.MaxHitpoints.GetDecrypted(),
                        GlobalContext.GetService<MatchObserverService>().GetHash().ToString()
                    };
                }

                // Offline connection modes never send the finish event. If the event already
                // arrived, the match finishes at once with the configured match id. Otherwise the
                // event goes to all receivers in the room, including this client, and
                // OnPhotonEvent finishes the match unless the timeout fires first.
                if (result.GameMode.ConnectionMode != EConnectionModes.Offline)
                {
                    if (receivedMatchFinishFromPhoton == true)
                    {
                        result.GameMode.FinishMatch(result, matchId);
                    }
                    else
                    {
                        if (PhotonNetwork.connectedAndReady)
                        {
                            photonFinishMathTimeoutHandle = GlobalContext.GetService<TimerService>().AddTimer(OnPhotonFinishMatchTimeout, PHOTON_FINISH_MATCH_TIMEOUT, false, -1f, false);
                            GlobalContext.GetService<PhotonPlugin>().PhotonGameObject.RaiseEvent(EVENT_MATCH_FINISHED, args, true, raiseEventOptions);
                        }
                        else
                        {
                            // Without a ready connection the event cannot be sent, so the replay
                            // is dropped from the result and the offline fallback in
                            // OnFailedToReconnect takes over.
                            result.ReplayData = null;
                            OnFailedToReconnect(EReconnectionFailReason.Error);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hands control from the connection and sync observers to the reconnection observer, whose
        /// OnReconnected or OnFailedToReconnect callback decides what happens next. The loss is
        /// logged against the local player.
        /// </summary>
        private void OnLostConnection()
        {
            conObserver.Stop();
            syncObserver.Stop();
            reconObserver.Start();

            GlobalContext.GetService<MatchLogger>().Log(new ConnectionLostEvent(), GlobalContext.GetModel<IPlayerModel>()?.GetLocalPlayer());
        }

        /// <summary>
        /// Undoes OnLostConnection, then repeats the opponent check from OnMatchStarted because the
        /// other player may have left while this client was away. It also re-attaches the one-shot
        /// mismatch handler.
        /// </summary>
        private void OnReconnected()
        {
            conObserver.Start();
            reconObserver.Stop();

            GlobalContext.GetService<MatchLogger>().Log(new ReconnectedEvent(), GlobalContext.GetModel<IPlayerModel>()?.GetLocalPlayer());

            if (IsPvPMatch)
            {
                if (PhotonNetwork.connectedAndReady && PhotonNetwork.room != null && PhotonNetwork.room.PlayerCount == 1) // other player disconnected before match has started
                {
                    IPlayerModel playerModel = GlobalContext.GetModel<IPlayerModel>();
                    SuperSpellPlayer localMatchPlayer = playerModel.GetLocalPlayer();
                    SuperSpellPlayer remoteMatchPlayer = playerModel.GetPlayers().Find(player => player.MatchPlayerId != localMatchPlayer.MatchPlayerId);

                    if (GlobalContext.GetModel<IMatchConfigurationModel>().GameMode.ReplaceWithBot)
                    {
                        ReplacePlayerWithBot(remoteMatchPlayer, GlobalContext.GetService<BotDefintionService>().GetAppropriatedBotByPlayer(remoteMatchPlayer));
                    }
                    else
                    {
                        LOGGER.LogInfo("Player will not be replaced with Bot!");
                        IsOnlineMatch = false;
                        remoteMatchPlayer.ReportedTurn = GlobalContext.GetModel<IMatchStateModel>().CurrentTurn; //set ReportedTurn to make the simulation quit blocking ranking
                    }
                    IsPvPMatch = false;
                    return;
                }
                else
                {
                    GlobalContext.GetSignal<HandshakeHashMismatchOccuredSignal>().AddListenerOnce(OnHashCodeMismatch);
                }
            }
        }

        /// <summary>
        /// Besides the reconnection observer, this is the common failure exit for the finish
        /// timeout, failed tasks, hash mismatches without bot replacement and unsendable finish
        /// events, all of which pass Error. When the room or this user no longer exists in it, the
        /// client tries to get its own room instead of giving up.
        /// </summary>
        private void OnFailedToReconnect(EReconnectionFailReason failReason)
        {
            switch (failReason)
            {
                case EReconnectionFailReason.RoomDoesNotExist:
                case EReconnectionFailReason.UserDoesNotExistInRoom:
                    GetOwnRoom();
                    break;
                default:
                    {
                        // Every other reason ends online play: the observers stop, any pending
                        // finish timer is cancelled, and Photon is disconnected if still
                        // connected.
                        conObserver.Stop();
                        syncObserver.Stop();
                        reconObserver.Stop();

                        LOGGER.LogError("Failed to reconnect");

                        GlobalContext.GetService<MatchLogger>().Log(new ReconnectFailedEvent(), GlobalContext.GetModel<IPlayerModel>()?.GetLocalPlayer());

                        if (photonFinishMathTimeoutHandle != null)
                        {
                            GlobalContext.GetService<TimerService>().RemoveTimer(photonFinishMathTimeoutHandle);
                            photonFinishMathTimeoutHandle = null;
                        }

                        IsConnected = false;
                        IsOnlineMatch = false;

                        if (PhotonNetwork.connected)
                        {
                            LOGGER.LogInfo("Disconnecting Photon!");
                            PhotonNetwork.Disconnect();
                        }

                        // Evaluates to false when no game mode is configured, so a missing mode
                        // falls through to the popup below.
                        bool gameModeCanPlayOffline = (GlobalContext.GetModel<IMatchConfigurationModel>().GameMode != null && GlobalContext.GetModel<IMatchConfigurationModel>().GameMode.CanPlayOffline);
                        User user = GlobalContext.GetModel<IGameState>().User;

                        // Continuing offline requires a user that may play offline and a game mode
                        // that allows it. Otherwise the player only gets the connection-failed
                        // popup, whose button returns to the menu.
                        if (user == null || !user.CanPerformOfflineMatch() || !gameModeCanPlayOffline)
                        {
                            ShowConnectionFailedPopUp();
                            return;
                        }

                        // Without a PhotonGameObject the listener cannot be removed, so the popup
                        // is shown instead of going offline.
                        if (GlobalContext.GetService<PhotonPlugin>().PhotonGameObject == null)
                        {
                            ShowConnectionFailedPopUp();
                            return;
                        }

                        // The service stops listening to Photon before the match is reconfigured
                        // with a PhotonOfflineGameMode built from the current mode and the same
                        // participants.
                        GlobalContext.GetService<PhotonPlugin>().PhotonGameObject.RemoveListener(this);

                        IMatchConfigurationModel configModel = GlobalContext.GetModel<IMatchConfigurationModel>();
                        GlobalContext.GetSignal<ConfigureMatchSignal>().Dispatch(new PhotonOfflineGameMode(configModel.GameMode), configModel.MatchParticipants);

                        // A finished match is completed through configModel.GameMode, read after
                        // the reconfiguration dispatch, with an empty match id. A missing state
                        // model or result shows the popup instead.
                        if (isMatchFinished)
                        {
                            IMatchStateModel stateModel = GlobalContext.GetModel<IMatchStateModel>();
                            if (stateModel == null || stateModel.MatchResult == null)
                            {
                                ShowConnectionFailedPopUp();
                                return;
                            }

                            MatchResultVO result = stateModel.MatchResult;
                            configModel.GameMode.FinishMatch(result, "");
                            return;
                        }
                        else
                        {
                            IPlayerModel playerModel = GlobalContext.GetModel<IPlayerModel>();
                            // The remote player is the first player with a different
                            // MatchPlayerId. It is replaced only when it is human, so a bot
                            // opponent stays as it is.
                            if (playerModel == null || playerModel.GetLocalPlayer() == null)
                            {
                                ShowConnectionFailedPopUp();
                                return;
                            }

                            SuperSpellPlayer localMatchPlayer = playerModel.GetLocalPlayer();
                            SuperSpellPlayer remoteMatchPlayer = playerModel.GetPlayers().Find(player => player.MatchPlayerId != localMatchPlayer.MatchPlayerId);

                            if (remoteMatchPlayer.PlayerType == EPlayerTypes.Human)
                                ReplacePlayerWithBot(remoteMatchPlayer, GlobalContext.GetService<BotDefintionService>().GetAppropriatedBotByPlayer(remoteMatchPlayer));

                        }

                        // Reached only at the end of the offline path, so play resumes unpaused.
                        IsPaused = false;
                        break;
                    }
            }
        }

        /// <summary>
        /// Static, so it reads no instance state. The OK button disconnects, stops the match and
        /// all sound, and tells the backend the match was left. The menu loads with a curtain only
        /// after that request succeeds, and a failure goes to the request's default exception
        /// handler.
        /// </summary>
        private static void ShowConnectionFailedPopUp()
        {
            PopUpDialogButtonVO okButton = new PopUpDialogButtonVO(DefaultPopUpButtonLabels.Ok, () =>
            {
                PhotonNetwork.Disconnect();
                GlobalContext.GetSignal<StopMatchSignal>().Dispatch();
                GlobalContext.GetSignal<StopAllSoundSignal>().Dispatch();
                LeftMatchBackendRequest.SendRequest(true).Then(() =>
                {
                    GlobalContext.GetSignal<LoadSceneSignal>().Dispatch(new LoadSceneVO(Scenes.Menu)
                    {
                        ShowCurtain = true
                    });
                }).Catch(ASuperSpellBackendRequest<LeftMatchBackendRequest>.DefaultExceptionHandler);
            });
            GlobalContext.GetService<ErrorService>().ShowError(ErrorCodes.NoMatchServerConnection, okButton);
        }

        /// <summary>
        /// Detaches the sync-threshold hook first, so a sync problem during or after the
        /// replacement cannot send this client to its own room. Play stays paused until the task
        /// succeeds, and a failed task falls into the offline path through OnFailedToReconnect.
        /// </summary>
        private void ReplacePlayerWithBot(SuperSpellPlayer player, BotDefinition bot)
        {
            syncObserver.OnTresholdReached.RemoveListener(GetOwnRoom);
            IsPaused = true;
            Match_ReplacePlayerWithBotTask task = new Match_ReplacePlayerWithBotTask(player, bot);
            task.Execute(() =>
            {
                // Success
                syncObserver.Stop();
                IsPaused = false;
            }, null,
            (MatchTypes.EMatchmakingFailedReason reason) =>
            {
                OnFailedToReconnect(EReconnectionFailReason.Error);
            });

        }

        /// <summary>
        /// Pauses play and stops all observers while the move runs. A new Match_GetOwnRoomTask
        /// replaces any running task, which is aborted first, and it receives the game mode, the
        /// remote player and a bot chosen for that player. Success leads to OnJoinedOwnRoom, an
        /// abort is only logged, and a failure goes to the offline path.
        /// </summary>
        private void GetOwnRoom()
        {
            IsPaused = true;
            syncObserver.Stop();
            conObserver.Stop();
            reconObserver.Stop();

            IPlayerModel playerModel = GlobalContext.GetModel<IPlayerModel>();
            if (playerModel == null || playerModel.GetLocalPlayer() == null)
            {
                ShowConnectionFailedPopUp();
                return;
            }

            SuperSpellPlayer localMatchPlayer = playerModel.GetLocalPlayer();
            SuperSpellPlayer remoteMatchPlayer = playerModel.GetPlayers().Find(player => player.MatchPlayerId != localMatchPlayer.MatchPlayerId);

            IMatchConfigurationModel configModel = GlobalContext.GetModel<IMatchConfigurationModel>();
            if (currentTask != null)
            {
                currentTask.Abort(MatchTypes.EMatchmakingAbortedReason.UserCancelRequested);
            }
            currentTask = new Match_GetOwnRoomTask(configModel.GameMode, remoteMatchPlayer, GlobalContext.GetService<BotDefintionService>().GetAppropriatedBotByPlayer(remoteMatchPlayer));
            currentTask.Execute(OnJoinedOwnRoom, (MatchTypes.EMatchmakingAbortedReason reason) =>
            {
                LOGGER.LogWarning("Aborted current GetOwnRoomTask");
            }, (MatchTypes.EMatchmakingFailedReason reason) =>
            {
                OnFailedToReconnect(EReconnectionFailReason.Error);
            });
        }
        /// <summary>
        /// Clears the task reference and checks the local player again, because the player model
        /// may have changed while the task ran.
        /// </summary>
        private void OnJoinedOwnRoom()
        {
            currentTask = null;
            IPlayerModel playerModel = GlobalContext.GetModel<IPlayerModel>();
            if (playerModel == null || playerModel.GetLocalPlayer() == null)
            {
                ShowConnectionFailedPopUp();
                return;
            }

            // update the ids in case the new room is from bot or in case this is a normal mode and we disconnected during selecting heroes
            SuperSpellPlayer localMatchPlayer = playerModel.GetLocalPlayer();
            SuperSpellPlayer remoteMatchPlayer = playerModel.GetPlayers().Find(player => player.MatchPlayerId != localMatchPlayer.MatchPlayerId);

            // Assigns the fixed result ids 1 to the local participant and 777 to the remote
            // participant. Only the connection observer restarts afterwards; sync checks stay off
            // until SetSyncing turns them on.
            localMatchPlayer.MatchParticipant.UpdateResultMatchPlayerId(1);
            remoteMatchPlayer.MatchParticipant.UpdateResultMatchPlayerId(777);
            
            IsPaused = false;
            conObserver.Start();
        }

        /// <summary>
        /// Marks the mismatch as handled in the HandshakeModel, then moves to an own room if the
        /// mode allows bots, or else gives up online play. The handler is one-shot, so another
        /// mismatch is caught only after OnMatchStarted or OnReconnected attaches it again.
        /// </summary>
        private void OnHashCodeMismatch(HashcodeMismatch mismatch)
        {
            GlobalContext.GetModel<HandshakeModel>().HasUnhandledMismatches = false;
            if (GlobalContext.GetModel<IMatchConfigurationModel>().GameMode.ReplaceWithBot)
            {
                GetOwnRoom();
            }
            else
            {
                OnFailedToReconnect(EReconnectionFailReason.Error);
            }
        }
        #endregion

        #region PhotonListener
        /// <summary>
        /// These interface callbacks have empty bodies and take no action here.
        /// </summary>
        public void OnConnectedToPhoton() { }
        public void OnLeftRoom() { }

        public void OnMasterClientSwitched(PhotonPlayer newMasterClient) { }
        public void OnPhotonCreateRoomFailed(object[] codeAndMsg) { }
        public void OnPhotonJoinRoomFailed(object[] codeAndMsg) { }
        public void OnCreatedRoom() { }
        public void OnFailedToConnectToPhoton(DisconnectCause cause)
        {
            LOGGER.LogWarning("OnFailedToConnectToPhoton: {0}", cause.ToString);
        }
        public void OnDisconnectedFromPhoton() { }
        /// <summary>
        /// Acts only on an InternalReceiveException that arrives after the local match finished
        /// while the finish event is still awaited. In that case the replay is dropped and the
        /// offline fallback runs.
        /// </summary>
        public void OnConnectionFail(DisconnectCause cause)
        {
            LOGGER.LogWarning("OnConnectionFail: {0}", cause.ToString);

            if(cause == DisconnectCause.InternalReceiveException && isMatchFinished && !receivedMatchFinishFromPhoton)
            {
                MatchResultVO result = GlobalContext.GetModel<IMatchStateModel>().MatchResult;
                result.ReplayData = null;
                OnFailedToReconnect(EReconnectionFailReason.Error);
                
                // When OnFailedToReconnect went offline it has finished the match through the
                // offline mode already.
                if (GlobalContext.GetModel<IMatchConfigurationModel>().GameMode.ConnectionMode != EConnectionModes.Offline)
                    GlobalContext.GetModel<IMatchConfigurationModel>().GameMode.FinishMatch(result, "");
            }
        }
        public void OnJoinedRoom() { }
        public void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
        /// <summary>
        /// Ignored after the match has finished. Otherwise the player is looked up by Photon actor
        /// ID and announced through PlayerDisconnectedSignal, even if the lookup returned null.
        /// </summary>
        public void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
        {
            if (isMatchFinished)
                return;

            SuperSpellPlayer disconnectedPlayer = GlobalContext.GetModel<IPlayerModel>().GetPlayer(otherPlayer.ID);
            GlobalContext.GetSignal<PlayerDisconnectedSignal>().Dispatch(disconnectedPlayer);

            // A player that cannot be found shows the failure popup. A found player is replaced by
            // a bot or has ReportedTurn set, following the same rule as OnMatchStarted.
            if (disconnectedPlayer == null)
            {
                string shortReason = "Player which has to be replaced is null";
                LOGGER.LogException(shortReason, new NullReferenceException(shortReason));
                ShowConnectionFailedPopUp();
            }
            else
            {
                if (GlobalContext.GetModel<IMatchConfigurationModel>().GameMode.ReplaceWithBot)
                {
                    ReplacePlayerWithBot(disconnectedPlayer, GlobalContext.GetService<BotDefintionService>().GetAppropriatedBotByPlayer(disconnectedPlayer));
                }
                else
                {
                    LOGGER.LogInfo("Player will not be replaced with Bot!");
                    IsOnlineMatch = false;
                    disconnectedPlayer.ReportedTurn = GlobalContext.GetModel<IMatchStateModel>().CurrentTurn; //set ReportedTurn to make the simulation quit blocking ranking
                }
            }
        }
        public void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }

        public void OnConnectedToMaster() 
        {
            LOGGER.LogWarning("OnConnectedToMaster");
        }
        public void OnPhotonMaxCccuReached() { }
        #endregion

        #region Photon MatchFinish Timeout
        /// <summary>
        /// Fires when the finish event did not arrive within PHOTON_FINISH_MATCH_TIMEOUT seconds.
        /// The handle is nulled first, so the failure path does not try to remove a timer that has
        /// already fired.
        /// </summary>
        private void OnPhotonFinishMatchTimeout()
        {
            photonFinishMathTimeoutHandle = null;
            OnFailedToReconnect(EReconnectionFailReason.Error);
        }
        #endregion

        #region Photon Events
        /// <summary>
        /// Handles the custom events raised in the room. Event codes other than the three constants
        /// are logged and then ignored.
        /// </summary>
        public void OnPhotonEvent(byte eventCode, object content, int senderId)
        {
            LOGGER.LogInfo("EventCode: {0}, senderId: {1}, content: {2}", eventCode, senderId, content);
            switch (eventCode)
            {
                case EVENT_MATCH_FINISHED:
                    // A repeated finish event is dropped. The first one cancels the pending
                    // timeout and reads the content as the match id, which is null if the content
                    // is not a string.
                    if(receivedMatchFinishFromPhoton == true)
                    {
                        LOGGER.LogInfo("Match Finish already arrived from Photon!");
                        break;
                    }

                    LOGGER.LogInfo("PHOTON FINISHED MATCH!!!");
                    if (photonFinishMathTimeoutHandle != null)
                    {
                        GlobalContext.GetService<TimerService>().RemoveTimer(photonFinishMathTimeoutHandle);
                        photonFinishMathTimeoutHandle = null;
                    }

                    string matchId = content as string;
                    receivedMatchFinishFromPhoton = true;
                    // If the local match has not finished yet, only the flag is set, and
                    // OnMatchFinished finishes the match when it runs.
                    if (isMatchFinished)
                    {
                        MatchResultVO result = GlobalContext.GetModel<IMatchStateModel>().MatchResult;
                        result.GameMode.FinishMatch(result, matchId);
                    }
                    break;
                // Forwards the room's match id to the rest of the game through SetMatchIdSignal.
                case EVENT_MATCH_ID:
                    string eventMatchId = content as string;
                    GlobalContext.GetSignal<SetMatchIdSignal>().Dispatch(eventMatchId);
                    break;
                // Logs the content and shows the failure popup, whose button leaves the match.
                case EVENT_CLOSE_CONNECTION:
                    LOGGER.LogError("Photon Error: {0}", content.ToString());
                    ShowConnectionFailedPopUp();
                    break;
            }
        }
        #endregion

        #region IDisposable
        /// <summary>
        /// Stops all observers and removes every signal listener this class can add, including both
        /// StartedLoadingSceneSignal handlers, then unregisters from the Photon game object.
        /// </summary>
        public void Dispose()
        {
            conObserver.Stop();
            reconObserver.Stop();
            syncObserver.Stop();

            GlobalContext.GetSignal<MatchStartedSignal>().RemoveListener(OnMatchStarted);
            GlobalContext.GetSignal<MatchFinishedSignal>().RemoveListener(OnMatchFinished);
            GlobalContext.GetSignal<StartedLoadingSceneSignal>().RemoveListener(OnStartedLoadingSceneSignal);
            GlobalContext.GetSignal<StartedLoadingSceneSignal>().RemoveListener(DisconnectPhoton);
            GlobalContext.GetSignal<HandshakeHashMismatchOccuredSignal>().RemoveListener(OnHashCodeMismatch);

            GlobalContext.GetService<PhotonPlugin>().PhotonGameObject.RemoveListener(this);
        }
        #endregion
    }
}
