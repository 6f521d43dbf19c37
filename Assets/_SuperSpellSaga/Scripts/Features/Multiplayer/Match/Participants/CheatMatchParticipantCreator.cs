/*
 * Builds participants from a hero and a rating held on the creator rather than a stored bot
 * config. Every supplied profile becomes a local player participant. For bot matches only, the
 * BotDefintionService picks a bot by SelectedHero and Elo and builds its config against the first
 * participant's profile. SetMatchBotConfig ignores its argument, and both properties can be
 * changed between calls.
 */
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using GameUtilities.Communication.Registries.impl;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Match.Participants
{
    public class CheatMatchParticipantCreator : IMatchParticipantCreator
    {
        public CharacterDefinition SelectedHero { get; set; }
        public int Elo { get; set; }
        public CheatMatchParticipantCreator(CharacterDefinition selectedHero, int elo)
        {
            SelectedHero = selectedHero;
            Elo = elo;
        }
        public List<IMatchParticipant> CreateMatchParticipants(Dictionary<int, MatchPlayerData> matchPlayerProfiles, EMatchTypes matchType)
        {
            var participants = new List<IMatchParticipant>(matchPlayerProfiles.Count);

            foreach (var profile in matchPlayerProfiles)
                participants.Add(new PlayerMatchParticipant(profile.Key, profile.Value.Seed, true, profile.Value));

            // Any other match type returns the player participants only.
            if (matchType == EMatchTypes.BotMatch)
            {
                // The first participant is the first entry in dictionary enumeration order. With
                // an empty profile dictionary, this index throws.
                var player = participants[0];
                var playerProfile = player.PlayerProfile;
                var botDefinition = GlobalContext.GetService<BotDefintionService>().GetAppropriateBotByCharacter(SelectedHero, Elo);
                var botConfig = GlobalContext.GetService<BotDefintionService>().CreateBotConfig(playerProfile, botDefinition, Elo, 0);
                
                participants.Add(new BotMatchParticipant(false, botConfig));
            }

            return participants;
        }

        /// <summary>
        /// The argument is discarded; the bot config is rebuilt on every CreateMatchParticipants
        /// call.
        /// </summary>
        public void SetMatchBotConfig(BotMatchParticipant.BotConfig cotConfig)
        {
        }
    }
}
