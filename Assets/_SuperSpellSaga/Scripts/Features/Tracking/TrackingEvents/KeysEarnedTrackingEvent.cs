/*
 * Sends a "keys_earned" record for a Reward. It lists each hero-key reward as start, received and
 * closing balance strings, plus the summed amount, with no location. Unlike
 * KeysCollectedTrackingEvent it has no HasReward check, so a reward without hero keys still sends
 * the record with empty lists and a total of 0.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
	public class KeysEarnedTrackingEvent : ABaseTrackingEvent<Reward>
	{
		public override void OnEventReceived(Reward rewardResult)
		{
			var keysEarned = new TrackingData { TrackingName = "keys_earned" };
            
            var keyBalanceStart = new List<string>();
            var keyBalanceEnd = new List<string>();
            var keyBalanceChange = new List<string>();

            var amountOfKeys = 0;
            
            // Only HeroKeysReward entries are counted; any other reward type in the list is passed
            // over.
            foreach (var iReward in rewardResult.Rewards)
            {
                if (iReward is HeroKeysReward heroKeysReward)
                {
                    amountOfKeys += heroKeysReward.Amount;
                    
                    // The start balance is current Keys minus the reward amount. For example, Keys
                    // 10 and Amount 4 give "..._6" start, "..._4" received and "..._10" closing.
                    keyBalanceStart.Add($"{heroKeysReward.Hero.Definition.Id.ToString()}_{(int) heroKeysReward.Hero.Keys - heroKeysReward.Amount}");
                    keyBalanceChange.Add($"{heroKeysReward.Hero.Definition.Id.ToString()}_{heroKeysReward.Amount}");
                    keyBalanceEnd.Add($"{heroKeysReward.Hero.Definition.Id.ToString()}_{heroKeysReward.Hero.Keys}");
                }
            }

            keysEarned.ObjectAttributes.Add("hero_key_balance_start", keyBalanceStart);
            keysEarned.ObjectAttributes.Add("hero_keys_received", keyBalanceChange);
            keysEarned.ObjectAttributes.Add("hero_keys_closing_balance", keyBalanceEnd);
            
            keysEarned.Metrics.Add("keys_earned", amountOfKeys);
            
            keysEarned.Attributes.Add("location", "");
            
            Send(keysEarned);
		}
	}
}
