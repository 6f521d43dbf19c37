/*
 * Sends a purchase_item record when a spell is unlocked with tokens, naming the spell slot, the
 * owning hero and the tokens spent.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
    public class SpellUnlockedWithTokenTrackingEvent : ABaseTrackingEvent<SpellVO, int>
    {
        #region Protected methods

        public override void OnEventReceived(SpellVO spell, int spentTokens)
        {
            var trackingData = new TrackingData
            {
                TrackingName = "purchase_item",
                Attributes = new Dictionary<string, string>()
            };

            trackingData.Attributes.Add("action", "token_spell_unlock");
            trackingData.Attributes.Add("item_category", "unlock_tokens");
            // The slot definition id is decrypted before it is formatted. The hero id is read two
            // Owner levels up from the spell.
            trackingData.Attributes.Add("SpellId", spell.SpellSlotDefinitionId.GetDecrypted().ToString());
            trackingData.Attributes.Add("hero_id", spell.Owner.Owner.Definition.Id.ToString());

            trackingData.Metrics = new Dictionary<string, float>();
            trackingData.Metrics.Add("tokens_spent", spentTokens);

            Send(trackingData);
        }

        #endregion
    }
}
