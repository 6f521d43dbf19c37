/*
 * ScriptableObject asset, created from the editor menu, that configures clan training matches on
 * top of PvPGameModeDefinition. A single friend-match participant creator is made lazily and
 * handed to each new ClanMatchmakingController, which marks the local player as being in clan
 * matchmaking. Loading adds only the friend-match UI prefab. When a match ends, the Photon master
 * client uploads the replay if the room has other players, and every client then announces
 * completion without a reward.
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
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Context = GameUtilities.Communication.Registries.impl.GlobalContext;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.impl
{
	[CreateAssetMenu( fileName = "GameMode_ClanTraining", menuName = "SuperSpellSaga/Game Modes/Clan Training Mode" )]
	public class ClanTrainingGameModeDefinition : PvPGameModeDefinition
	{
		/// <summary>
		/// Filled on the first read of MatchParticipantCreator and reused for as long as this asset
		/// instance lives.
		/// </summary>
		private FriendMatchParticipantCreator matchParticipantCreator;


		public override EMatchTypes MatchType => EMatchTypes.ClanTrainingMatch;


		public override void FinishMatch( MatchResultVO matchResult, string matchId )
		{
			// The upload runs only on the master client and only when the room lists more than one
			// player; in a two-player room, one client sends it, not both.
			if ( PhotonNetwork.isMasterClient && PhotonNetwork.playerList.Length > 1 )
				AddFriendMatchReplayDataBackendRequest.SendRequest( matchResult.ReplayData, false );

			// Dispatched on every client whether or not an upload went out; the null second
			// argument means the result carries no reward.
			Context.GetSignal<Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals.MatchCompletedSignal>().Dispatch( matchResult, null );
		}


		public override IMatchParticipantCreator MatchParticipantCreator
		{
			get
			{
				if ( matchParticipantCreator == null )
					matchParticipantCreator = new FriendMatchParticipantCreator();

				return matchParticipantCreator;
			}
		}
		
		
		/// <summary>
		/// Unlike the participant creator, the controller is not cached: each read builds a new
		/// one, passes it the shared creator and sets the player status to CLAN_MATCHMAKING.
		/// </summary>
		public override IMatchmakingController MatchmakingController
		{
			get
			{
				var controller = new ClanMatchmakingController( this, MatchParticipantCreator );
				controller.SetPlayerStatus( Chat.Enums.EPlayerStatus.CLAN_MATCHMAKING );

				return controller;
			}
		}


		/// <summary>
		/// Builds a fresh loader on every call with a single step that loads the friend-match UI
		/// prefab; the base class loader is not called.
		/// </summary>
		public override IMatchLoader GetMatchLoader()
		{
			var loader = new MatchLoader();
			loader.AddLoadingStep( new UIPrefabLoadingStep( "Prefabs/Match/FriendMatchUI" ) );
			
			return loader;
		}
	}
}
