/*
 * Serializable icon and text pair, listed in AreaDefinition.FeatureUnlocks for display alongside
 * an area.
 */
using System;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Meta.Definitions {

	[Serializable]
	public class FeatureUnlockDesc {

		[SerializeField] private Sprite icon;
		[SerializeField] private string description;

		public Sprite Icon => icon;
		public string Description => description;
	}
}
