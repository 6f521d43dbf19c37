/*
 * Wraps another game mode so that its matches run offline. The wrapper reports an Offline
 * connection, turns off replay recording and bot replacement, and allows offline play, while the
 * other settings, setup, intro view, loader and participant creator come from the wrapped mode.
 * Finishing a match asks the backend for an offline reward when the wrapped mode grants rewards,
 * then raises the completion signal or a request-failure signal. Any replay data the result
 * carries is uploaded separately.
 */
using System;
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
using Assets._SuperSpellSaga.Scripts.Game.Match;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.Network.Signals;
using CodeStage.AntiCheat.ObscuredTypes;
using Context = GameUtilities.Communication.Registries.impl.GlobalContext;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.impl
{
	public class PhotonOfflineGameMode : IGameMode
	{
		private readonly IGameMode baseGameMode;


		public PhotonOfflineGameMode( IGameMode baseGameMode )
		{
			this.baseGameMode = baseGameMode;
		}


		public IArenaProvider GetArenaProvider()
		{
			return baseGameMode.GetArenaProvider();
		}


		public ObscuredInt Id => baseGameMode.Id;
		public ObscuredString Name => baseGameMode.Name;
		/// <summary>
		/// Recording is off for this wrapper, but FinishMatch still uploads replay data whenever
		/// the result contains some.
		/// </summary>
		public ObscuredBool RecordReplay => false;
		public ObscuredBool ProvidesStagePoints => baseGameMode.ProvidesStagePoints;
		public ObscuredBool WithRewards => baseGameMode.WithRewards;
		public ObscuredBool WithTreasureBox => baseGameMode.WithTreasureBox;
		/// <summary>
		/// Reports Offline whatever connection mode the wrapped mode uses.
		/// </summary>
		public EConnectionModes ConnectionMode => EConnectionModes.Offline;
		public ObscuredInt RequiredPlayerCount => baseGameMode.RequiredPlayerCount;
		public ObscuredInt MatchPhaseSuddenDeathTick => baseGameMode.MatchPhaseSuddenDeathTick;
		public ObscuredInt MatchPhaseDrawTick => baseGameMode.MatchPhaseDrawTick;
		public MatchGridDefinition GridConfiguration => baseGameMode.GridConfiguration;
		public MatchLevelingDefinition LevelingConfig => baseGameMode.LevelingConfig;
		public MatchResultDefinition ResultConfig => baseGameMode.ResultConfig;
		public ObscuredBool IsMatchPauseable => baseGameMode.IsMatchPauseable;
		public ObscuredBool HasAudience => baseGameMode.HasAudience;
		public ISpellChainRuleSet SpellChainRuleSet => baseGameMode.SpellChainRuleSet;
		public IGridCreator GridCreator => baseGameMode.GridCreator;
		public IMatchResultCreator MatchResultCreator => baseGameMode.MatchResultCreator;


		public void SetupMatch( SSHMatch match )
		{
			baseGameMode.SetupMatch( match );
		}


		public void FinishMatch( MatchResultVO matchResult, string matchId )
		{
			// WithRewards is forwarded from the wrapped mode; only inside this branch is the
			// completion signal raised, after the reward request resolves.
			if ( WithRewards )
			{
				GetOfflineMatchRewardBackendRequest.SendRequest( matchResult, MatchType, false )
				.Then( ( MatchReward reward ) =>
				{
					// IsDraw is tested first, so Winner is never read on a draw. A draw gives
					// false; a win by the local player gives true and passes the reward; a loss
					// gives false, and null is dispatched in place of the reward.
					bool showReward = !matchResult.IsDraw && matchResult.Winner.IsLocalPlayer;
					
					Context.GetSignal<Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals.MatchCompletedSignal>().Dispatch( matchResult, showReward ? reward: null );
				} )
				.Catch( delegate( Exception ex ) 
				{ 
					// A failed reward request raises BackendRequestFailedSignal typed to the
					// request, and MatchCompletedSignal is not dispatched on this path.
					Context.GetSignal<BackendRequestFailedSignal>().Dispatch<GetOfflineMatchRewardBackendRequest>( ex );					
				} );
			}
			
			// Runs as soon as the reward request has been started, without waiting for it, and
			// independently of WithRewards.
			if ( matchResult.ReplayData != null )
				AddMatchReplayDataRequest.SendRequest( matchResult.ReplayData, false );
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

		public virtual IMatchParticipantCreator MatchParticipantCreator => baseGameMode.MatchParticipantCreator;

		public virtual IMatchmakingController MatchmakingController => null;
		/// <summary>
		/// Bot replacement is disabled and offline play is allowed, both regardless of the wrapped
		/// mode.
		/// </summary>
		public ObscuredBool ReplaceWithBot => false;
		public float MaxInactiveTime => baseGameMode.MaxInactiveTime;
		public ObscuredBool CanPlayOffline => true;
		public ObscuredInt ActiveSpellBreakTurnDelay => baseGameMode.ActiveSpellBreakTurnDelay;
	}
}
