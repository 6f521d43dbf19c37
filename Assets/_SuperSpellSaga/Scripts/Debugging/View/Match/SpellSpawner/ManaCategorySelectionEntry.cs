/*
 * Shows a mana definition's colored icon. When Select is called, it dispatches that definition
 * through SelectedSignal, which ManaCategorySelectionPanel forwards.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets._SuperSpellSaga.Scripts.Debugging.View.Match.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Unlockables.Signals;
using Assets._SuperSpellSaga.Scripts.Meta.Unlockables;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.Spawn;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Models.Requests;
using Assets._SuperSpellSaga.Scripts.Features.ManaSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Meta.Costs;
using UnityEngine.EventSystems;
using UnityUtilities.UI.impl;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Debugging.View.Match.SpellSpawner
{
	public class ManaCategorySelectionEntry : ARendererComponent<ManaDefinition>
	{
		[SerializeField]
		private Image manaIcon;

		private ManaDefinition mana;

		/// <summary>
		/// The panel adds its listener here before data is applied and removes it before pooling,
		/// so an entry in the pool holds no old listener.
		/// </summary>
		public Signal<ManaDefinition> SelectedSignal = new Signal<ManaDefinition>();

		public override void SetData(ManaDefinition data)
		{
			mana = data;
			manaIcon.sprite = data.ColoredIcon;
		}

		public void Select()
		{
			// Dispatches the last value passed to SetData, or null if SetData has not been called
			// yet.
			SelectedSignal.Dispatch(mana);
		}
	}
}
