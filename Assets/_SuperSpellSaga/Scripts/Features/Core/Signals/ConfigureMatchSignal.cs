/*
 * Signal type whose payload is a game mode followed by a list of match participants.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using UnityUtilities.Communication.Signals.impl;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.Core.Signals {
	public class ConfigureMatchSignal : Signal<IGameMode, List<IMatchParticipant>> {

	}
}
