/*
 * Builds participants for a boss match. Each supplied profile becomes a local player participant,
 * and one bot participant built from the stored config is appended last, whatever match type is
 * passed. The config comes from SetMatchBotConfig; if that was never called, the bot receives
 * null.
 */
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Match.Participants
{
    public class AreaBossParticipantCreator : IMatchParticipantCreator
    {
        private BotMatchParticipant.BotConfig botConfig;

        public List<IMatchParticipant> CreateMatchParticipants(Dictionary<int, MatchPlayerData> matchPlayerProfiles, EMatchTypes matchType)
        {
            var participants = new List<IMatchParticipant>(matchPlayerProfiles.Count);

            foreach (var profile in matchPlayerProfiles)
                participants.Add(new PlayerMatchParticipant(profile.Key, profile.Value.Seed, true, profile.Value));

            participants.Add(new BotMatchParticipant(false, botConfig));

            return participants;
        }

        public void SetMatchBotConfig(BotMatchParticipant.BotConfig botConfig)
        {
            this.botConfig = botConfig;
        }
    }
}
