/*
 * Model of the configured match: whether configuration is done, the chosen game mode, the match id
 * and the list of participants.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using GameUtilities.Communication.Models.api;
using System.Collections.Generic;
using UnityUtilities.Communication.Signals.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration
{
    public interface IMatchConfigurationModel : IModel
    {
        bool IsConfigured { get; }
        IGameMode GameMode { get; }
        string MatchId { get; }
        List<IMatchParticipant> MatchParticipants { get; }
    }
}
