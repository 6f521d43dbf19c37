/*
 * Logs in the local player and fills GameState from the backend's login response. Execute first
 * looks for a stored PlayerId in local storage and, if one exists, logs in with it directly.
 * Otherwise it tries the native game services under a timeout, offers an account restore keyed by
 * the native user id, and logs in without an id if any step fails or times out. The
 * gamerServicesHandle field is shared by the timer and both login callbacks, so whichever finishes
 * first acts and the others return early. A successful response updates the user, clan, heroes,
 * translations, events and season results before the loaded and updated signals are dispatched.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Helper;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Services;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Native;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Persistence.api;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Commands
{
    public class LoadLocalPlayerDataCommand : ICommand
    {
        /// <summary>
        /// Shared game model. OnReceivedUserData overwrites its User from the backend data and sets
        /// IsProfileLoaded.
        /// </summary>
        private readonly GameState gameState;

        /// <summary>
        /// Local storage key checked for a serialized PlayerId when loading starts.
        /// </summary>
        private readonly string playerIdKey;

        /// <summary>
        /// Pending timeout timer for the game-services login. Null means no attempt is pending,
        /// either because none started or because the timer, the success path or the failure path
        /// has already settled it.
        /// </summary>
        private TimerHandle gamerServicesHandle;

        /// <summary>
        /// Delay handed to TimerService.AddTimer for the game-services login before
        /// OnGameServicesTimeout takes over.
        /// </summary>
        private float gameServicesTimeout = 10f;

        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(LoadLocalPlayerDataCommand));


        public LoadLocalPlayerDataCommand(
            GameState gameState,
            string playerIdKey)
        {
            this.gameState = gameState;
            this.playerIdKey = playerIdKey;
        }

        public string ForcedEditorUserId { get; set; }

        public void Execute()
        {
            LoadPlayer();
        }

        private void LoadPlayer()
        {
            LOGGER.LogInfo("Loading player");

            ILocalStorageReader reader = GlobalContext.GetService<ILocalStorageReader>();

            // A stored id skips the game-services step entirely and goes straight to the backend
            // login.
            if (reader.HasValue(playerIdKey))
            {
                // The bytes are read back with the same PlayerId.Serializer that
                // SavePlayerIdCommand uses to write them.
                PlayerId playerId = new PlayerId.Serializer().DeserializeFromBytes(reader.GetBytes(playerIdKey));
                LOGGER.LogInfo("Found existing user id: {0}", () => (string)playerId);
                LoginUser((string)playerId);
                return;
            }

            LOGGER.LogInfo("No user found in local storage");
            CheckIfUserExists();
        }

        /// <summary>
        /// Runs when the timer fires before the game-services login settles. Clearing the handle
        /// makes any late success or failure callback from LoginToGameServices return without
        /// acting. The profile is then created by logging in without an id.
        /// </summary>
        private void OnGameServicesTimeout()
        {
            LOGGER.LogWarning("Timeout while connecting to the game services, Creating Profile now");
            gamerServicesHandle = null;
            GlobalContext.GetService<IGameServices>().ResetLoginPromise();
            LoginUser();
        }

        private void CheckIfUserExists()
        {
            LOGGER.LogInfo("Checking for existing User in game services");
            GlobalContext.GetSignal<UpdateLoadingProgressSignal>().Dispatch(20);

            // The timer is started before the login call, so a login that never completes still
            // ends in OnGameServicesTimeout.
            gamerServicesHandle =
                GlobalContext.GetService<TimerService>().AddTimer(OnGameServicesTimeout, gameServicesTimeout);

            GlobalContext.GetService<IGameServices>().LoginToGameServices()
                .Then(OnLoggedIntoGameService).Catch(exception =>
                {
                    // Null here means the timeout already fired and started a login, so this
                    // failure must not start a second one.
                    if (gamerServicesHandle == null)
                    {
                        return;
                    }
                    // Cancelling the timer stops it from firing a second login after this one.
                    GlobalContext.GetService<TimerService>().RemoveTimer(gamerServicesHandle);
                    gamerServicesHandle = null;
                    LOGGER.LogInfo("Unable to login to native services: {0}\n{1}", exception.Message,
                        exception.StackTrace);
                    LoginUser();
                });
        }

        /// <summary>
        /// Uses the same guard as the failure path: after a timeout the handle is null and this
        /// success is ignored.
        /// </summary>
        private void OnLoggedIntoGameService()
        {
            if (gamerServicesHandle == null)
            {
                return;
            }
            GlobalContext.GetService<TimerService>().RemoveTimer(gamerServicesHandle);
            gamerServicesHandle = null;

            string nativeUsedId = GlobalContext.GetService<IGameServices>().UserId;

            // An empty or null native id leaves nothing to restore with, so a fresh user is
            // created instead.
            if (string.IsNullOrEmpty(nativeUsedId))
            {
                LOGGER.LogInfo("Did not get native identifier from native service, create new user");
                LoginUser();
                return;
            }

            string authToken = null;

            // The native user id serves as the verification code for the account restore, and no
            // auth token is passed.
            string verificationCode = nativeUsedId;

            GlobalContext.GetSignal<UpdateLoadingProgressSignal>().Dispatch(24);

            // If the restore succeeds, the backend login uses the restored cloud user id; any
            // restore failure falls back to a login without an id.
            AccountHelper.ShowAccountRestore(verificationCode, authToken)
                .Then(cloudData => { LoginUser(cloudData.UserId); }).Catch(exception =>
                {
                    LOGGER.LogInfo(exception.Message);
                    LoginUser();
                });
        }

        private void OnFailedToFindUserByAccount(Exception ex)
        {
            LOGGER.LogInfo("On Failed to find User by Account: {0}\n{1}", ex.Message, ex.StackTrace);

            LoginUser();
        }

        /// <summary>
        /// Every login path ends here. A null userId, the default, sends the request without an id,
        /// and the current language's BackendCode is sent along with it. Failures go only to
        /// OnFailedReceivingUserData.
        /// </summary>
        private void LoginUser(string userId = null)
        {
            GlobalContext.GetSignal<UpdateLoadingProgressSignal>().Dispatch(40);
            LOGGER.LogInfo("Requesting user data from backend!");

            var playerState = GlobalContext.GetService<LocalizationService>().GetCurrentLanguage();

            LoginUserBackendRequest.SendRequest(userId, playerState.BackendCode)
                .Then(OnReceivedUserData)
                .Catch(OnFailedReceivingUserData)
                .Done();
        }

        private void OnReceivedUserData(BackendLoginResponse loginResponse)
        {
            BackendUser backendUser = loginResponse.user;

            LOGGER.LogInfo("Received user data from backend! Name: {0}, Tag: {1}, Id: {2}, Unlocked Heroes: {3}",
                backendUser.scoreObject.name, backendUser.tag, backendUser.id, backendUser.heroList.Count);

            // The user is updated first, so the PlayerId saved next and every later step see the
            // backend's values.
            NetworkParser.UpdateUser(gameState.User, backendUser);

            GlobalContext.GetSignal<SavePlayerIdSignal>().Dispatch(gameState.User.PlayerId);

            // A clan with a null or empty tag counts as no clan and is skipped.
            if (!string.IsNullOrEmpty(loginResponse.clan.tag))
            {
                BackendResponseHandler.HandleBackendClan(loginResponse.clan, true, true);
            }

            // Active hero choice: the backend's active hero if there is one, otherwise the first
            // hero in the list. With an empty list, only an exception is logged and no hero is
            // set.
            BackendHero activebackendHero = NetworkParser.GetActiveHero(backendUser.heroList);

            if (activebackendHero == null)
            {
                if (backendUser.heroList.Count > 0)
                {
                    // If no active hero available, choose first hero available.
                    gameState.User.HeroStorage.SetActiveHero(backendUser.heroList[0].heroDefinitionId);
                }
                else
                {
                    // If the player has no hero at all, show an error.
                    LOGGER.LogException("Player Login Exception", new Exception("The user data does not contain any hero!"));
                }
            }
            else
            {
                gameState.User.HeroStorage.SetActiveHero(activebackendHero.heroDefinitionId);
            }

            // Both the list and its value must be non-null before the cached clan search result is
            // replaced.
            if (loginResponse.clanList != null && loginResponse.clanList.value != null)
            {
                List<Clan> clanList = BackendResponseHandler.HandleBackendClanList(loginResponse.clanList);
                GlobalContext.GetService<ClanService>().SetCachedSearchResult(clanList);
            }

            if (loginResponse.dynamicLocalisations != null)
            {
                LOGGER.LogInfo("Received {0} dynamic translations", loginResponse.dynamicLocalisations.Count);
                foreach (BackendDynamicLocalisation backendDynamicLocalisation in loginResponse.dynamicLocalisations)
                {
                    GlobalContext.GetService<LocalizationService>().SetDynamicTranslation(backendDynamicLocalisation.language, backendDynamicLocalisation.key, backendDynamicLocalisation.text);
                }
            }

            var gameEventService = GlobalContext.GetService<MetaLoop.Endgame.Services.GameEventService>();
            // Events are cleared and rebuilt from this response, so a repeated login replaces the
            // registered events rather than adding to them.
            gameEventService.Events.Clear();
            foreach (BackendEvent backendEvent in loginResponse.eventList)
            {
                var gameEvent = new MetaLoop.Endgame.GameEvent(backendEvent);
                // Events whose two timers are both negative are logged, then dropped if they are
                // still Scheduled or if TimeRemaining is below -60. For example, a Running event
                // with TimeRemaining -61 is dropped, while one with -30 is still registered.
                if (backendEvent.timeUntil < 0 && backendEvent.timeLeft < 0)
                {
                    LOGGER.LogWarning($"Received game event with negative timer! (State={backendEvent.eventStatus}, TimeLeft={backendEvent.timeLeft}). Event scheduler may be out of sync.");
                    if (gameEvent.EventStatus == MetaLoop.Endgame.EventStatus.Scheduled
                    || gameEvent.TimeRemaining < -60) // Skip old and erroneous event info
                {
                        continue;
                    }
                }
                gameEventService.RegisterEvent(new MetaLoop.Endgame.GameEvent(backendEvent));
            }

            // This runs after the event list is rebuilt, so an event it registers for an
            // uncollected season is not cleared.
            HandleSeasonResults(gameState.User.Score.SeasonResults);

            // The profile is flagged as loaded only after all the data above is applied, just
            // before UserLoadedSignal and UserUpdatedSignal are dispatched.
            gameState.IsProfileLoaded = true;

            GlobalContext.GetSignal<UserLoadedSignal>().Dispatch(gameState.User);
            GlobalContext.GetSignal<UserUpdatedSignal>().Dispatch(gameState.User);

            LOGGER.LogInfo(
                "Finished loading user (Name: {0} - Id: {1})",
                backendUser.scoreObject.name,
                backendUser.id);

            GlobalContext.GetSignal<UpdateGameServicesIdSignal>().Dispatch();
            GlobalContext.GetSignal<UpdateDefaultPlayerNameSignal>().Dispatch();

            // A modification result becomes a Reward with an empty detail array. Its Rewards
            // collection is passed to ParseBackendRewardResult together with the user, and the
            // Reward is then dispatched.
            if (loginResponse.userModificationResult != null)
            {
                var reward = new Reward(loginResponse.userModificationResult.rewards.definitionId,
                    Meta.Definitions.EConditionType.NONE, null, null, new RewardDetail[]{});
                NetworkParser.ParseBackendRewardResult(loginResponse.userModificationResult.rewards, gameState.User, reward.Rewards);
                GlobalContext.GetSignal<UserModificationReceivedSignal>().Dispatch(reward);
            }
        }

        /// <summary>
        /// Only logs the error. This path neither sets IsProfileLoaded nor dispatches
        /// UserLoadedSignal.
        /// </summary>
        private void OnFailedReceivingUserData(Exception ex)
        {
            LOGGER.LogError("{0}\n{1}", ex.Message, ex.StackTrace);
        }

        /// <summary>
        /// Looks only at the last season result. If it has not been Generated, a Running "Endgame"
        /// event with that SeasonId is registered. A null or empty list does nothing.
        /// </summary>
        private void HandleSeasonResults(List<MetaLoop.Endgame.Entities.SeasonResult> seasonResults)
        {
            if (seasonResults == null || seasonResults.Count == 0)
            {
                return;
            }

            MetaLoop.Endgame.Entities.SeasonResult lastResult = seasonResults[seasonResults.Count - 1];

            if (!lastResult.Generated)
            {
                LOGGER.LogInfo($"Uncollected GameEvent found: '{lastResult.SeasonId}'. Achieved score is {lastResult.Score}");

                var gameEvent = new MetaLoop.Endgame.GameEvent(lastResult.SeasonId, "Endgame", MetaLoop.Endgame.EventStatus.Running, -1, -1, -1, null, false);
                GlobalContext.GetService<MetaLoop.Endgame.Services.GameEventService>().RegisterEvent(gameEvent);
            }
        }
    }
}
