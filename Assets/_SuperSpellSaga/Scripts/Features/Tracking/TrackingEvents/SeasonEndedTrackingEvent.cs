/*
 * Forwards only rewards whose condition is SEASON_END as a currency earned event, passing the
 * season id and season_end along with the reward; other rewards send nothing.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
    public class SeasonEndedTrackingEvent : ABaseTrackingEvent<string, Meta.Rewards.Reward>
    {
        public override void OnEventReceived(string seasonId, Meta.Rewards.Reward reward)
        {
            if (reward.ConditionType == Meta.Definitions.EConditionType.SEASON_END)
            {
                CurrencyEarnedTrackingEvent trackingEvent = new CurrencyEarnedTrackingEvent(seasonId, "season_end", reward);
                trackingEvent.Send();
            }
        }
    }
}
