/*
 * Adapts an ad offer to IShopPackage so the shop can list it next to other packages: it has no
 * name, description, icon, prefab or intro, it costs zero, and its reward comes from the wrapped
 * AdOffer.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros;
using Assets._SuperSpellSaga.Scripts.Meta.Ads;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Meta.Shop
{
	public class AdOfferShopPackage : IShopPackage
	{
		public readonly int OfferIndex;
		public readonly AdOffer Offer;

		private readonly ShopPackageMetaInfo metaInfo;

		public AdOfferShopPackage(int offerIndex, AdOffer offer)
		{
			OfferIndex = offerIndex;
			Offer = offer;
			// The meta info is built once per package, in the AdReward category.
			metaInfo = ShopPackageMetaInfo.Create(EShopPackageCategory.AdReward, 0);
		}

		/// <summary>
		/// Cost is a fixed localization key for the watch label rather than a price.
		/// </summary>
		public ILocalizedText Cost { get { return new LocalizedText("label_shop_ads_watch"); } }

		public int CostAsInt { get { return 0; } }
		public string LocaName { get { return string.Empty; } }
		public string LocaDescription { get { return string.Empty; } }
		public string LocaDetailsDescription { get { return string.Empty; } }
		public Sprite Icon { get { return null; } }
		public Rect IconOffset { get { return new Rect(); } }

		public IRewardIntroSetup RewardIntroSetup => null;

		/// <summary>
		/// Reads Offer.Reward on every access, so a null Offer throws here rather than in the
		/// constructor.
		/// </summary>
		public RewardDefinition Reward { get { return Offer.Reward; } }
		public ShopPackageMetaInfo MetaInfo { get { return metaInfo; } }
		public Transform Prefab => null;
	}
}
