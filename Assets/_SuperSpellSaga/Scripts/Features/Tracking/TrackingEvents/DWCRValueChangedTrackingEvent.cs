/*
 * Watches an int value and, on a qualifying change, sends a "daily_summoning" record saying
 * whether the reward is available. For the time-based case it reads the user's
 * WinCountRewardTimePassed from the global IGameState model.
 */
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.WinCountReward;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
	public class DWCRValueChangedTrackingEvent : AObservableTrackingEvent<int>
	{
		public override void OnEventReceived(int oldValue, int newValue)
		{
			// Unchanged values are ignored.
			if (oldValue == newValue)
				return;

			// Once the old value is 5 or more, only a drop to 0 is reported. For example, 5 to 6
			// is skipped, but 5 to 0 goes on.
			if (oldValue >= 5 && newValue != 0)
				return;

            var user = GlobalContext.GetModel<IGameState>().User;

            var DWCRData = new TrackingData { TrackingName = "daily_summoning" };

            // A new value of 5 or more reports "available" with the value capped at 5. Below that,
            // the record is "available" only when the time-passed value has reached 86400;
            // otherwise it is "not_available" with no value metric.
            if (newValue >= 5)
            {
                DWCRData.Attributes.Add("action", "available");
                DWCRData.Metrics.Add("value", 5);
            }
            else if (user.WinCountRewardTimePassed.Value >= 86400)
            {
                DWCRData.Attributes.Add("action", "available");
                DWCRData.Metrics.Add("value", newValue);
            }
            else
                DWCRData.Attributes.Add("action", "not_available");

            Send(DWCRData);

        }
    }
}
