/*
 * Carries the game mode, participant list and an optional loading delay in seconds for
 * LoadMatchCommand.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;

namespace Assets._SuperSpellSaga.Scripts.Features.Common.VOs
{
	public struct MatchLoadParameters
	{
		#region Editable Properties

		// Public API

		public IGameMode GameMode;
		public List<IMatchParticipant> Participants;
		public float LoadingDelay;

		public MatchLoadParameters(IGameMode gameMode, List<IMatchParticipant> participants)
		{
			// Resetting the whole struct first gives every field a value, so LoadingDelay starts
			// at 0, which loads without delay.
			this = new MatchLoadParameters();
			GameMode = gameMode;
			Participants = participants;
		}

		#endregion
	}
}
