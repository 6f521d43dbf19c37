/*
 * Builds participants from a stored replay; the supplied profiles and match type are ignored. At
 * most one replay player is local: the first whose PlayerTag equals the given local tag. If none
 * matches and the replay has players, the first participant is swapped for a local
 * PlayerMatchParticipant built from that replay profile.
 */
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Replays;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Match.Participants
{
    public class ReplayMatchParticipantCreator : IMatchParticipantCreator
    {
        private readonly MatchReplay replay;
        private readonly string localPlayerTag;
        
        public ReplayMatchParticipantCreator(MatchReplay replay, string localPlayerTag)
        {
            this.replay = replay;
            this.localPlayerTag = localPlayerTag;
        }
        
        public List<IMatchParticipant> CreateMatchParticipants(Dictionary<int, MatchPlayerData> matchPlayerProfiles, EMatchTypes matchType)
        {
            // Participant order follows the order of GetPlayers.
            var players = replay.GetPlayers();
            var participants = new List<IMatchParticipant>(players.Count);
            
            var foundLocalPlayer = false;
            
            foreach (var player in players)
            {
                var isLocalPlayer = false;
                
                // After the first match, later players with the same tag stay non-local.
                if (!foundLocalPlayer)
                {
                    // string.Equals is an ordinal comparison, and a null tag matches only a null
                    // PlayerTag.
                    isLocalPlayer = string.Equals(player.PlayerTag, localPlayerTag);
                    foundLocalPlayer = isLocalPlayer;
                }
                
                participants.Add(new ReplayMatchParticipant(player, isLocalPlayer));
            }
            
            // An empty replay skips this and returns an empty list.
            if (!foundLocalPlayer && players.Count > 0)
            {
                /* Overwrite Player Id for first player to enable postgame features/link */
                var firstPlayerProfile = players[0];
                // Example: tags A and B with local tag C match nothing, so index 0 becomes a local
                // PlayerMatchParticipant for A while B stays a non-local replay participant.
                participants[0] = new PlayerMatchParticipant(firstPlayerProfile.MatchPlayerId, firstPlayerProfile.Seed, true, firstPlayerProfile);
            }
            
            return participants;
        }

        public void SetMatchBotConfig(BotMatchParticipant.BotConfig cotConfig)
        {
        }
    }
}
