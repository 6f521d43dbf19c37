/*
 * Reports hero keys from a collected Reward in two records. First comes a "CollectedHeroKeys"
 * total. Then, when the reward holds hero keys, a "keys_earned" record follows with per-hero
 * start, received and closing balances, tagged with the location passed in. The second part
 * repeats the logic of KeysEarnedTrackingEvent, but with a real location.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
	public class KeysCollectedTrackingEvent : ABaseTrackingEvent<string, Reward>
	{
		public override void OnEventReceived(string location, Reward rewardResult)
		{
			var trackingData = new TrackingData { TrackingName = "CollectedHeroKeys" };

            // The "Keys" metric is sent whatever GetRewardAmount returns, before the HasReward
            // check in SendHeroKeyEarnedEvent.
            int keys = rewardResult.GetRewardAmount(ERewardType.HERO_KEYS);
            
            trackingData.Metrics.Add("Keys", keys);
            Send(trackingData);
            
            SendHeroKeyEarnedEvent(location, rewardResult);
        }

        /// <summary>
        /// Public, so it can also be called on its own with a location and a reward.
        /// </summary>
        public void SendHeroKeyEarnedEvent(string location, Reward rewardResult)
        {
            if (!rewardResult.HasReward(ERewardType.HERO_KEYS))
                return;
            
            var keysEarned = new TrackingData { TrackingName = "keys_earned" };
            
            var keyBalanceStart = new List<string>();
            var keyBalanceEnd = new List<string>();
            var keyBalanceChange = new List<string>();

            var amountOfKeys = 0;
            
            // Only HeroKeysReward entries count. Each one adds its amount to the total and one
            // "heroId_number" string to each of the three lists, in reward order.
            foreach (var iReward in rewardResult.Rewards)
            {
                if (iReward is HeroKeysReward heroKeysReward)
                {
                    amountOfKeys += heroKeysReward.Amount;
                    
                    // The start balance is the hero's current Keys minus the reward amount, so
                    // Keys is read as already including this reward. For example, Keys 7 and
                    // Amount 3 give a start of "..._4", received "..._3" and closing "..._7".
                    keyBalanceStart.Add($"{heroKeysReward.Hero.Definition.Id.ToString()}_{(int) heroKeysReward.Hero.Keys - heroKeysReward.Amount}");
                    keyBalanceChange.Add($"{heroKeysReward.Hero.Definition.Id.ToString()}_{heroKeysReward.Amount}");
                    keyBalanceEnd.Add($"{heroKeysReward.Hero.Definition.Id.ToString()}_{heroKeysReward.Hero.Keys}");
                }
            }
            
            keysEarned.ObjectAttributes.Add("hero_key_balance_start", keyBalanceStart);
            keysEarned.ObjectAttributes.Add("hero_keys_received", keyBalanceChange);
            keysEarned.ObjectAttributes.Add("hero_keys_closing_balance", keyBalanceEnd);
            
            keysEarned.Metrics.Add("keys_earned", amountOfKeys);
            
            keysEarned.Attributes.Add("location", location);
            
            Send(keysEarned);
        }
    }
}
