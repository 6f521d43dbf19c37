/*
 * Asset holding an ordered list of obscured group ids; AreaDefinition.QuestQueues exposes an array
 * of these, and the whole list can be replaced at runtime through GroupIdQueue.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Meta.Definitions.RewardDetails {

	[CreateAssetMenu(fileName = "QuestQueue_", menuName = "SuperSpellSaga/Meta/Rewards/Details/Quest Queue")]
	public class QuestQueueDefinition : ADefinition {

		[SerializeField] private List<ObscuredInt> groupIdQueue;

		public List<ObscuredInt> GroupIdQueue { get => groupIdQueue; set => groupIdQueue = value; }
	}
}
