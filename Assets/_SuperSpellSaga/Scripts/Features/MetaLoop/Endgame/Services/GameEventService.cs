/*
 * Tracks the game events the client knows about and turns an ended event into a reward request to
 * the server. The GameEventEndedSignal calls OnRequestEventReward, which checks that the player
 * has reached an endgame area. It then records the event id in a queue set and schedules the
 * request as a menu action. On success the event is marked ended and unregistered,
 * GameEventRewardGeneratedSignal is raised, and the id leaves the set. Events flagged as mock skip
 * the server and instead edit the local user model to fake a season-end reward.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Common.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.IngameNotifications;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MenuActions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Communication.Services.api;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Services
{
    public class GameEventService : IService
    {
        private const float NoEventsRecoveryCooldown = 10;

        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(GameEventService));

        public EventGroup Events;

        /// <summary>
        /// Holds the ids of ended events whose reward request is scheduled or in flight. An id is
        /// removed on both success and failure, so a later ended signal for the same id can queue
        /// it again.
        /// </summary>
        private HashSet<string> collectQueue;
        public GameEvent            CurrentEvent { get { return Events.SelectedEvent; } }

        public GameEventService() {
            Events       = new EventGroup(NoEventsRecoveryCooldown);
            collectQueue = new HashSet<string>();

            // The listener is added for the service's whole lifetime; nothing here removes it.
            GlobalContext.GetSignal<GameEventEndedSignal>().AddListener(OnRequestEventReward);
        }

        /// <summary>
        /// Registering an id that is already present removes the older event first, so the new
        /// event replaces it instead of sitting beside it.
        /// </summary>
        public void RegisterEvent(GameEvent gameEvent) {
            GameEvent existingEvent = Events.Get(gameEvent.Id);
            if (existingEvent != null) {
                LOGGER.LogWarning("({0}) Removed an older event with the same ID.", gameEvent.Id);
                Events.Remove(existingEvent.Id);
            }

            // The placeholders are positional: {5} is the id, even though it appears before {3}
            // and {4} in the text.
            LOGGER.LogInfo("Registered {0} {1} '{2}' GameEvent with ID '{5}' for month '{3}' with '{4}' seconds remaining.",
                gameEvent.IsUpcoming ? "upcoming" : string.Empty, gameEvent.EventStatus, gameEvent.EventType, gameEvent.Month, gameEvent.TimeRemaining, gameEvent.Id);
            Events.Add(gameEvent);
        }

        public void UnregisterEvent(GameEvent gameEvent) {
            LOGGER.LogInfo("Unregistered {0} {1} '{2}' GameEvent with ID '{5}' for month '{3}' with '{4}' seconds remaining.",
                gameEvent.IsUpcoming ? "upcoming" : string.Empty, gameEvent.EventStatus, gameEvent.EventType, gameEvent.Month, gameEvent.TimeRemaining, gameEvent.Id);
            Events.Remove(gameEvent.Id);
        }

        /// <summary>
        /// The notification uses fixed title and message keys, so it reads the same for every
        /// event.
        /// </summary>
        public void ShowEventEndedNotification(GameEvent gameEvent) {
            IngameNotificationContext context = new IngameNotificationContext(new LocalizedText("label_notification_eventEnded_message"), new LocalizedText("label_notification_eventEnded_title"), null, ENotificationType.Achievement);
            GlobalContext.GetSignal<ShowIngameNotificationSignal>().Dispatch(context);
        }

        private void OnRequestEventReward(string eventId) {
            if (string.IsNullOrEmpty(eventId)) {
                LOGGER.LogError("GameEvent reward generation cancelled, eventId is empty!");
                return;
            }

            AreaDefinition currentArea = GlobalContext.GetService<MapProgressService>().GetCurrentArea();
            // Before endgame no reward is requested and the id is not queued, so a later ended
            // signal starts the check over; Events.Request() still runs.
            if (!currentArea.IsEndgame()) {
                LOGGER.LogInfo("({0}) GameEvent ended, but user has not yet reached endgame. Request cancelled.", eventId);
                Events.Request();
                return;
            }

            // A missing event does not stop the request. Only the local ending, notification and
            // unregistering are skipped later.
            GameEvent gameEvent = Events.Get(x => x.Id == eventId);
            if (gameEvent == null) {
                LOGGER.LogWarning("({0}) GameEvent ended but could not be found in event list, no notification will be shown. Collection request is being sent out in background.", eventId);
            }

            // HashSet.Add returns false for an id that is already present, so a repeated ended
            // signal schedules no second request while the first is pending.
            if (collectQueue.Add(eventId)) {
                LOGGER.LogInfo("({0}) GameEvent ended. Collection request is being scheduled to be sent out in background as soon as user is in menu scene.", eventId);
                // The event found now is captured, so the request later uses this object even if
                // the event list changes before the menu action runs.
                GlobalContext.GetService<MenuActionService>().ScheduleAction(new DelegatedMenuAction(()=> RequestRewardGeneration(eventId, gameEvent)));
            } else {
                LOGGER.LogInfo("({0}) GameEvent is already in collect queue (waiting for menu scene to be active).", eventId);
            }
        }

        private void RequestRewardGeneration(string eventId, GameEvent gameEvent) {
            // Only a known event flagged IsMock takes the local path; a null event always goes to
            // the server.
            if (gameEvent != null && gameEvent.IsMock) {
                MockEndgameReward(eventId, gameEvent);
                return;
            }

            GenerateEndgameRewardRequest.SendRequest(eventId, false)
                                        .Then(() => {
                                            OnRewardGenerationSuccessful(eventId, gameEvent);
                                            Events.Request();
                                        })
                                        .Catch(exception => { OnRewardGenerationFailed(exception, eventId, gameEvent); });
        }

        private void OnRewardGenerationSuccessful(string eventId, GameEvent gameEvent) {
            if (gameEvent != null) {
                gameEvent.SetEnded();
                ShowEventEndedNotification(gameEvent);
                UnregisterEvent(gameEvent);
            }

            LOGGER.LogInfo("({0}) GameEvent successfully generated!", eventId);
            GlobalContext.GetSignal<GameEventRewardGeneratedSignal>().Dispatch(eventId);

            collectQueue.Remove(eventId);
        }

        private void OnRewardGenerationFailed(Exception exception, string eventId, GameEvent gameEvent) {
            // The id leaves the queue before the error is classified, so any failure, NotYetReady
            // included, lets a later ended signal try again.
            collectQueue.Remove(eventId);

            // An exception that is not a BackendException keeps the generic Error code and ends up
            // in the default branch.
            EHttpErrorCode httpErrorCode = EHttpErrorCode.Error;
            BackendException e = exception as BackendException;
            if (e != null)
            {
                httpErrorCode = e.HttpErrorCode;
            }

            switch (httpErrorCode) {
            case EHttpErrorCode.NotYetReady:
                LOGGER.LogInfo("Server reports that event evaluation is not done yet.");
                break;
            // NotFound drops the event locally. Without a GameEvent object there is nothing to
            // unregister, so only an error is logged.
            case EHttpErrorCode.NotFound:
                LOGGER.LogWarning("Server reports he is not able to generate the reward. Ever! Discard event.");
                if (gameEvent != null) {
                    UnregisterEvent(gameEvent);
                } else {
                    LOGGER.LogError("Cannot discard event. GameEvent object not found.");
                }

                break;
            default:
                LOGGER.LogError("({0}) GameEvent generation failed while parsing server response:\n{1}", eventId, exception);
                break;
            }
        }

        /// <summary>
        /// Runs the normal success path first, which unregisters the event, then edits the user.
        /// The stage resets to the current area's first stage with zero stage points. The first map
        /// slot in that area without an active map reward gets a mock reward that uses the
        /// database's first season-end reward definition. Snapshots taken before and after the edit
        /// make up the Reward sent out through the reward signals.
        /// </summary>
        private void MockEndgameReward(string eventId, GameEvent gameEvent) {
            OnRewardGenerationSuccessful(eventId, gameEvent);

            User user = GlobalContext.GetModel<IGameState>().User;
            AreaDefinition area = GlobalContext.GetModel<GameDatabaseModel>().Database.GetAreaDefinition(user.AreaDefinitionId.Value);
            PlayerProfileSnapshot oldSnapshot = new PlayerProfileSnapshot(user);
            user.StageDefinitionId.Value = (int) area.Stages[0].Id;
            user.StagePoints = 0;
            MapSlot mapSlot = user.MapSlots.Find(x => x.AreaId == (int)area.Id && !x.HasActiveMapReward());
            mapSlot.ActiveMapReward = new MapReward("Mock Reward", mapSlot) {
                 SeasonId = gameEvent.Id,
                 ReceivedFromServer = true,
                 RewardDefinition = GlobalContext.GetModel<GameDatabaseModel>().Database.RewardDefinitions.Find(x => x.ConditionType == EConditionType.SEASON_END_REWARD)                
            };
            PlayerProfileSnapshot newSnapshot = new PlayerProfileSnapshot(user);

            // UserUpdatedSignal is dispatched before the two reward signals, so listeners see the
            // changed user first.
            GlobalContext.GetSignal<UserUpdatedSignal>().Dispatch(user);

            Reward reward = new Reward((int)mapSlot.ActiveMapReward.RewardDefinition.Id, EConditionType.SEASON_END, oldSnapshot, newSnapshot);
            GlobalContext.GetSignal<RewardsReceivedSignal>().Dispatch(reward);
            
            GlobalContext.GetSignal<ReceivedSeasonEndReward>().Dispatch(eventId, reward);
        }
    }
}
