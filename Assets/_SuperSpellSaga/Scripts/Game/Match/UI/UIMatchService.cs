/*
 * Shows the end-of-match result and moves the player on afterwards. It subscribes to
 * MatchFinishedSignal in Awake and unsubscribes in OnDestroy. On finish it maps the result to
 * Victory, Defeat or Draw from the local player's view, closes open dialogs, reports the new
 * online status with the opponent's name and opens MatchResultDialog. Once the dialog reports the
 * result shown, a tutorial that is not complete starts matchmaking for its next match and loads
 * it, while every other case goes back to the menu scene.
 */
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Enums;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using Assets._SuperSpellSaga.Scripts.UISystem.View;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Game.Match.UI {

	public class UIMatchService : MonoBehaviour {
		/// <summary>
		/// Assigned in the Unity Inspector; used to close other dialogs and to open the result
		/// dialog.
		/// </summary>
		[SerializeField]
		private DialogController dialogController;

		private void Awake() {
			GlobalContext.GetSignal<MatchFinishedSignal>().AddListener(OnFinishedMatch);
		}

		protected void OnDestroy() {
			GlobalContext.GetSignal<MatchFinishedSignal>().RemoveListener(OnFinishedMatch);
		}

		private void OnFinishedMatch(MatchResultVO matchResult) {
			EMatchResults matchResults = GetMatchResult(matchResult);

			dialogController.CloseAllDialogs();

			User user = GlobalContext.GetModel<IGameState>().User;
			SuperSpellPlayer localPlayer = GlobalContext.GetModel<IPlayerModel>().GetLocalPlayer();
			// The dialog gets the user's stored hero that matches the character the local player
			// used in this match.
			Features.Characters.Models.Hero hero = user.HeroStorage.GetHero((int)localPlayer.TheCharacterDefinition.Id);

			var opponent = GlobalContext.GetService<Features.PlayerSystem.Services.PlayerService>().GetOpponentOfLocalPlayer();

			EPlayerStatus newStatus = GetPlayerStatus(matchResults);
			string lastOpponentName = opponent.PlayerProfile.PlayerName;
			GlobalContext.GetSignal<ChangeClientOnlineStatusSignal>().Dispatch(newStatus, lastOpponentName);

			dialogController.OpenDialog<MatchResultDialog>(new MatchResultDialogContext() { MatchResult = matchResults, GameMode = matchResult.GameMode, Hero = hero, ResultShownCallback = OnMatchResultShown });
		}

		private void OnMatchResultShown() {
			TutorialGameModeDefinition tutorialGameMode = GlobalContext.GetModel<IMatchConfigurationModel>().GameMode as TutorialGameModeDefinition;
			// A non-tutorial mode gives null from the as cast and goes straight to the menu load.
			if (tutorialGameMode != null) {
				//check if player finished whole tutorial
				if (tutorialGameMode.HasFinishedTutorial) {
					// After this request the code falls through to the menu load, just as a
					// non-tutorial match does.
					SetTutorialProgressBackendRequest.SendRequest(0, -1, false);
				} else {
					//otherwise start next unfinished tutorial game mode
					tutorialGameMode.MatchmakingController.StartMatchmaking((participants) => {
						var parameters = new MatchLoadParameters(tutorialGameMode, participants);
						GlobalContext.GetSignal<LoadMatchSignal>().Dispatch(parameters);
					}, null, null);
					// Returning skips the menu load; the next tutorial match is loaded from the
					// matchmaking callback instead.
					return;
				}
			}

			// The menu is loaded synchronously, behind a curtain, and activated at once.
			var loadSceneSignal = new LoadSceneVO(Scenes.Menu);
			loadSceneSignal.ShowCurtain = true;
			loadSceneSignal.AsyncLoading = false;
			loadSceneSignal.ActivateImmediately = true;
			GlobalContext.GetSignal<LoadSceneSignal>().Dispatch(loadSceneSignal);
		}

		/// <summary>
		/// Draw is checked first, so Winner is read only for a decided match, and a decided match
		/// counts as Victory only when the winner is the local player.
		/// </summary>
		private EMatchResults GetMatchResult(MatchResultVO result) {
			if (!result.IsDraw) {
				if (!result.Winner.IsLocalPlayer) {
					return EMatchResults.Defeat;
				} else {
					return EMatchResults.Victory;
				}
			} else {
				return EMatchResults.Draw;
			}
		}

		private EPlayerStatus GetPlayerStatus(EMatchResults matchResult) {
			switch (matchResult) {
				case EMatchResults.Victory:
					return EPlayerStatus.MATCH_RESULT_VICTORY;
				case EMatchResults.Defeat:
					return EPlayerStatus.MATCH_RESULT_DEFEAT;
				// Draw and any other value map to the draw status.
				default:
					return EPlayerStatus.MATCH_RESULT_DRAW;
			}
		}
	}
}
