/*
 * Tracks buying a skin fragment once the reward is confirmed to hold a SKIN_FRAGMENT part. It
 * sends a purchase_item record, then a currency_earned record listing the fragment earned, then a
 * user_progress record only when the purchase unlocked the skin. Nothing is sent for a null reward
 * or for one without a fragment part.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
    public class SkinFragmentBoughtTrackingEvent : ABaseTrackingEvent<Meta.Rewards.Reward>
    {
        #region Protected methods

        public override void OnEventReceived(Meta.Rewards.Reward reward)
        {
            if (reward == null)
            {
                return;
            }

            var fragmentReward = reward.GetReward<SkinFragmentReward>(ERewardType.SKIN_FRAGMENT);

            if (fragmentReward == null)
            {
                return;
            }

            var trackingData = new TrackingData();
            trackingData.TrackingName = "purchase_item";
            trackingData.Attributes = new Dictionary<string, string>();
            trackingData.Attributes.Add("item_id", fragmentReward.Skin.Id.ToString());
            trackingData.Attributes.Add("item_category", "skin_fragments");
            trackingData.Attributes.Add("location", "skin_dialog");
            // skin_unlock is the skin's IsUnlocked flag as text, True or False.
            trackingData.Attributes.Add("skin_unlock", fragmentReward.Skin.IsUnlocked.ToString());

            trackingData.Metrics = new Dictionary<string, float>();
            trackingData.Metrics.Add("quantity", 1);
            // Quantity is always 1, and runes_spent is the skin's CreditsPerFragment.
            trackingData.Metrics.Add("runes_spent", fragmentReward.Skin.CreditsPerFragment);

            Send(trackingData);

            SendCurrencyEarnedEvent(fragmentReward, reward);
            SendUserProgress(fragmentReward);
            
        }

        /// <summary>
        /// All values come from fragmentReward, and the record's source_id is the skin definition
        /// id.
        /// </summary>
        private void SendCurrencyEarnedEvent(SkinFragmentReward fragmentReward, Reward reward)
        {
            var trackingData = new TrackingData();
            trackingData.TrackingName = "currency_earned";
            trackingData.Attributes = new Dictionary<string, string>();
            trackingData.Metrics = new Dictionary<string, float>();
            trackingData.Attributes.Add("source_id", fragmentReward.Skin.Definition.Id.ToString());
            trackingData.Attributes.Add("source_category ", "skin_dialog");

            var farmedFragments = new List<string>();
            // Each entry joins the skin id and the fragment amount, so skin 7 with 3 fragments
            // gives 7_3.
            farmedFragments.Add(string.Format("{0}_{1}", fragmentReward.Skin.Id, fragmentReward.Amount));
            trackingData.ObjectAttributes.Add("skin_fragment_earned", farmedFragments);

            Send(trackingData);
        }

        private void SendUserProgress(SkinFragmentReward fragmentReward)
        {
            if (fragmentReward == null)
            {
                return;
            }

            // Progress is reported only when the fragment unlocked the skin, and it records level
            // 1 for the skin definition.
            if (!fragmentReward.UnlockedSkin)
            {
                return;
            }

            var trackingData = new TrackingData();
            trackingData.TrackingName = "user_progress";
            trackingData.Attributes.Add("item_id", fragmentReward.Skin.Definition.Id.ToString());
            trackingData.Metrics.Add("new_item_level", 1);

            Send(trackingData);
        }

        #endregion
    }
}
