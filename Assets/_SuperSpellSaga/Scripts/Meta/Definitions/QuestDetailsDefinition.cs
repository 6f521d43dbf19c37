/*
 * Per-quest settings asset referenced from RewardDefinition.QuestDetails: skip and parallel-start
 * prices, a minimum and maximum slot count, the hero slot lists a quest may offer, a group id and
 * an icon asset path.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Meta.Definitions
{

	[CreateAssetMenu(fileName = "QuestDetailsDefinition", menuName = "SuperSpellSaga/Meta/Rewards/Details/Quest Details")]
	public class QuestDetailsDefinition : ADefinition
	{

		/// <summary>
		/// All numeric values are obscured ints defaulting to 0. TotalSkipPrice, MinSlots and
		/// MaxSlots have setters that change them on the shared asset instance.
		/// </summary>
		[SerializeField] private ObscuredInt totalSkipPrice = 0;
		[SerializeField] private ObscuredInt startParalellPrice = 0;

		[SerializeField] private ObscuredInt minSlots = 0;
		[SerializeField] private ObscuredInt maxSlots = 0;		
		[SerializeField] private HeroSlotListDefinition[] availableHeroSlots;
		[SerializeField] private ObscuredInt groudId;
		[SerializeField] private string questIconAssetPath;

		public ObscuredInt TotalSkipPrice { get => totalSkipPrice; set => totalSkipPrice = value; }
		public ObscuredInt StartParalellPrice => startParalellPrice;
		public HeroSlotListDefinition[] AvailableHeroSlots => availableHeroSlots;
		public string QuestIconAssetPath => questIconAssetPath;
		public ObscuredInt MinSlots { get => minSlots; set => minSlots = value; }
		public ObscuredInt MaxSlots { get => maxSlots; set => maxSlots = value; }
		public ObscuredInt GroudId => groudId;
	}
}
