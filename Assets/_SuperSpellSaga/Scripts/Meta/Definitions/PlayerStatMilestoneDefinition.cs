/*
 * Serializable milestone embedded in PlayerStatDefinition, pairing a required counter value with a
 * reward, plus a description and two id strings.
 */
using System;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Meta.Definitions {

	[Serializable]
	public class PlayerStatMilestoneDefinition {

		/// <summary>
		/// These two fields are public, so requiredCounter and reward can be written directly even
		/// though Reward is get-only.
		/// </summary>
		[SerializeField] public int requiredCounter;
		[SerializeField] public RewardDefinition reward;
		[SerializeField] private string mileStoneDescription;
		[SerializeField] private string globalId;
		[SerializeField] private string androidId;

		public int RequiredCounter { get => requiredCounter; set => requiredCounter = value; }
		public RewardDefinition Reward { get => reward; }
		public string MileStoneDescription => mileStoneDescription;
		public string GlobalId => globalId;
		public string AndroidId => androidId;
	}
}
