/*
 * Matchmaking controller whose role comes from SelectedRole instead of the base choice, fixed to
 * PvP matches. At construction it builds the local player's match profile from the current user
 * and the game database.
 */
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Match.Participants;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Network;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Components
{
    /// <summary>
    /// Matchmaking controller that allows a player to choose whether they wish to be the "host" or the "client"
    /// </summary>
    public class ManualMatchmakingController : ASSHMatchmakingController
    {
        private MatchPlayerData localMatchPlayerProfile;

        /// <summary>
        /// Returned as-is by ChooseMatchmakingRole, so it must be set before the base asks for a
        /// role.
        /// </summary>
        public Role SelectedRole { get; set; }

        protected override Role ChooseMatchmakingRole() => SelectedRole;

        public ManualMatchmakingController(IGameMode gameMode, IMatchParticipantCreator matchParticipantCreator) : base(gameMode, matchParticipantCreator)
        {
            MatchType = Scripts.Features.MatchConfiguration.GameModes.EMatchTypes.PvPMatch;

            var matchPlayerBackendProfile = NetworkParser.ParseMatchPlayerProfile(GlobalContext.GetModel<IGameState>().User);
            // The local profile is built in two steps: the user is first parsed into a
            // backend-style profile, then resolved against the game database.
            localMatchPlayerProfile = NetworkParser.ParseBackendMatchPlayer(matchPlayerBackendProfile, GlobalContext.GetModel<Assets._SuperSpellSaga.Scripts.Features.Common.Services.GameDatabaseModel>().Database);
        }
    }
}
