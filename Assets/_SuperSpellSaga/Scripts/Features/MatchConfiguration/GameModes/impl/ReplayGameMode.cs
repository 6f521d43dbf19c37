/*
 * Plays back a recorded match as an offline, single-player game mode. The constructor finds the
 * game mode the replay was recorded in and takes grid, leveling, rules, audience and intro view
 * from it. Result widgets come from the database's default definition. SetupMatch runs that mode's
 * setup, then queues every recorded action and emote so that the match replays itself. Loading
 * disables input and adds the replay UI, and finishing only writes a log line.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Arena.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Arena.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.InputRules;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Actions.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.MatchResult;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchIntro;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Match.Participants;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Components;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Replays;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Game.Match;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Loading.LoadingSteps;

using CodeStage.AntiCheat.ObscuredTypes;

using UnityEngine;
using Context = GameUtilities.Communication.Registries.impl.GlobalContext;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.impl
{
	public class ReplayGameMode : IGameMode
	{
		/// <summary>
		/// Evaluates to 600 and is what MaxInactiveTime returns in place of the original mode's
		/// value.
		/// </summary>
		public const float MAX_INACTIVE_TIME = 10f * 60f;

		private readonly MatchReplay replay;
		private readonly string localPlayerTag;
		/// <summary>
		/// Mode the replay was recorded in, looked up once by replay.GameModeId; many properties
		/// below forward to it.
		/// </summary>
		private readonly IGameMode gameMode;
		/// <summary>
		/// Taken from the database default rather than from the original mode, so every replay
		/// shows the same set of result widgets.
		/// </summary>
		private readonly MatchResultDefinition matchResultDefinition;

		private ReplayMatchParticipantCreator matchParticipantCreator;


		public ReplayGameMode( MatchReplay replay, string localPlayerTag )
		{
			this.replay = replay;
			this.localPlayerTag = localPlayerTag;
			// Built once from the replay and player tag, and returned by MatchParticipantCreator
			// on every read.
			this.matchParticipantCreator = new ReplayMatchParticipantCreator( replay, localPlayerTag );

			var gameModeDatabase = Context.GetModel<GameDatabaseModel>().Database.GameModeDatabase;
			gameMode = gameModeDatabase.GetGameMode( replay.GameModeId );

			matchResultDefinition = gameModeDatabase.DefaultResultDefinition;
		}


		public string LocalPlayerTag
		{
			get { return localPlayerTag; }
		}


		public MatchReplay Replay
		{
			get { return replay; }
		}


		/// <summary>
		/// A fixed -1 instead of the original mode's id. The name casts the original ObscuredString
		/// to string and prefixes it, so a mode named Arena becomes "Replay - Arena".
		/// </summary>
		public ObscuredInt Id => -1;
		public ObscuredString Name => "Replay - " + (string)gameMode.Name;
		public ObscuredBool RecordReplay => false;
		public ObscuredBool ProvidesStagePoints => false;
		public ObscuredBool WithRewards => false;
		public ObscuredBool WithTreasureBox => false;
		public EConnectionModes ConnectionMode => EConnectionModes.Offline;
		public ObscuredInt RequiredPlayerCount => 1;
		/// <summary>
		/// Sudden-death and draw ticks come from the replay itself, so phases change at the ticks
		/// that were recorded.
		/// </summary>
		public ObscuredInt MatchPhaseSuddenDeathTick => replay.SuddenDeathTick;
		public ObscuredInt MatchPhaseDrawTick => replay.DrawTick;
		public MatchGridDefinition GridConfiguration => gameMode.GridConfiguration;
		public MatchLevelingDefinition LevelingConfig => gameMode.LevelingConfig;
		public MatchResultDefinition ResultConfig => matchResultDefinition;
		public ObscuredBool IsMatchPauseable => true;
		public ObscuredBool HasAudience => gameMode.HasAudience;
		public ISpellChainRuleSet SpellChainRuleSet => gameMode.SpellChainRuleSet;
		public IGridCreator GridCreator => gameMode.GridCreator;
		public IMatchResultCreator MatchResultCreator => gameMode.MatchResultCreator;


		/// <summary>
		/// The original mode's setup runs first, and then each recorded action is dispatched
		/// through ScheduleActionSignal.
		/// </summary>
		public void SetupMatch( SSHMatch match )
		{
			gameMode.SetupMatch( match );

			var scheduleActionSignal = Context.GetSignal<ScheduleActionSignal>();

			foreach ( IAction action in replay.GetActions() )
				scheduleActionSignal.Dispatch( action );

			MatchTickService tickService = Context.GetService<MatchTickService>();

			// Each emote is registered with the tick service so that ShowEmote runs at the tick it
			// was recorded in.
			foreach ( ReplayEmote emote in replay.Emotes )
				tickService.ExecuteInTick( emote.Tick, emote.ShowEmote );
		}


		/// <summary>
		/// Only logs: no reward request, no replay upload and no completion signal are sent from
		/// here.
		/// </summary>
		public void FinishMatch( MatchResultVO matchResult, string matchId )
		{
			Debug.Log( "MATCH FINISHED!" );
		}


		public IArenaProvider GetArenaProvider()
		{
			// Builds a new provider from the replay's arena asset path on every call, so the
			// recorded arena is used rather than the original mode's provider.
			return new RuntimeArenaProvider( replay.ArenaAssetPath );
		}


		public EMatchTypes MatchType => EMatchTypes.Replay;


		public MatchIntroView GetIntroView()
		{
			return gameMode.GetIntroView();
		}


		public IMatchLoader GetMatchLoader()
		{
			var loader = new MatchLoader();
			// Input is disabled before any step runs, and the only step loads the replay UI
			// prefab; the original mode's loader is not used.
			loader.InputEnabled = false;
			loader.AddLoadingStep( new PrefabLoadingStep( new[] { "Prefabs/Match/ReplayUI" } ) );

			return loader;
		}

		public virtual IMatchmakingController MatchmakingController => null;
		public IMatchParticipantCreator MatchParticipantCreator => this.matchParticipantCreator;
		public ObscuredBool ReplaceWithBot => gameMode.ReplaceWithBot;
		public float MaxInactiveTime => MAX_INACTIVE_TIME;
		public ObscuredBool CanPlayOffline => false;
		public ObscuredInt ActiveSpellBreakTurnDelay => gameMode.ActiveSpellBreakTurnDelay;
	}
}
