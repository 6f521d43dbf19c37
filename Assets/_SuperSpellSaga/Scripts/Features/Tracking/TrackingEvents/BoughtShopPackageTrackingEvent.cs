/*
 * Records a shop purchase. A currency_earned record is sent first whenever the package is also a
 * definition. Then, only for packages whose type context is 0, a purchase_item record follows with
 * the item id, a category taken from the package context, and any currency spent. The currency
 * record's category is derived from the reward contents instead.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Contexts;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking.TrackingEvents
{
	public class BoughtShopPackageTrackingEvent : ABaseTrackingEvent<IShopPackage, Reward>
	{
		public override void OnEventReceived(IShopPackage shopPackage, Reward reward)
		{
			// The currency record goes out before the type check, so it is sent even for packages
			// that return early below.
			SendCurrencyEarnedEvent(shopPackage, reward);
			// Only type 0 continues; in that case item_id is read from an IdTypeContext.
			if (shopPackage.TypeContext.Type != 0)
			{
				return;
			}
			IdTypeContext type = shopPackage.GetType<IdTypeContext>();
			TrackingData trackingData = new TrackingData();
			trackingData.TrackingName = "purchase_item";
			trackingData.Attributes = new Dictionary<string, string>();
			trackingData.Metrics = new Dictionary<string, float>();
			trackingData.Attributes.Add("item_id", type.Id);
			trackingData.Attributes.Add("item_category", GetItemCategory(shopPackage));
			trackingData.Attributes.Add("location", "shop");
			trackingData.Metrics.Add("quantity", 1f);
			// At most one spend metric is added: gems_spent for hard currency, gold_spent for soft
			// currency, and none for any other payment type.
			ShopPackageCost cost = shopPackage.Cost;
			if (cost.PaymentType == EShopPaymentType.HardCurrency)
			{
				trackingData.Metrics.Add("gems_spent", shopPackage.Cost.Amount);
			}
			if (cost.PaymentType == EShopPaymentType.SoftCurrency)
			{
				trackingData.Metrics.Add("gold_spent", shopPackage.Cost.Amount);
			}
			Send(trackingData);
		}

		/// <summary>
		/// Contexts are checked in a fixed order and the first match wins, so a spellbook context
		/// beats all later ones. A currency context with another reward type falls through to the
		/// remaining checks. Anything unmatched is labelled shopPackage.
		/// </summary>
		private string GetItemCategory(IShopPackage shopPackage)
		{
			if (shopPackage.HasContext<SpellbookShopPackageContext>())
			{
				return "spellbook";
			}
			if (shopPackage.Context is CurrencyShopPackageContext currencyShopPackageContext)
			{
				if (currencyShopPackageContext.Currency.RewardType == ERewardType.SOFT_CURRENCY)
				{
					return "gold_package";
				}
				if (currencyShopPackageContext.Currency.RewardType == ERewardType.CREDITS)
				{
					return "runes_package";
				}
				if (currencyShopPackageContext.Currency.RewardType == ERewardType.UNLOCK_TOKENS)
				{
					return "unlockToken_package";
				}
			}
			if (shopPackage.HasContext<KeyShopPackageContext>())
			{
				return "key_package";
			}
			if (shopPackage.HasContext<AreaPackShopPackageContext>())
			{
				return "area_package";
			}
			if (shopPackage.HasContext<AdOfferShopPackageContext>())
			{
				return "adOffer_package";
			}
			return "shopPackage";
		}

		private void SendCurrencyEarnedEvent(IShopPackage shopPackage, Reward reward)
		{
			// Packages that are not definitions send no currency record; the source id is the
			// decrypted definition id.
			ADefinition definition = shopPackage as ADefinition;
			if (!(definition == null))
			{
				string sourceId = definition.Id.GetDecrypted().ToString();
				string sourceCategory = FetchSourceCategory(shopPackage, reward);
				CurrencyEarnedTrackingEvent currencyEarnedTrackingEvent = new CurrencyEarnedTrackingEvent(sourceId, sourceCategory, reward);
				currencyEarnedTrackingEvent.Send();
			}
		}

		private string FetchSourceCategory(IShopPackage shopPackage, Reward reward)
		{
			// In-app purchase definitions are labelled IAP before the reward is inspected;
			// otherwise the first reward kind found in the order below decides.
			if (shopPackage as InAppPurchaseDefinition != null)
			{
				return "IAP";
			}
			if (RewardHelper.HasSpellPoints(reward))
			{
				return "spellbook";
			}
			if (RewardHelper.HasRunes(reward))
			{
				return "runes_package";
			}
			if (RewardHelper.HasSoftCurrency(reward))
			{
				return "gold_package";
			}
			if (RewardHelper.HasHardCurrency(reward))
			{
				return "gold_package";
			}
			return "unkown";
		}
	}
}
