/*
 * ScriptableObject asset, created from the editor menu, that reuses the default game mode
 * definition and changes only two things. It reports PvPMatch as its match type, and its
 * matchmaking controller is a new ASSHMatchmakingController set to BotMatch.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Arena.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Arena.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.InputRules;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.InputRules.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.InputRules.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Entities.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Loading.LoadingSteps;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.MatchResult;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.MatchResult.MatchEvents;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchIntro;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Match.Participants;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Components;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Production.RuleSets;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards.CollectedEvents;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.impl
{
    [CreateAssetMenu( fileName = "GameMode_AreaBoss", menuName = "SuperSpellSaga/Game Modes/Strong Bot" )]
	public class StrongBotGameModeDefinition : ADefaultGameModeDefinition
	{
		/// <summary>
		/// Reported to the rest of the game as PvPMatch, even though matchmaking below is
		/// configured for BotMatch.
		/// </summary>
		public override EMatchTypes MatchType => EMatchTypes.PvPMatch;
		
		/// <summary>
		/// Builds a new controller on every read with the inherited participant creator. The object
		/// initializer then sets its MatchType to BotMatch, so the controller works with BotMatch
		/// while this mode's own MatchType stays PvPMatch.
		/// </summary>
		public override IMatchmakingController MatchmakingController => new ASSHMatchmakingController(this, MatchParticipantCreator) { MatchType = EMatchTypes.BotMatch };
	}
}
