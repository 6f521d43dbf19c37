/*
 * Describes a game mode as one contract: flags and numbers that shape a match, the helpers that
 * create grids, match results, participants and matchmaking, and hooks to set up and finish a
 * match. MatchType ties the mode to one EMatchTypes value. Scalar settings use anti-cheat obscured
 * types, except MaxInactiveTime, which is a plain float.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Arena.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.InputRules;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.MatchResult;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchIntro;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Match.Participants;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Components;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Game.Match;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api
{
    public interface IGameMode
    {
        ObscuredInt         Id { get; }
        ObscuredString      Name { get; }
        ObscuredBool        RecordReplay { get; }
        ObscuredBool        ProvidesStagePoints { get; }
        ObscuredBool        WithRewards { get; }
        ObscuredBool        WithTreasureBox { get; }
        /// <summary>
        /// Online or Offline; CanPlayOffline further down is a separate flag.
        /// </summary>
        EConnectionModes    ConnectionMode { get; }
        ObscuredInt         RequiredPlayerCount { get; }
        /// <summary>
        /// Match tick values for the sudden death and draw phases, held as obscured ints.
        /// </summary>
        ObscuredInt         MatchPhaseSuddenDeathTick { get; }
        ObscuredInt         MatchPhaseDrawTick { get; }
        MatchGridDefinition GridConfiguration { get; }
        MatchLevelingDefinition LevelingConfig { get; }
        MatchResultDefinition ResultConfig { get; }

        ObscuredBool IsMatchPauseable { get; }
        ObscuredBool HasAudience { get; }

        ISpellChainRuleSet     SpellChainRuleSet { get; }
        IGridCreator           GridCreator { get; }
        IMatchResultCreator MatchResultCreator { get; }


        /// <summary>
        /// SetupMatch receives the SSHMatch; FinishMatch receives the result value object together
        /// with the match id string.
        /// </summary>
        void SetupMatch(SSHMatch match);
        void FinishMatch(MatchResultVO matchResult, string matchId);

        IArenaProvider GetArenaProvider();
        EMatchTypes MatchType { get; }

        MatchIntroView GetIntroView();
        IMatchLoader GetMatchLoader();
        IMatchParticipantCreator MatchParticipantCreator { get; }
        IMatchmakingController MatchmakingController { get; }
        ObscuredBool ReplaceWithBot { get; }
        /// <summary>
        /// Plain float, unlike the obscured settings around it, so this value is not masked in
        /// memory.
        /// </summary>
        float MaxInactiveTime { get; }
        ObscuredBool CanPlayOffline { get; }
        ObscuredInt ActiveSpellBreakTurnDelay { get; }
    }
}
