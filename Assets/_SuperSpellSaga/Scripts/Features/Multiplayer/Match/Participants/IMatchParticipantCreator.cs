/*
 * Builds the list of match participants from player data keyed by int id and a match type, with a
 * bot configuration set through a separate call.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Match.Participants
{
    public interface IMatchParticipantCreator
    {
        List<IMatchParticipant> CreateMatchParticipants(Dictionary<int, MatchPlayerData> matchPlayerProfiles, EMatchTypes matchType);

        void SetMatchBotConfig(BotMatchParticipant.BotConfig cotConfig);
    }
}
