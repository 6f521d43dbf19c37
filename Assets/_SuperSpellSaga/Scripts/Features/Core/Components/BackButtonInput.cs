using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Core.Components {
	/// <summary>
	/// Dispatches BackButtonPressedSignal when the device's back key (Escape) goes down.
	/// </summary>
	public class BackButtonInput : MonoBehaviour {
		private void Update() {
			if (Input.GetKeyDown(KeyCode.Escape)) {
				GlobalContext.GetSignal<BackButtonPressedSignal>().Dispatch();
			}
		}
	}
}
