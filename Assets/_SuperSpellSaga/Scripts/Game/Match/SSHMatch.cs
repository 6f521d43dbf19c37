/*
 * Drives one match's tick loop: a MatchTicker calls GameTick, which counts ticks, changes turns
 * and checks whether the match is over. SetMatchTicker and SetConditions must be called before
 * Start, because Start begins ticking and GameTick reads both condition lists. Turn changes send
 * turn and match phases through GlobalContext signals, and finishing stores a MatchResultVO and
 * publishes MatchFinishedSignal. StopGame runs on StopMatchSignal or when a scene starts loading.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.Signals;
using Assets._SuperSpellSaga.Scripts.Game.Match.Signals;
using Assets.GameToolBox.GameUtilities.Conditions.api;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Game.Match {
	public class SSHMatch {
		private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(SSHMatch));

		private IMatchConfigurationModel matchConfiguration;
		private MatchStateModel matchStateModel;
		private MatchTicker matchTicker;

		private List<ICondition> finishConditions;
		private List<ICondition> turnConditions;

		public SSHMatch(IMatchConfigurationModel matchConfiguration, MatchStateModel matchStateModel) {
			this.matchConfiguration = matchConfiguration;
			this.matchStateModel = matchStateModel;
		}

		public void Start() {
			GlobalContext.GetSignal<StopMatchSignal>().AddListener(StopGame);
			GlobalContext.GetSignal<StartedLoadingSceneSignal>().AddListener(OnStartedLoadingSceneSignal);

			matchStateModel.MatchStartTime = Time.time;
			matchTicker.StartTick();
		}

		public void SetConditions(List<ICondition> finishConditions, List<ICondition> turnConditions) {
			this.finishConditions = finishConditions;
			this.turnConditions = turnConditions;
		}

		public void SetMatchTicker(MatchTicker matchTicker) {
			this.matchTicker = matchTicker;
			this.matchTicker.Tickable = GameTick;
		}

		public void StopGame() {
			LOGGER.LogInfo("STOPPED MATCH!");

			GlobalContext.GetSignal<StopMatchSignal>().RemoveListener(StopGame);
			GlobalContext.GetSignal<StartedLoadingSceneSignal>().RemoveListener(OnStartedLoadingSceneSignal);
			matchTicker.StopTick();
		}

		/// <summary>
		/// A turn boundary falls whenever CurrentTick is a multiple of TICKS_PER_TURN: with 5 ticks
		/// per turn, ticks 0, 5 and 10 close the old turn and open the next, while ticks 1 to 4
		/// only count up.
		/// </summary>
		public void GameTick() {
			//Get Tickrate
			matchStateModel.TicksOfTurn = matchStateModel.CurrentTick % MatchTypes.TICKS_PER_TURN;

			//Switch Turn
			if (matchStateModel.TicksOfTurn == 0) {
				foreach (ICondition condition in turnConditions) {
					if (!condition.IsFullfilled()) {
						// Returning here skips the CurrentTick increment, the tick signal and the
						// finish check, so the same boundary is tried again on the next timer fire
						// until all turn conditions hold.
						return;
					}
				}

				// End phases of the old turn run first, then CurrentTurn is incremented, so
				// StartTurn sees the new turn number for its wave checks.
				EndTurn();
				SwitchTurn();
				StartTurn();
			}
			// Incremented after the turn switch: at CurrentTick 5 the turn changes and CurrentTick
			// becomes 6 before MatchTickSignal goes out.
			matchStateModel.CurrentTick++;
			matchStateModel.LastTickTimeStamp = Time.time;

			//Dispatch Tick Event
			GlobalContext.GetSignal<MatchTickSignal>().Dispatch();

			//Check if finished
			bool isFinished = true;
			// The match finishes only when all finish conditions hold, and an empty list ends it
			// on the first tick that reaches this check.
			foreach (ICondition condition in finishConditions) {
				if (!condition.IsFullfilled()) {
					isFinished = false;
					break;
				}
			}
			if (isFinished) {
				LOGGER.LogInfo("FINISHED MATCH!");
				matchStateModel.MatchFinishTime = Time.time;
				GlobalContext.GetSignal<StopMatchSignal>().RemoveListener(StopGame);

				matchTicker.StopTick();
				SetMatchPhase(EMatchPhases.GAME_OVER);

				//set match result
				MatchResultVO matchResult = matchConfiguration.GameMode.MatchResultCreator.CreateMatchResult(matchConfiguration.GameMode);
				// The result is stored on the IMatchStateModel registered in GlobalContext, not
				// through the matchStateModel field.
				IMatchStateModel matchState = GlobalContext.GetModel<IMatchStateModel>();
				matchState.MatchResult = matchResult;

				//Clear Grids					
				GlobalContext.GetSignal<ClearAllGridsSignal>().Dispatch();

				//publish game finished event
				GlobalContext.GetSignal<MatchFinishedSignal>().Dispatch(matchResult);

				//only offline game are directly finished
				if (matchConfiguration.GameMode.ConnectionMode == Features.MatchConfiguration.Helpers.EConnectionModes.Offline) {
					// Only the Offline mode is finished here, with an empty string as the second
					// argument; other modes are not finished by this method.
					matchConfiguration.GameMode.FinishMatch(matchResult, string.Empty);
				}
			}
		}

		/// <summary>
		/// With auto-spawn on, each player's delay is consumed first, then a wave is requested if
		/// the new CurrentTurn has reached that player's NextSpawnTurn.
		/// </summary>
		private void StartTurn() {
			IGridWaveModel waveModel = GlobalContext.GetModel<IGridWaveModel>();
			if (waveModel.AutoSpawnWaves) {
				foreach (SuperSpellPlayer player in GlobalContext.GetModel<IPlayerModel>().GetPlayers()) {
					var waveData = waveModel.GetPlayerData(player);
					waveData.ConsumeDelayTurn();

					if (matchStateModel.CurrentTurn >= waveData.NextSpawnTurn) {
						GlobalContext.GetSignal<SpawnNextWaveForPlayerSignal>().Dispatch(player);
					}
				}
			}

			//Dispatch Turn Phases
			ExecuteTurnPhaseSignal turnSignal = GlobalContext.GetSignal<ExecuteTurnPhaseSignal>();
			// Phases go out in a fixed order: PreTurnStart, the new-turn match phase, TurnStart,
			// PostTurnStart, then the player-start match phase, with the grid update last.
			turnSignal.Dispatch(ETurnPhases.PreTurnStart);
			SetMatchPhase(EMatchPhases.PHASE_NEWTURN);
			turnSignal.Dispatch(ETurnPhases.TurnStart);
			turnSignal.Dispatch(ETurnPhases.PostTurnStart);
			SetMatchPhase(EMatchPhases.PHASE_PLAYER_STARTNEWTURN);

			GlobalContext.GetSignal<UpdateGridsSignal>().Dispatch();
		}

		private void SwitchTurn() {
			matchStateModel.CurrentTurn++;
			matchStateModel.TicksOfTurn = 0;
		}

		private void EndTurn() {
			ExecuteTurnPhaseSignal turnSignal = GlobalContext.GetSignal<ExecuteTurnPhaseSignal>();
			turnSignal.Dispatch(ETurnPhases.PreTurnEnd);
			turnSignal.Dispatch(ETurnPhases.TurnEnd);
			turnSignal.Dispatch(ETurnPhases.PostTurnEnd);
		}

		private void SetMatchPhase(EMatchPhases phase) {
			GlobalContext.GetSignal<SetMatchPhaseSignal>().Dispatch(phase);
		}

		private void OnStartedLoadingSceneSignal(string scene) {
			StopGame();
		}
	}
}
