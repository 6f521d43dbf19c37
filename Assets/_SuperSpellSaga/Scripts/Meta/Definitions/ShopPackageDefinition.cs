/*
 * Shop package asset that ties a package type, description, cost and reward to a context object.
 * InAppPurchaseDefinition extends it with store data, and AreaDefinition refers to packages
 * through ShopPackages, IdleRewardPackage and FreeHeroKeysPackage.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Quests;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets;
using Assets._SuperSpellSaga.Scripts.Meta.Shop.Enums;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Meta.Definitions {

	[CreateAssetMenu(fileName = "ShopPackage", menuName = "SuperSpellSaga/Shop/Shop Package - Definition")]
	public class ShopPackageDefinition : ADefinition {

		[SerializeField] private EShopPackageType type;
		[SerializeField] private ShopPackageDescription description;
		[SerializeField] private ShopPackageCost cost;
		[SerializeField] private RewardDefinition reward;
		/// <summary>
		/// Serialized as the abstract AShopPackageContext class and handed out through the
		/// IShopPackageContext interface.
		/// </summary>
		[SerializeField] private AShopPackageContext context;

		public EShopPackageType Type => type;
		public ShopPackageDescription Description => description;
		public ShopPackageCost Cost => cost;
		public IShopPackageContext Context => context;
		public RewardDefinition Reward => reward;

		/// <summary>
		/// These setters overwrite fields on the shared asset instance, so every holder of this
		/// package sees the change.
		/// </summary>
		public void SetDescription(ShopPackageDescription desc) {
			description = desc;
		}

		public void SetCost(ShopPackageCost cost) {
			this.cost = cost;
		}

		public void SetContext(AShopPackageContext context) {
			this.context = context;
		}
	}
}
