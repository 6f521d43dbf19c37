/*
 * Sends a spellbooks record with action opened and source shop when the package's context is a
 * SpellbookShopPackageContext, and ignores other packages. The spellbook id comes from the
 * package's TypeContext.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
    public class SpellbookOpenedTrackingEvent : ABaseTrackingEvent<IShopPackage, Reward>
    {
        public override void OnEventReceived(IShopPackage shopPackage, Reward reward)
        {
            if (shopPackage.Context is SpellbookShopPackageContext == false)
            {
                return;
            }

            var trackingData = new TrackingData
            {
                TrackingName = "spellbooks"
            };

            trackingData.Attributes.Add("action", "opened");
            trackingData.Attributes.Add("source", "shop");
            trackingData.Attributes.Add("spellbook_id", shopPackage.TypeContext.Id);

            Send(trackingData);
        }
    }
}
