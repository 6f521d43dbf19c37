/*
 * Runs the matchmaking dialog. On open it checks currencies, plays a start sound and a repeating
 * circle sound, and starts the game mode's matchmaking controller with three callbacks: finished,
 * aborted and failed. While the search runs, the controller's observable flags for abortability,
 * slow connection and strong-bot availability drive the intro controller and the slow connection
 * overlay. A finished search, or a failed one that falls back to an offline bot match, plays the
 * intro's start sequence and then dispatches a LoadMatchSignal. An abort that asks for a strong
 * bot match restarts matchmaking with the strong bot game mode after a short delay; any other
 * abort closes the dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtilities.Extensions;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using Galbezo.Scripts.Network.Entities;
using Assets._SuperSpellSaga.Scripts;
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Enums;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.ErrorHandling;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.impl;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Matchmaking.INtros;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Match.Participants;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Components;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using static Assets._SuperSpellSaga.Scripts.Game.Match.MatchTypes;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Matchmaking
{
    public class DefaultMatchmakingDialog : ADialog
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(DefaultMatchmakingDialog));

        /// <summary>
        /// Controller of the game mode currently searching; it is replaced when a strong bot match
        /// restarts matchmaking, and Unsubscribe reads it, so it must still hold the controller
        /// whose flags were subscribed.
        /// </summary>
        private IMatchmakingController currentMatchmakingController;

        [SerializeField]
        private AGameModeDefinition defaultGameMode;

        /// <summary>
        /// Used only when an abort with StrongBotMatchRequested restarts matchmaking after the
        /// delay.
        /// </summary>
        [SerializeField]
        private AGameModeDefinition strongBotGameMode;

        /// <summary>
        /// Replayed every 1.5 seconds while matchmaking runs; leaving it null disables the loop
        /// entirely.
        /// </summary>
        [SerializeField]
        private AAudioProvider circleAudioProvider;

        [SerializeField]
        private AAudioProvider startAudioProvider;

        [SerializeField]
        private AAudioProvider endAudioProvider;
        
        [SerializeField]
        private MatchmakingIntroController introController;

        [SerializeField]
        private GameObject slowConnectionContainer;

        private SlowConnectionController slowConnectionController;

        /// <summary>
        /// Handle of the next scheduled circle replay; StartGame and OnClose remove it to end the
        /// loop.
        /// </summary>
        private TimerHandle circleHandle;

        private AudioPlayerHandle circleAudioPlayerHandle;

        /// <summary>
        /// Becomes true at each matchmaking start and false once the controller reports the match
        /// as no longer abortable; it gates OnCanceled, the back button and the delayed strong bot
        /// start.
        /// </summary>
        private bool isCancelingEnabled;

        /// <summary>
        /// Game mode passed to the last StartMatchmaking call, used as the fallback when the dialog
        /// has no context.
        /// </summary>
        private IGameMode selectedGameMode;

        protected override void InitializeView()
        {
            base.InitializeView();

            // Removed again on close, on destroy and as soon as the match can no longer be
            // aborted.
            GlobalContext.GetSignal<BackButtonPressedSignal>().AddListener(OnBackButtonPressed);

            // The intro's cancel action uses the same path as the back button, so both respect
            // isCancelingEnabled.
            introController.SetCancelCallback(OnCanceled);
            slowConnectionController = new SlowConnectionController(slowConnectionContainer);
        }

        protected override void OnOpen()
        {
            base.OnOpen();

            User gameUser = GlobalContext.GetModel<IGameState>().User;

            // Negative currency amounts block matchmaking: the error is shown and the dialog
            // closes before any sound or search starts.
            if (gameUser.HardCurrency.Amount < 0 || gameUser.SoftCurrency.Amount < 0)
            {
                GlobalContext.GetService<ErrorService>().ShowError(ErrorCodes.NegativeCurrencies, null, false, false);
                RequestClose();

                return;
            }

            GlobalContext.GetSignal<HideIngameNotificationsSignal>().Dispatch(MetaLoop.IngameNotifications.ENotificationType.Challenge, false);
            
            // Clears handles from an earlier opening; with no circle provider, PlayCircleAudio
            // leaves these null and StopCircleAudio then skips removing a timer.
            circleAudioPlayerHandle = null;
            circleHandle = null;

            if (startAudioProvider != null)
            {
                GlobalContext.GetService<AudioPlayerService>().PlaySound(startAudioProvider.GetAudioClip(), false);
            }

            // PlayCircleAudio reschedules itself, so the sound repeats until StartGame or OnClose
            // removes the timer.
            PlayCircleAudio();
            // Starts with the default mode and intro; a dialog context's game mode overrides it
            // inside StartMatchmaking.
            StartMatchmaking(defaultGameMode, true);
        }

        /// <summary>
        /// Starts the matchmaking process by setting up the game mode, configuring matchmaking parameters,
        /// and initiating the matchmaking controller. It also manages the introduction setup if required.
        /// </summary>
        /// <param name="gameMode">The game mode to be used for matchmaking, determining the matchmaking logic and rules.</param>
        /// <param name="startIntro">If true, the matchmaking intro setup is initialized; otherwise, the default intro setup is used.</param>
        private void StartMatchmaking(IGameMode gameMode, bool startIntro)
        {
            // Stored before any context override, so it holds defaultGameMode or
            // strongBotGameMode; the finish and failure handlers reapply the context's mode
            // themselves.
            selectedGameMode = gameMode;

            MatchmakingDialogContext context = this.GetContext<MatchmakingDialogContext>();

            List<string> userIds = new List<string>();
            // Only the first start reads the context for intro setup and target users; the strong
            // bot restart passes false, so the intro is not rebuilt, no target users are
            // configured and the given mode is used unchanged.
            if (startIntro)
            {
                if (context != null)
                {
                    // The context's mode replaces the passed one, so its matchmaking controller is
                    // the one started below.
                    gameMode = context.GameMode;

                    userIds.AddRange(context.TargetUsers);

                    introController.SetupIntro(gameMode.MatchType, context.CustomIntroSetup);
                }
                else
                {
                    introController.SetupDefaultIntro(gameMode.MatchType);
                }
            }

            currentMatchmakingController = gameMode.MatchmakingController;
            // Sets the initial bot button state; later changes arrive through
            // OnIsStrongBotmatchAvailableChanged.
            introController.SetBotMatchAvailable(currentMatchmakingController.IsStrongBotMatchAvailable.Value);

            // Target users reach only target-user controllers; with an empty list or another
            // controller type the search runs without them.
            if (userIds.Count > 0 && currentMatchmakingController is ATargetUserMatchmakingController targetUserController)
            {
                targetUserController.Configure(userIds);
            }

            // Canceling stays allowed until the controller reports that the match can no longer be
            // aborted.
            isCancelingEnabled = true;

            // Subscribing before the controller starts means flag changes raised during the start
            // already reach the handlers.
            Subscribe();
            currentMatchmakingController.StartMatchmaking(OnMatchmakingFinished, OnMatchmakingAborted, OnMatchmakingFailed);

            // Every start, including the strong bot restart, begins with the slow connection
            // overlay hidden.
            slowConnectionContainer.SetActive(false);
        }

        /// <summary>
        /// Subscribes matchmaking controller to monitor match status and connection conditions.
        /// </summary>
        private void Subscribe()
        {
            // Each handler receives the old and new flag value; Unsubscribe must remove these same
            // three handlers.
            currentMatchmakingController.IsMatchAbortable.Subscribe(OnIsMatchAbortableChanged);
            currentMatchmakingController.HasSlowConnection.Subscribe(OnIsSlowConnectionChanged);
            currentMatchmakingController.IsStrongBotMatchAvailable.Subscribe(OnIsStrongBotmatchAvailableChanged);
        }

        /// <summary>
        /// Handles the cancellation of the matchmaking process, triggered by abortable conditions or user action.
        /// </summary>
        /// <param name="reason">The reason for the matchmaking cancellation.</param>
        private void OnCanceled(EMatchmakingAbortedReason reason)
        {
            // Once the match is no longer abortable, cancel requests from any source are ignored.
            if (isCancelingEnabled)
            {
                // Disables the intro's cancel and bot buttons at once so no second request is
                // issued while the controller aborts; the outcome arrives through
                // OnMatchmakingAborted.
                introController.SetCancelable(false);
                introController.SetBotMatchAvailable(false);
                currentMatchmakingController.AbortMatchmaking(reason);
            }
        }

        /// <summary>
        /// Handles the abortion of the matchmaking process due to various reasons, such as user action or connection issues.
        /// </summary>
        /// <param name="reason">The reason for aborting the matchmaking.</param>
        private void OnMatchmakingAborted(EMatchmakingAbortedReason reason)
        {
            // Detaches from the aborted controller first, so it stops updating the intro even when
            // a different controller takes over.
            Unsubscribe();

            if (reason == EMatchmakingAbortedReason.StrongBotMatchRequested)
            {
                // The dialog stays open and StartStrongBotMatch restarts the search after 0.5
                // seconds; the timer handle is not kept, so closing does not cancel it, which is
                // why StartStrongBotMatch checks state before acting.
                GlobalContext.GetService<TimerService>().AddTimer(StartStrongBotMatch, 0.5f);
            }
            else
            {
                // Any other reason returns the online status to the menu and closes the dialog.
                GlobalContext.GetSignal<ChangeClientOnlineStatusSignal>().Dispatch(EPlayerStatus.MENU);

                RequestClose();
            }
        }

        /// <summary>
        /// Handles the failure of matchmaking by checking if the player can perform offline matches.
        /// </summary>
        private void OnMatchmakingFailed()
        {
            Unsubscribe();

            User gameUser = GlobalContext.GetModel<IGameState>().User;

            // A user who may not play offline gets the dialog closed and a no-server-connection
            // error.
            if (!gameUser.CanPerformOfflineMatch())
            {
                GlobalContext.GetSignal<ChangeClientOnlineStatusSignal>().Dispatch(EPlayerStatus.MENU);

                RequestClose();

                GlobalContext.GetService<ErrorService>().ShowError(ErrorCodes.NoMatchServerConnection);
            }
            else
            {
                // The context's game mode wins over selectedGameMode, matching
                // OnMatchmakingFinished.
                IGameMode gameMode = selectedGameMode;
                MatchmakingDialogContext context = this.GetContext<MatchmakingDialogContext>();

                if (context != null)
                {
                    gameMode = context.GameMode;
                }

                // Modes that cannot run offline close the dialog; the error depends on
                // reachability, a friend match timeout if the internet is reachable and no server
                // connection otherwise.
                if (gameMode.CanPlayOffline == false)
                {
                    GlobalContext.GetSignal<ChangeClientOnlineStatusSignal>().Dispatch(EPlayerStatus.MENU);

                    RequestClose();

                    if (GlobalContext.GetService<NetworkService>().InternetReachable(false))
                    {
                        GlobalContext.GetService<ErrorService>().ShowError(ErrorCodes.FriendmatchTimeout);
                    }
                    else
                    {
                        GlobalContext.GetService<ErrorService>().ShowError(ErrorCodes.NoMatchServerConnection);
                    }

                    return;
                }

                // Builds the local player's match data from the user and the game database; it
                // goes into the participant dictionary under key 1.
                MatchPlayerData matchPlayer = NetworkParser.PlayerProfileToMatchPlayerProfile(gameUser, GlobalContext.GetModel<GameDatabaseModel>().Database);
                IMatchParticipantCreator matchParticipantCreator = gameMode.MatchParticipantCreator;
                // Defaults to a bot match; only a BossMatch mode keeps BossMatch and gets a boss
                // bot config, while any other mode type gets a regular bot config and a BotMatch.
                EMatchTypes matchType = EMatchTypes.BotMatch;
                BotMatchParticipant.BotConfig botConfig;

                if (gameMode.MatchType != EMatchTypes.BossMatch)
                {
                    botConfig = GlobalContext.GetService<BotDefintionService>().CreateBotConfig(new UserProfile(gameUser));
                }
                else
                {
                    botConfig = GlobalContext.GetService<BotDefintionService>().CreateBossBotConfig(new UserProfile(gameUser));

                    matchType = EMatchTypes.BossMatch;
                }

                // The bot config has to be set on the creator before CreateMatchParticipants
                // builds the bot opponent.
                matchParticipantCreator.SetMatchBotConfig(botConfig);

                List<IMatchParticipant> matchParticipants = matchParticipantCreator.CreateMatchParticipants(new Dictionary<int, MatchPlayerData>
                {
                    { 1, matchPlayer }
                }, matchType);

                // Wraps the chosen mode for an offline match and continues through the same
                // StartGame path as an online result.
                PhotonOfflineGameMode offlineGameMode = new PhotonOfflineGameMode(gameMode);

                StartGame(offlineGameMode, matchParticipants);
            }
        }

        protected override void OnClose()
        {
            base.OnClose();

            introController.DisposeIntro();
            StopCircleAudio();

            GlobalContext.GetSignal<BackButtonPressedSignal>().RemoveListener(OnBackButtonPressed);
            Unsubscribe();

            // hide slow connection, because otherwise it will appear on next opening of this dialog, even while intial matchmaking.
            slowConnectionController.Hide(true);
        }

        protected override void DestroyView()
        {
            base.DestroyView();

            GlobalContext.GetSignal<BackButtonPressedSignal>().RemoveListener(OnBackButtonPressed);
            Unsubscribe();
        }

        /// <summary>
        /// Handles the completion of the matchmaking process, initiating the game once matchmaking is finished.
        /// </summary>
        /// <param name="matchParticipants">The list of match participants after matchmaking completion.</param>
        private void OnMatchmakingFinished(List<IMatchParticipant> matchParticipants)
        {
            Unsubscribe();

            IGameMode gameMode = selectedGameMode;
            MatchmakingDialogContext context = this.GetContext<MatchmakingDialogContext>();

            if (context != null)
            {
                gameMode = context.GameMode;
            }

            // The opponent is the first participant with no profile or with a player tag other
            // than the local user's; a human opponent sets FIGHTING with the opponent's name, a
            // profile-less bot sets FIGHTING_BOT with its name key, and no match leaves the status
            // unchanged.
            IMatchParticipant enemyParticipant = matchParticipants.Find(x => x.PlayerProfile == null || x.PlayerProfile.PlayerTag != GlobalContext.GetModel<IGameState>().User.PlayerTag);
            if (enemyParticipant != null)
            {
                if (enemyParticipant.PlayerProfile != null)
                {
                    GlobalContext.GetSignal<ChangeClientOnlineStatusSignal>().Dispatch(EPlayerStatus.FIGHTING, enemyParticipant.PlayerProfile.PlayerName);
                }
                else if (enemyParticipant is BotMatchParticipant botParticipant)
                {
                    GlobalContext.GetSignal<ChangeClientOnlineStatusSignal>().Dispatch(EPlayerStatus.FIGHTING_BOT, botParticipant.BotNameKey);
                }
            }

            StartGame(gameMode, matchParticipants);
        }

        /// <summary>
        /// Initiates the game with the specified game mode and match participants, triggering game loading.
        /// </summary>
        /// <param name="gameMode">The game mode being used for this match.</param>
        /// <param name="matchParticipants">The list of match participants involved in this match.</param>
        private void StartGame(IGameMode gameMode, List<IMatchParticipant> matchParticipants)
        {
            LOGGER.LogInfo("Starting game.");

            // Loading waits until the intro's start sequence calls back; LoadGame then dispatches
            // the LoadMatchSignal.
            introController.StartMatch(() =>
            {
                LoadGame(gameMode, matchParticipants);
            });
         
            // Ends the circle sound loop once the match is starting.
            GlobalContext.GetService<TimerService>().RemoveTimer(circleHandle);
        }

        /// <summary>
        /// Loads the match with the specified game mode and match participants, initiating the load sequence.
        /// </summary>
        /// <param name="gameMode">The game mode that defines settings for this match.</param>
        /// <param name="matchParticipants">The list of participants in the match.</param>
        private void LoadGame(IGameMode gameMode, List<IMatchParticipant> matchParticipants)
        {
            LOGGER.LogInfo("Loading game.");

            MatchLoadParameters loadParams = new MatchLoadParameters(gameMode, matchParticipants);
            GlobalContext.GetSignal<LoadMatchSignal>().Dispatch(loadParams);
        }

        private void PlayCircleAudio()
        {
            // Without a provider no sound plays and no timer is added, so circleHandle stays null.
            if (circleAudioProvider == null)
            {
                return;
            }

            circleAudioPlayerHandle = GlobalContext.GetService<AudioPlayerService>().PlaySound(circleAudioProvider.GetAudioClip(), false);
            // Each call replaces circleHandle with the newest pending timer, so StopCircleAudio
            // removes the one that would fire next.
            circleHandle = GlobalContext.GetService<TimerService>().AddTimer(PlayCircleAudio, 1.5f);
        }

        private void StopCircleAudio()
        {
            if (circleHandle != null)
            {
                GlobalContext.GetService<TimerService>().RemoveTimer(circleHandle);
            }
        }

        private void OnIsMatchAbortableChanged(bool _, bool newValue)
        {
            // Only a change to false matters; a match becoming abortable again does not re-enable
            // canceling here.
            if (newValue)
            {
                return;
            }

            // Unity's overloaded comparison reports a destroyed object as null, so a flag change
            // arriving after destruction only logs and detaches.
            if (gameObject == null)
            {
                LOGGER.LogException("OnIsMatchAbortableChanged is called but gameObject is already null", new NullReferenceException());
                Unsubscribe();
                return;
            }

            // Locks every cancel path: the flag, the intro buttons and the back button listener.
            isCancelingEnabled = false;
            introController.SetCancelable(false);
            introController.SetBotMatchAvailable(false);

            GlobalContext.GetSignal<BackButtonPressedSignal>().RemoveListener(OnBackButtonPressed);
        }

        private void Unsubscribe()
        {
            // Null before the first StartMatchmaking, for example when OnOpen closed the dialog
            // because of negative currencies.
            if (currentMatchmakingController != null)
            {
                currentMatchmakingController.IsMatchAbortable.Unsubscribe(OnIsMatchAbortableChanged);
                currentMatchmakingController.HasSlowConnection.Unsubscribe(OnIsSlowConnectionChanged);
                currentMatchmakingController.IsStrongBotMatchAvailable.Unsubscribe(OnIsStrongBotmatchAvailableChanged);
            }
        }

        private void OnIsSlowConnectionChanged(bool _, bool newValue)
        {
            if (gameObject == null)
            {
                LOGGER.LogException("OnIsMatchAbortableChanged is called but gameObject is already null", new NullReferenceException());
                Unsubscribe();
                return;
            }

            // SlowConnectionController keeps the overlay visible for at least 0.5 seconds even if
            // Hide comes sooner.
            if(newValue)
            {
                slowConnectionController.Show();
            }
            else
            {
                slowConnectionController.Hide();
            }
        }

        private void OnIsStrongBotmatchAvailableChanged(bool oldValue, bool newValue)
        {
            // Only a false-to-true change enables the bot button; a change back to false is
            // handled by the cancel and non-abortable paths instead.
            if(!newValue || oldValue)
            {
                return;
            }

            introController.SetBotMatchAvailable(newValue);
        }

        private void StartStrongBotMatch()
        {
            //Note: it is possible, that timer triggers after the user canceled the matchmaking, so we just check here and do nothing, if canceling is disabled.
            if (isCancelingEnabled && InteractionController.IsInteractable())
            {
                // Running through StartMatchmaking again resubscribes to the strong bot
                // controller's flags, re-enables canceling and hides the slow connection overlay.
                StartMatchmaking(strongBotGameMode, false);
            }
        }

        protected override void OnBackButtonPressed()
        {
            // Back presses do nothing while the UI is not interactable or after canceling has been
            // locked.
            if (InteractionController.IsInteractable() == false || !isCancelingEnabled)
            {
                return;
            }

            // The back button counts as a user cancel request.
            OnCanceled(EMatchmakingAbortedReason.UserCancelRequested);
        }
    }
}
