/*
 * Sends a purchase_item record for a spell point conversion with the reward definition id, the
 * unlock tokens earned and the spell points converted. No result is filtered out.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellConversion;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
    public class SpellPointsConvertedTrackingEvent : ABaseTrackingEvent<SpellConversionResult>
    {
        public override void OnEventReceived(SpellConversionResult result)
        {
            var trackingData = new TrackingData
            {
                TrackingName = "purchase_item",
                Attributes = new Dictionary<string, string>()
            };

            trackingData.Attributes.Add("action", "spell_conversion");
            trackingData.Attributes.Add("item_category", "unlock_tokens");
            trackingData.Attributes.Add("RewardId", result.RewardDefinitionId.ToString());

            trackingData.Metrics = new Dictionary<string, float>();
            // tokens_earned comes from EarnedUnlockTokens and spellpoints_spent comes from
            // ConvertedPoints.
            trackingData.Metrics.Add("tokens_earned", result.EarnedUnlockTokens);
            trackingData.Metrics.Add("spellpoints_spent", result.ConvertedPoints);

            Send(trackingData);
        }
    }
}
