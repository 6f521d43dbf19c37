/*
 * Defines a free idle-reward shop package as a ScriptableObject asset; its fields and properties
 * match FreeHeroKeysDefinition, with cost fixed to zero, the reward and intro set in the editor,
 * and no prefab.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros.Shop;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;

namespace Assets._SuperSpellSaga.Scripts.Meta.Definitions
{
	/// <summary>
	/// Adds a menu entry for creating these assets under the SuperSpellSaga shop menu.
	/// </summary>
	[CreateAssetMenu(fileName = "IdleReward", menuName = "SuperSpellSaga/Shop/Idle Reward - Definition")]
	public class IdleRewardDefinition : ADefinition, IShopPackage
	{
		[SerializeField] private string loca_free = string.Empty;
		[SerializeField] private string loca_name = string.Empty;
		[SerializeField] private string loca_description = string.Empty;
		[SerializeField] private string loca_detailsDescription = string.Empty;

		[SerializeField] private Sprite icon;
		[SerializeField] private Rect iconOffset;
		[SerializeField] private RewardDefinition reward;
		[SerializeField] private ShopPackageMetaInfo metaInfo;
		[SerializeField] private SerializedRewardIntroSetup rewardIntroSetup;
		
		/// <summary>
		/// Cost shows the loca_free localization key instead of a price, and CostAsInt is always 0.
		/// </summary>
		public ILocalizedText Cost { get { return new LocalizedText(loca_free); } }
		public int CostAsInt { get { return 0; } }
		public string LocaName { get { return loca_name; } }
		public string LocaDescription { get { return loca_description; } }
		public string LocaDetailsDescription { get { return loca_detailsDescription; } }
		public Sprite Icon { get { return icon; } }
		public Rect IconOffset { get { return iconOffset; } }
		public RewardDefinition Reward { get { return reward; } }
		public ShopPackageMetaInfo MetaInfo { get { return metaInfo; } }
		
		public IRewardIntroSetup RewardIntroSetup => rewardIntroSetup;

		/// <summary>
		/// No prefab is supplied, so callers must handle a null Prefab.
		/// </summary>
		public Transform Prefab => null;
	}
}
