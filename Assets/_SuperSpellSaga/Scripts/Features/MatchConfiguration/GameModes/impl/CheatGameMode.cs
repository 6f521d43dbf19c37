/*
 * Wraps another game mode and replaces the opponent side of the match. Participants come from a
 * CheatMatchParticipantCreator built from the stored bot character and bot Elo, and the arena
 * comes from the provider passed to the constructor. It supplies no matchmaking controller, always
 * reports an audience and never allows offline play. Every other setting, plus setup, finishing,
 * intro view and loading, is forwarded unchanged to the wrapped mode.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Arena.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.InputRules;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.MatchResult;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchIntro;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Match.Participants;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Components;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Production.RuleSets;
using Assets._SuperSpellSaga.Scripts.Game.Match;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.impl
{
	public class CheatGameMode : IGameMode
	{
		/// <summary>
		/// Source of every value and call not overridden below; SetupMatch, FinishMatch,
		/// GetIntroView and GetMatchLoader all pass straight through to it.
		/// </summary>
		private readonly IGameMode baseGameMode;
		private readonly int botElo;
		private readonly CharacterDefinition botCharacter;
		private readonly IArenaProvider arenaProvider;

		/// <summary>
		/// Stores the arguments as given without checking them; a null baseGameMode throws
		/// NullReferenceException on the first forwarded member that is read.
		/// </summary>
		public CheatGameMode( IGameMode baseGameMode, int botElo, CharacterDefinition botCharacter, IArenaProvider arenaProvider )
		{
			this.baseGameMode = baseGameMode;
			this.botElo = botElo;
			this.botCharacter = botCharacter;
			this.arenaProvider = arenaProvider;
		}


		/// <summary>
		/// Returns the injected provider rather than the base mode's, so whoever builds this
		/// wrapper decides the arena.
		/// </summary>
		public IArenaProvider GetArenaProvider()
		{
			return arenaProvider;
		}


		public ObscuredInt Id => baseGameMode.Id;
		public ObscuredString Name => baseGameMode.Name;
		public ObscuredBool RecordReplay => baseGameMode.RecordReplay;
		public ObscuredBool ProvidesStagePoints => baseGameMode.ProvidesStagePoints;
		public ObscuredBool WithRewards => baseGameMode.WithRewards;
		public ObscuredBool WithTreasureBox => baseGameMode.WithTreasureBox;
		public ObscuredInt ActiveSpellBreakTurnDelay => baseGameMode.ActiveSpellBreakTurnDelay;
		public EConnectionModes ConnectionMode => baseGameMode.ConnectionMode;
		public ObscuredInt RequiredPlayerCount => baseGameMode.RequiredPlayerCount;
		public ObscuredInt MatchPhaseSuddenDeathTick => baseGameMode.MatchPhaseSuddenDeathTick;
		public ObscuredInt MatchPhaseDrawTick => baseGameMode.MatchPhaseDrawTick;
		public MatchGridDefinition GridConfiguration => baseGameMode.GridConfiguration;
		public MatchLevelingDefinition LevelingConfig => baseGameMode.LevelingConfig;
		public MatchResultDefinition ResultConfig => baseGameMode.ResultConfig;
		public ObscuredBool IsMatchPauseable => baseGameMode.IsMatchPauseable;
		/// <summary>
		/// Forced to true whatever the wrapped mode reports.
		/// </summary>
		public ObscuredBool HasAudience => true;
		public ISpellChainRuleSet SpellChainRuleSet => baseGameMode.SpellChainRuleSet;
		public IGridCreator GridCreator => baseGameMode.GridCreator;
		public IMatchResultCreator MatchResultCreator => baseGameMode.MatchResultCreator;


		public void SetupMatch( SSHMatch match )
		{
			baseGameMode.SetupMatch( match );
		}


		public void FinishMatch( MatchResultVO matchResult, string matchId )
		{
			baseGameMode.FinishMatch( matchResult, matchId );
		}


		public EMatchTypes MatchType => baseGameMode.MatchType;


		public MatchIntroView GetIntroView()
		{
			return baseGameMode.GetIntroView();
		}


		public IMatchLoader GetMatchLoader()
		{
			return baseGameMode.GetMatchLoader();
		}


		/// <summary>
		/// Each read builds a new creator from botCharacter and botElo, so two reads give two
		/// separate instances.
		/// </summary>
		public virtual IMatchParticipantCreator MatchParticipantCreator => new CheatMatchParticipantCreator( botCharacter, botElo );

		/// <summary>
		/// No controller is supplied, so callers get null unless a subclass overrides this virtual
		/// property.
		/// </summary>
		public virtual IMatchmakingController MatchmakingController => null;
		public ObscuredBool ReplaceWithBot => baseGameMode.ReplaceWithBot;
		public float MaxInactiveTime => baseGameMode.MaxInactiveTime;
		/// <summary>
		/// Forced to false, the opposite of PhotonOfflineGameMode, which forces it to true.
		/// </summary>
		public ObscuredBool CanPlayOffline => false;
	}
}
