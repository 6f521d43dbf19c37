/*
 * Dispatches a collected map slot by its reward's condition type. An instant reward (NONE) sends
 * "InstantRewardCollected" and a quest reward (QUEST) sends "QuestRewardCollected", each followed
 * by a currency-earned event. Quest rewards can also send a finished-quest event through
 * QuestStartedTrackingEvent, and a "user_progress" record when a skin fragment unlocks a skin.
 * Results without a map reward, and other condition types, send nothing.
 */
using Assets._SuperSpellSaga.Scripts.Features.Map.MapStates;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.Meta.Quests.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
	public class MapRewardCollectedTrackingEvent : ABaseTrackingEvent<MapSlotCollectionResult>
	{
		public override void OnEventReceived(MapSlotCollectionResult result)
		{
			// Every branch below reads MapReward, so a result without one stops here.
			if (result.MapReward == null)
				return;

			switch (result.MapReward.RewardDefinition.ConditionType)
			{
				case EConditionType.NONE:
					InstantRewardCollected(result.MapReward, result.HardCurrencySpent, result.ReceivedReward);
					break;
				case EConditionType.QUEST:
					QuestRewardCollected(result, result.MapReward, result.HardCurrencySpent, result.ReceivedReward);
					break;
			}
		}

		private void QuestRewardCollected(MapSlotCollectionResult result, MapReward mapReward, int hardCurrencySpent, Reward reward)
		{
			var trackingData = new TrackingData { TrackingName = "QuestRewardCollected" };

			trackingData.Attributes = new System.Collections.Generic.Dictionary<string, string>();
			// quest_id uses the definition id's ToString, while the currency event below uses its
			// decrypted value.
			trackingData.Attributes.Add("quest_id", mapReward.RewardDefinition.Id.ToString());
			
			trackingData.Metrics.Add("HardCurrency", hardCurrencySpent);
			
			Send(trackingData);

			SendCurrencyEarnedEvent(mapReward, reward, "quest");
            
			// The finished-quest event is skipped for a PremiumCollect; the currency and skin
			// records are sent either way.
			if (!result.PremiumCollect)
				SendQuestEvent(mapReward, hardCurrencySpent);
            
			SendUserProgressSkins(reward);
		}
		
		private void InstantRewardCollected(MapReward mapReward, int hardCurrencySpent, Reward reward)
		{
			var trackingData = new TrackingData { TrackingName = "InstantRewardCollected" };

			trackingData.Attributes = new System.Collections.Generic.Dictionary<string, string>();
			// Instant rewards are identified by the MapReward's own Id rather than its definition
			// id.
			trackingData.Attributes.Add("RewardId", mapReward.Id);
			
			trackingData.Metrics.Add("HardCurrency", hardCurrencySpent);
			
			Send(trackingData);

			SendCurrencyEarnedEvent(mapReward, reward, "instant_reward");
		}

		private void SendCurrencyEarnedEvent(MapReward mapReward, Reward reward, string category)
		{
			if (mapReward == null || reward == null) 
				return;

			// The category passed in is "quest" or "instant_reward", depending on which handler
			// called this.
			var originId = mapReward.RewardDefinition.Id.GetDecrypted().ToString();
            var cat = category;
            var currencyEarnedTrackingEvent = new CurrencyEarnedTrackingEvent(originId, cat, reward);
			currencyEarnedTrackingEvent.Send();
		}

		private void SendQuestEvent(MapReward quest, int hcCost)
		{
			var questStartedTrackingEvent = new QuestStartedTrackingEvent();
			// Reported as "finished", with false and 0 as the other arguments.
			questStartedTrackingEvent.TrackQuestEvent(quest,false,"finished",0);
		}
		
		private void SendUserProgressSkins(Reward reward)
		{
			// Only a skin fragment reward that actually unlocked its skin is reported, as level 1
			// of that skin's definition id.
			if (!reward.HasReward(ERewardType.SKIN_FRAGMENT))
				return;
			
			var skinReward = reward.GetReward<SkinFragmentReward>(ERewardType.SKIN_FRAGMENT);

			if (skinReward == null)
				return;
			
			if (!skinReward.UnlockedSkin)
				return;

			var trackingData = new TrackingData { TrackingName = "user_progress" };
			
			trackingData.Attributes.Add("item_id", skinReward.Skin.Definition.Id.ToString());
			trackingData.Metrics.Add("new_item_level", 1);
			
			Send(trackingData);
		}
	}
}
