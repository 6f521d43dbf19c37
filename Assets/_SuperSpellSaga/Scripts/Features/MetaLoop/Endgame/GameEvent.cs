/*
 * Holds one event's status and two countdowns, one until it starts and one until it ends, and
 * moves the status forward as they run out. EventGroup calls UpdateTimer and then
 * CheckForStatusUpdate on each tick. The first lowers both countdowns and reports the rounded
 * remaining time to OnTimerUpdated. The second turns Scheduled into Running and Running into
 * RewardPending, dispatching the started and ended signals. GetPriority ranks the current state
 * for EventGroup's selection.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Signals;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame
{
    public class GameEvent
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(GameEvent));

        /// <summary>
        /// Added to both backend countdowns; a backend timeUntil of 0 becomes 10, so the event
        /// still counts as upcoming for ten seconds.
        /// </summary>
        private static readonly int ExtraBufferTime = 10;
        
        /// <summary>
        /// Both countdowns drop by the same delta on each update; timeUntil goes negative once the
        /// start has passed.
        /// </summary>
        private float timeLeft;
        private float timeUntil;
        /// <summary>
        /// Time.time of the last ended-signal dispatch, used to repeat that signal while rewards
        /// are pending.
        /// </summary>
        private float lastRewardUpdateTime;
        /// <summary>
        /// Mirrors timeUntil while the event is upcoming and timeLeft afterwards.
        /// </summary>
        public float TimeRemaining { get; private set; }

        public EventStatus EventStatus { get; private set; }
        public string EventType { get; private set; }
        public string Id { get; private set; }
        public int Month { get; private set; }
        public GameEventResult Result { get; private set; }
        public bool IsMock { get; private set; }
        /// <summary>
        /// Based only on the start countdown, not on EventStatus.
        /// </summary>
        public bool IsUpcoming => timeUntil > 0;

        public event Action<float> OnTimerUpdated;

        public GameEvent(BackendEvent toParse)
        {
            Id = toParse.id;
            EventType = toParse.eventType;
            EventStatus = ParseStatus(toParse.eventStatus);
            Month = toParse.month;
            timeUntil = toParse.timeUntil + ExtraBufferTime;
            timeLeft = toParse.timeLeft + ExtraBufferTime;
            // Example: backend timeUntil -50 and timeLeft 3600 give -40 and 3610, so the event is
            // not upcoming and TimeRemaining is 3610.
            TimeRemaining = IsUpcoming ? timeUntil : timeLeft;
            Result = new GameEventResult(toParse.result);
            IsMock = false;
        }

        /// <summary>
        /// Builds an event without a backend record and without the buffer; with the defaults both
        /// countdowns are -1, so TimeRemaining is -1.
        /// </summary>
        public GameEvent(string id, string eventType, EventStatus eventStatus = EventStatus.Running, int month = -1,
            int timeLeft = -1, int timeUntil = -1, GameEventResult result = null, bool isMock = false)
        {
            Id = id;
            Month = month;
            EventType = eventType;
            EventStatus = eventStatus;
            this.timeLeft = timeLeft;
            this.timeUntil = timeUntil;
            TimeRemaining = IsUpcoming ? timeUntil : timeLeft;
            // A missing result gets a placeholder with score -1 and winner name unknown.
            Result = result ?? new GameEventResult(new BackendEventResult
            {
                winnerScore = -1,
                winnerName = "unknown"
            });
            IsMock = isMock;
        }

        public void UpdateTimer(float delta)
        {
            timeLeft -= delta;
            timeUntil -= delta;

            TimeRemaining = IsUpcoming ? timeUntil : timeLeft;
            // Listeners get the remaining time rounded to whole seconds.
            OnTimerUpdated.TryInvoke(Mathf.Round(TimeRemaining));
        }

        /// <summary>
        /// Returns true when the status changed or the ended signal was sent again.
        /// </summary>
        public bool CheckForStatusUpdate()
        {
            // Returning here means a Scheduled event needs at least two calls to reach
            // RewardPending.
            if (EventStatus == EventStatus.Scheduled && timeUntil <= 0)
            {
                EventStatus = EventStatus.Running;
                GlobalContext.GetSignal<GameEventStartedSignal>().Dispatch(this);

                return true;
            }

            // A RewardPending event re-sends GameEventEndedSignal once more than 30 seconds of
            // Time.time have passed since the last send; an event that ended at 100 repeats just
            // after 130.
            if ((EventStatus == EventStatus.Running && timeLeft <= 0) ||
                (EventStatus == EventStatus.RewardPending && Time.time - lastRewardUpdateTime > 30))
            {
                GlobalContext.GetSignal<GameEventEndedSignal>().Dispatch(Id);
                lastRewardUpdateTime = Time.time;
                EventStatus = EventStatus.RewardPending;
                
                return true;
            }

            return false;
        }

        public void SetEnded()
        {
            EventStatus = EventStatus.Ended;
        }
        
        /// <summary>
        /// Compares Id only, so two instances built for the same event are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is GameEvent ev && ev.Id == Id;
        }

        public override string ToString()
        {
            return $"{Id}:\n{EventStatus} M={Month}, TL={timeLeft}s, TU={timeUntil}s";
        }

        /// <summary>
        /// Matches names case-insensitively; a null or unknown string is logged and becomes
        /// Unknown.
        /// </summary>
        public static EventStatus ParseStatus(string status)
        {
            try
            {
                return (EventStatus) Enum.Parse(typeof(EventStatus), status, ignoreCase: true);
            }
            catch
            {
                LOGGER.LogError("GameEvent has unknown status: " + status);
                return EventStatus.Unknown;
            }
        }
        
        /// <summary>
        /// RewardPending ranks 5, Running with time left 4, and Scheduled not yet due 3; everything
        /// else, including Ended, Unknown and an expired Running event, ranks 0.
        /// </summary>
        public int GetPriority()
        {
            if (EventStatus == EventStatus.RewardPending)
            {
                return 5;
            }
            if (EventStatus == EventStatus.Running && TimeRemaining > 0)
            {
                return 4;
            }
            if (EventStatus == EventStatus.Scheduled && timeUntil > 0)
            {
                return 3;
            }
            return 0;
        }
    }
}
