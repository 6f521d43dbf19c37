/*
 * Lists mana definitions as selection entries and re-dispatches any entry's selection through
 * ManaSelectedSignal. Listeners therefore subscribe once to the panel instead of to each entry.
 */
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Debugging.View.Match.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using UnityUtilities.UI.impl;
using Assets._SuperSpellSaga.Scripts.Features.ManaSystem.Models;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Debugging.View.Match.SpellSpawner
{
	public class ManaCategorySelectionPanel : ACollectionRendererComponent<ManaDefinition>
	{
		[SerializeField]
		private ManaCategorySelectionEntry entryPrefab;

		public readonly Signal<ManaDefinition> ManaSelectedSignal = new Signal<ManaDefinition>();

		protected override void OnBeforeApplyDataToRenderer(ARendererComponent<ManaDefinition> renderer)
		{
			// The listener is added before data is applied and removed in OnBeforePoolRenderer,
			// which keeps one subscription per active renderer. A renderer that is not a
			// ManaCategorySelectionEntry turns the as-cast into null and throws a
			// NullReferenceException.
			base.OnBeforeApplyDataToRenderer(renderer);
			(renderer as ManaCategorySelectionEntry).SelectedSignal.AddListener(OnManaSelected);
		}

		private void OnManaSelected(ManaDefinition mana)
		{
			ManaSelectedSignal.Dispatch(mana);
		}

		protected override void OnBeforePoolRenderer(ARendererComponent<ManaDefinition> renderer)
		{
			base.OnBeforePoolRenderer(renderer);
			(renderer as ManaCategorySelectionEntry).SelectedSignal.RemoveListener(OnManaSelected);
		}

		protected override ARendererComponent<ManaDefinition> GetRendererPrefab()
		{
			return entryPrefab;
		}
	}
}
