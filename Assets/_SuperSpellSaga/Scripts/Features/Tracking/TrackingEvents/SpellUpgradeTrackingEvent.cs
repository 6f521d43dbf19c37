/*
 * Tracks a spell upgrade as a purchase_item record holding the new level and the gold and spell
 * points paid. When the result reports a hero level up, it also sends a user_progress record with
 * the hero's new level. Null results, or results without a spell, send nothing.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
    public class SpellUpgradeTrackingEvent : ABaseTrackingEvent<SpellUpgradeResult>
    {
        #region Protected methods

        public override void OnEventReceived(SpellUpgradeResult result)
        {
            if (result == null || result.Spell == null)
            {
                return;
            }

            var spell = result.Spell;

            var trackingData = new TrackingData
            {
                TrackingName = "purchase_item",
                Attributes = new Dictionary<string, string>()
            };

            trackingData.Attributes.Add("item_id", spell.SpellSlotDefinitionId.GetDecrypted().ToString());
            trackingData.Attributes.Add("item_category", "spell_upgrade");
            trackingData.Attributes.Add("location", "spelltree_dialog");
            trackingData.Attributes.Add("hero_id", result.Hero.Definition.Id.ToString());

            trackingData.Metrics = new Dictionary<string, float>();
            trackingData.Metrics.Add("new_item_level", (int)spell.Level);
            trackingData.Metrics.Add("quantity", 1);

            // Costs are looked up at the current level minus one, so a spell now at level 3 reads
            // the cost entry at index 2.
            var costs = spell.GetUpgradeCost(((int)spell.Level) - 1);

            trackingData.Metrics.Add("gold_spent", costs.SoftCurrency);
            trackingData.Metrics.Add("spellpoints_spent", costs.SpellPoints);

            Send(trackingData);

            if (result.HeroLevelUp)
            {
                SendHeroLevelUpEvent(result.Hero);
            }
        }

        private void SendHeroLevelUpEvent(Hero hero)
        {
            // A missing hero skips only the user_progress record, because the purchase record has
            // already been sent.
            if (hero == null)
            {
                return;
            }

            var trackingData = new TrackingData()
            {
                TrackingName = "user_progress"
            };

            trackingData.Attributes.Add("item_id", hero.Definition.Id.ToString());
            trackingData.Metrics.Add("new_item_level", (int)hero.Level);

            Send(trackingData);
        }

        #endregion
    }
}
