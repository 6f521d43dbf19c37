/*
 * Forwards any reward as a currency earned event, passing AdminTool for both of its leading text
 * arguments.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
    public class UserModifiedTrackingEvent : ABaseTrackingEvent<Reward>
    {
        public override void OnEventReceived(Reward reward)
        {
            CurrencyEarnedTrackingEvent trackingEvent = new CurrencyEarnedTrackingEvent("AdminTool", "AdminTool", reward);
            trackingEvent.Send();
        }
    }
}
