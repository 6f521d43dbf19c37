/*
 * Builds participants for a friend match and evens out their levels. It finds the highest
 * character level among the profiles and sorts participants by ascending match player ID. It then
 * sets every profile's character level, and each deck card's level, to that maximum. A participant
 * is local only when its key equals the local Photon player's ID.
 */
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Match.Participants
{
    public class FriendMatchParticipantCreator : IMatchParticipantCreator
    {
        public List<IMatchParticipant> CreateMatchParticipants(Dictionary<int, MatchPlayerData> matchPlayerProfiles, EMatchTypes matchType)
        {
            var characterHighestLevel = 0;

            var participants = new List<IMatchParticipant>(matchPlayerProfiles.Count);

            foreach (var profile in matchPlayerProfiles)
            {
                participants.Add(new PlayerMatchParticipant(profile.Key, profile.Value.Seed, PhotonNetwork.player.ID == profile.Key, profile.Value));
                // Example: levels 3, 7 and 5 leave the maximum at 7. GetDecrypted turns the stored
                // level into a plain int.
                characterHighestLevel = characterHighestLevel < profile.Value.CharacterLevel ? profile.Value.CharacterLevel.GetDecrypted() : characterHighestLevel;
            }

            // The comparer never returns 0, so it relies on IDs being distinct, which dictionary
            // keys are.
            participants.Sort((p1, p2) => p1.MatchPlayerId >= p2.MatchPlayerId ? 1 : -1);

            foreach (var participant in participants)
            {
                var playerProfile = participant.PlayerProfile as MatchPlayerData;
                if (playerProfile != null)
                {
                    playerProfile.CharacterLevel = characterHighestLevel;
                    foreach (var card in playerProfile.Deck)
                        (card as PhotonSpellCard).Level = characterHighestLevel;
                }
            }
            
            return participants;
        }

        public void SetMatchBotConfig(BotMatchParticipant.BotConfig cotConfig)
        {
        }
    }
}
