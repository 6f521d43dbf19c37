/*
 * On Start, gets the local player and that player's opponent from PlayerService and hands each to
 * its own projector, which passes it on to its player views.
 */
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI.Views {
	public class IngameUIController : MonoBehaviour {
		[SerializeField] private CharacterIngameUIProjector playerUI;
		[SerializeField] private CharacterIngameUIProjector opponentUI;

		private void Start() {
			var playerService = GlobalContext.GetService<PlayerService>();
			
			playerUI.SetPlayer(playerService.GetLocalPlayer()); 
			opponentUI.SetPlayer(playerService.GetOpponentOfLocalPlayer());
		}
	}
}
