/*
 * Shows the match's current tick and turn counts as localized numbers. Start sets both to zero and
 * subscribes to the tick and turn signals, and OnDestroy unsubscribes the same handlers. Each
 * handler ignores the signal itself and rereads the count from IMatchStateModel, so the text shows
 * the model's state at the moment of dispatch.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using GameUtilities.Communication.Models.api;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Signals.api;
using TMPro;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Debugging.Views {
	public class MatchDebugPanel : MonoBehaviour {
		[SerializeField]
		private TextMeshProUGUI tickCountTxt;
		[SerializeField]
		private TextMeshProUGUI turnCountTxt;

		private void Start() {
			GlobalContext.GetSignal<TurnUpdatedSignal>().AddListener(OnTurnUpdated);
			GlobalContext.GetSignal<MatchTickSignal>().AddListener(OnMatchTick);
			tickCountTxt.SetLocalizedText(new LocalizedNumber(0));
			turnCountTxt.SetLocalizedText(new LocalizedNumber(0));
		}

		protected void OnDestroy() {
			GlobalContext.GetSignal<TurnUpdatedSignal>().RemoveListener(OnTurnUpdated);
			// Unsubscribing here stops the signals from holding handlers that belong to a
			// destroyed panel.
			GlobalContext.GetSignal<MatchTickSignal>().RemoveListener(OnMatchTick);
		}

		private void OnMatchTick() {
			var currentTick = GlobalContext.GetModel<IMatchStateModel>().CurrentTick;
			tickCountTxt.SetLocalizedText(new LocalizedNumber(currentTick));
		}

		private void OnTurnUpdated() {
			var currentTurnCount = GlobalContext.GetModel<IMatchStateModel>().CurrentTurn;
			turnCountTxt.SetLocalizedText(new LocalizedNumber(currentTurnCount));
		}
	}
}
