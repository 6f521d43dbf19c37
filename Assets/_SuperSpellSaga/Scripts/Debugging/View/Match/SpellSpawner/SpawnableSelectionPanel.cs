/*
 * Renders a collection of SpawnableData as SpawnableEntry instances made from entryPrefab. This
 * class only supplies the prefab; the rest comes from the ACollectionRendererComponent base.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using UnityEngine;
using UnityUtilities.UI.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.Waves;
using UnityUtilities.Resource;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Debugging.View.Match.SpellSpawner
{
	public class SpawnableSelectionPanel : ACollectionRendererComponent<SpawnableData>
	{
		[SerializeField]
		private SpawnableEntry entryPrefab;

		protected override ARendererComponent<SpawnableData> GetRendererPrefab()
		{
			return entryPrefab;
		}
	}
}
