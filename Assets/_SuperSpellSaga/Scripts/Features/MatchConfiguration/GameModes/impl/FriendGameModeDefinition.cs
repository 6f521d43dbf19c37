/*
 * ScriptableObject asset, created from the editor menu, that configures friend matches on top of
 * PvPGameModeDefinition. It lazily makes one FriendMatchParticipantCreator and passes it to each
 * FriendMatchmakingController it builds, and that controller marks the player as looking for a
 * friendly fight. Loading adds the friend-match UI prefab. At match end, the master client uploads
 * the replay when others are present, and a reward-less completion signal follows on every client.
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

using UnityEngine;
using Context = GameUtilities.Communication.Registries.impl.GlobalContext;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.impl
{
	[CreateAssetMenu( fileName = "GameMode_Friend", menuName = "SuperSpellSaga/Game Modes/Friend Mode" )]
	public class FriendGameModeDefinition : PvPGameModeDefinition
	{
		/// <summary>
		/// Created on the first read of MatchParticipantCreator, then shared by every matchmaking
		/// controller this asset builds.
		/// </summary>
		private FriendMatchParticipantCreator matchParticipantCreator;


		public override EMatchTypes MatchType => EMatchTypes.FriendMatch;


		public override void FinishMatch( MatchResultVO matchResult, string matchId )
		{
			// Restricting the upload to the master client with more than one listed player means
			// one upload per match and none when the player is alone in the room.
			if ( PhotonNetwork.isMasterClient && PhotonNetwork.playerList.Length > 1 )
				AddFriendMatchReplayDataBackendRequest.SendRequest( matchResult.ReplayData, false );

			// Sent regardless of the upload branch; passing null as the reward means the
			// completion flow gets no reward.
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
		/// Not cached: each read creates a new controller with the shared participant creator and
		/// sets the player status to LOOKING_FOR_FRIENDLYFIGHT.
		/// </summary>
		public override IMatchmakingController MatchmakingController
		{
			get
			{
				var controller = new FriendMatchmakingController( this, MatchParticipantCreator );
				controller.SetPlayerStatus( Chat.Enums.EPlayerStatus.LOOKING_FOR_FRIENDLYFIGHT );

				return controller;
			}
		}


		/// <summary>
		/// Returns a new loader each call with only the friend-match UI prefab step, replacing the
		/// base class loader.
		/// </summary>
		public override IMatchLoader GetMatchLoader()
		{
			var loader = new MatchLoader();
			loader.AddLoadingStep( new UIPrefabLoadingStep( "Prefabs/Match/FriendMatchUI" ) );
			
			return loader;
		}
	}
}
