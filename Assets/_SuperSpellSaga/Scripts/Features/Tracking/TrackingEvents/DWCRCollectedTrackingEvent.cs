/*
 * When a Reward is collected, sends three tracking records in order: a plain
 * "CollectedWinCountReward" record, a currency-earned event carrying the reward with
 * "daily_win_count_reward" as both origin id and category, and a "daily_summoning" record with
 * action "opened".
 */
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
    public class DWCRCollectedTrackingEvent : ABaseTrackingEvent<Reward>
    {
        public override void OnEventReceived(Reward reward)
        {
            var trackingData = new TrackingData { TrackingName = "CollectedWinCountReward" };

            Send(trackingData);

            var currencyEarnedTrackingEvent = new CurrencyEarnedTrackingEvent("daily_win_count_reward", "daily_win_count_reward", reward);

            currencyEarnedTrackingEvent.Send();

            SendDWCRFlareEvent();
        }

        /// <summary>
        /// Uses the same "daily_summoning" tracking name as DWCRValueChangedTrackingEvent, and only
        /// the "action" attribute tells the two records apart.
        /// </summary>
        private void SendDWCRFlareEvent()
        {
            var flareData = new TrackingData { TrackingName = "daily_summoning" };

            flareData.Attributes.Add("action", "opened");
            Send(flareData);
        }

    }
}
