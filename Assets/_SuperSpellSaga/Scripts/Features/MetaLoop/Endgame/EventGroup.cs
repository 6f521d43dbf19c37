/*
 * Keeps the client's list of game events, fills it from a backend request once the user has
 * loaded, and tracks which event is selected. After UserLoadedSignal, each realtime timer update
 * does one of two things. While events exist, it advances every event's timers and re-selects when
 * a status changes. While the list is empty and no request is pending, it counts down a recovery
 * timer that sends the request again. Selection picks the event with the highest GetPriority and
 * broadcasts it through CurrentGameEventChangedSignal. The request callback, the timer handler and
 * the list methods all share the events list, and each Add or Remove re-runs selection.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Signals;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame
{
    public class EventGroup
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(EventGroup));

        /// <summary>
        /// Event store whose Ids Add keeps unique; it is cleared at the start of each Request, so
        /// it stays empty until the response is processed.
        /// </summary>
        private readonly List<GameEvent> events;
        /// <summary>
        /// Reused scratch list, so each tick iterates a snapshot without allocating a new list.
        /// </summary>
        private readonly List<GameEvent> eventUpdateList;
        /// <summary>
        /// Paces automatic re-requests while no events are held; its cooldown grows after each
        /// empty response.
        /// </summary>
        private readonly RequestTimer requestTimer;

        /// <summary>
        /// Set once by LateInitialize; until then Request returns without doing anything.
        /// </summary>
        private bool isPlayerLoaded = false;
        /// <summary>
        /// True from sending until the success or error handler runs; it blocks overlapping
        /// requests and pauses recovery ticking meanwhile.
        /// </summary>
        private bool isRequesting = false;

        /// <summary>
        /// Selects lazily on read; while the list is empty the selection stays null, so each read
        /// scans again and dispatches CurrentGameEventChangedSignal with null.
        /// </summary>
        public GameEvent SelectedEvent
        {
            get
            {
                if (selectedEvent == null)
                {
                    SelectHighestPriorityEvent();
                }

                return selectedEvent;
            }
        }

        private GameEvent selectedEvent;

        public EventGroup(float minRecoveryCooldown)
        {
            events = new List<GameEvent>();
            eventUpdateList = new List<GameEvent>();
            requestTimer = new RequestTimer(minRecoveryCooldown);
            
            // Ties initialization to the first user load only; requests and timer updates do
            // nothing before it.
            GlobalContext.GetSignal<UserLoadedSignal>().AddListenerOnce(x =>
            {
                LateInitialize();
            });
        }

        private void LateInitialize()
        {
            isPlayerLoaded = true;
            // From here on OnTimerUpdate runs on each realtime timer update.
            GlobalContext.GetService<RealtimeTimerService>().AddListener(OnTimerUpdate);
        }

        public void Request()
        {
            // Checks run in order: user loaded, network allowing menu requests, then no request in
            // flight; any failed check returns without touching the list.
            if (!isPlayerLoaded) return;

            if (!GlobalContext.GetService<NetworkService>().CanSendMenuRequests())
            {
                LOGGER.LogInfo("Cannot request GameEvents, since not Menu yet.");
                return;
            }
            
            LOGGER.LogInfo("Requesting new GameEvents ...");
            if (isRequesting)
            {
                LOGGER.LogInfo("GameEvents not requested because they're currently already being requested.");
                return;
            }
            
            isRequesting = true;
            // The old events are dropped before the reply arrives, so the group reads as empty
            // while the request is pending; selectedEvent keeps its last value until an Add
            // re-selects.
            events.Clear();

            GetActiveEventsRequest.SendRequest(false).Then(gameEvents =>
            {
                // Events more than 60 seconds past their remaining time are dropped whatever their
                // status; Running ones are dropped as soon as their time is up.
                const float RECOVERY_COOLDOWN_CONDITION = -60f;

                foreach (var backendEvent in gameEvents)
                {
                    // Example: a Running event at -5 is skipped here, a RewardPending event at -5
                    // passes both checks and is added, and at -61 any status is skipped.
                    if (backendEvent.EventStatus == EventStatus.Running && backendEvent.TimeRemaining <= 0) continue;
                    if (backendEvent.TimeRemaining < RECOVERY_COOLDOWN_CONDITION) continue;
                    
                    // Add ignores duplicate Ids and re-selects after each accepted event.
                    Add(backendEvent);
                }

                // An empty result raises the recovery cooldown by a tenth of its maximum, so
                // repeated empty replies are retried less often.
                if (Count == 0)
                {
                    var oldCooldown = requestTimer.Cooldown;
                    var newCooldown = requestTimer.IncreaseCooldown();
                    LOGGER.LogInfo("No GameEvents received, increased request cooldown from " + oldCooldown + "s to " +
                                    newCooldown + "s!");
                }
                else
                {
                    LOGGER.LogInfo("Finished updating GameEvents! Total Events after registration: " + events.Count);
                }

                isRequesting = false;
            }).Catch(exception =>
            {
                // Clearing the flag lets the recovery timer in OnTimerUpdate retry, since the list
                // is still empty.
                isRequesting = false;
                
                LOGGER.LogError("Failed to get new GameEvents. Request cooldown increased." +
                                 "\nError: " + exception);
            });
        }

        /// <summary>
        /// Uses strict greater-than, so on equal priority the earliest event in list order wins;
        /// priorities 3, 4, 4 select the first 4. The signal is dispatched on every call, even when
        /// the selection is unchanged or null.
        /// </summary>
        private void SelectHighestPriorityEvent()
        {
            GameEvent higher = null;

            foreach (GameEvent e in events)
            {
                if (higher == null || e.GetPriority() > higher.GetPriority())
                {
                    higher = e;
                }
            }

            selectedEvent = higher;
            
            GlobalContext.GetSignal<CurrentGameEventChangedSignal>().Dispatch(selectedEvent);
        }
        
        /// <summary>
        /// Receives the elapsed time from RealtimeTimerService after LateInitialize.
        /// </summary>
        private void OnTimerUpdate(float delta)
        {
            // An empty list only drives the recovery timer; no event timers run.
            if (events.Count == 0)
            {
                if (!isRequesting)
                {
                    // Ticks only while no request is pending, so time spent waiting on the backend
                    // does not count toward the cooldown.
                    requestTimer.Tick(delta);
                    // Ready resets the timer when it returns true, so it is read exactly once per
                    // tick.
                    if (requestTimer.Ready)
                    {
                        LOGGER.LogInfo("No GameEvents present. Automatic recovery timer is now triggering another request.");
                        Request();
                    }
                }
                return;
            }
            
            bool updateSelection = false;
            
            // To avoid removing events while iterating, copy over to temp list
            eventUpdateList.AddRange(events);
            foreach (var ev in eventUpdateList)
            {
                ev.UpdateTimer(delta);
                // Any status change, such as Scheduled to Running, leads to one re-selection after
                // all events are updated.
                if (ev.CheckForStatusUpdate())
                {
                    updateSelection = true;
                }
            }

            // Emptied so the next tick's snapshot holds only the events present then.
            eventUpdateList.Clear();
            
            if (updateSelection)
            {
                SelectHighestPriorityEvent();
            }
        }

        #region List API

        public int Count => events.Count;

        public bool Exists(string id)
        {
            return Exists(x => x.Id == id);
        }

        public bool Exists(Predicate<GameEvent> predicate)
        {
            return events.Exists(predicate);
        }
        
        /// <summary>
        /// Without a predicate this returns the internal list itself, so changes made through it
        /// bypass Add's Id check and re-selection; with a predicate FindAll returns a new list.
        /// </summary>
        public List<GameEvent> GetAll(Predicate<GameEvent> predicate = null)
        {
            return predicate == null ? events : events.FindAll(predicate);
        }

        public bool TryGet(Predicate<GameEvent> predicate, out GameEvent selection)
        {
            selection = Get(predicate);
            return selection != null;
        }
        
        public bool TryGet(string id, out GameEvent selection)
        {
            selection = Get(x => x.Id == id);
            return selection != null;
        }
        
        public GameEvent Get(Predicate<GameEvent> predicate)
        {
            return events.Find(predicate);
        }
        
        public GameEvent Get(string id)
        {
            return Get(x => x.Id == id);
        }

        /// <summary>
        /// Re-selects and dispatches the change signal even when nothing matched.
        /// </summary>
        public void Remove(Predicate<GameEvent> predicate)
        {
            events.RemoveAll(predicate);
            SelectHighestPriorityEvent();
        }

        public void Remove(string id)
        {
            Remove(x => x.Id == id);
            SelectHighestPriorityEvent();
        }

        /// <summary>
        /// Rejects an entry whose Id already exists and returns false; otherwise appends and
        /// re-selects, which dispatches CurrentGameEventChangedSignal.
        /// </summary>
        public bool Add(GameEvent entry)
        {
            if (Exists(x => x.Id == entry.Id)) return false;

            events.Add(entry);
            SelectHighestPriorityEvent();
            return true;
        }

        /// <summary>
        /// Unlike Add and Remove this dispatches nothing; the next SelectedEvent read re-selects,
        /// which dispatches null while the list is empty.
        /// </summary>
        public void Clear()
        {
            events.Clear();
            selectedEvent = null;
            LOGGER.LogInfo("GameEvents cleared!");
        }

        #endregion

        /// <summary>
        /// Counts elapsed time toward a cooldown that starts at the given minimum and grows in
        /// steps of a tenth of the maximum.
        /// </summary>
        public class RequestTimer
        {
            private readonly float minCooldown;
            private readonly float maxCooldown;

            /// <summary>
            /// Elapsed time since the last reset, advanced only by Tick.
            /// </summary>
            private float timer;
            public float Cooldown { get; private set; }

            /// <summary>
            /// Reading this has a side effect: once elapsed time reaches Cooldown it restarts the
            /// timer, keeping the raised cooldown, and reports true.
            /// </summary>
            public bool Ready
            {
                get
                {
                    if (Cooldown - timer <= 0)
                    {
                        LOGGER.LogInfo("GameEvents automatic recovery timer finished. Resetting timer.");
                        Reset();
                        return true;
                    }

                    return false;
                }
            }
            
            /// <summary>
            /// maxCooldown defaults to 300, so each increase adds 30.
            /// </summary>
            public RequestTimer(float minCooldown, float maxCooldown = 300)
            {
                this.minCooldown = minCooldown;
                this.maxCooldown = maxCooldown;
                Cooldown = minCooldown;
            }

            /// <summary>
            /// Without fullReset only the elapsed time restarts; fullReset also returns Cooldown to
            /// the minimum.
            /// </summary>
            public void Reset(bool fullReset = false)
            {
                timer = 0;
                if (fullReset)
                {
                    Cooldown = minCooldown;
                }
            }
            
            /// <summary>
            /// Example with minimum 10 and the default maximum 300: 10 becomes 40, 70 and so on up
            /// to 280, then 300, where it stays.
            /// </summary>
            public float IncreaseCooldown()
            {
                Cooldown = Math.Min(Cooldown + (maxCooldown / 10f), maxCooldown);
                return Cooldown;
            }

            public void Tick(float delta)
            {
                timer += delta;
            }
        }
    }
}
