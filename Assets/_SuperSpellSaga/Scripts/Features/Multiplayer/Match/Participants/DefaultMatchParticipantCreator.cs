/*
 * Builds participants for regular matches: one player participant per profile, keyed by Photon
 * player ID. A bot participant from the stored config is appended only for bot matches. When
 * Photon is connected and ready, only the profile whose key equals the local Photon player's ID is
 * local; otherwise every profile is local.
 */
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Match.Participants
{
    public class DefaultMatchParticipantCreator : IMatchParticipantCreator
    {
        private BotMatchParticipant.BotConfig botConfig;

        public List<IMatchParticipant> CreateMatchParticipants(Dictionary<int, MatchPlayerData> matchPlayerProfiles, EMatchTypes matchType)
        {
            var participants = new List<IMatchParticipant>(matchPlayerProfiles.Count);

            foreach (var profile in matchPlayerProfiles)
            {
                var isLocalPlayer = false;

                // Example: connected as ID 2 with keys 1 and 2, only key 2 is local. When not
                // connected and ready, both 1 and 2 are local.
                if (PhotonNetwork.connectedAndReady)
                    isLocalPlayer = PhotonNetwork.player.ID == profile.Key;
                else
                    isLocalPlayer = true;
                    
                participants.Add(
                    new PlayerMatchParticipant(
                        profile.Key,
                        profile.Value.Seed,
                        isLocalPlayer,
                        profile.Value
                    )
                );
            }

            // botConfig is whatever SetMatchBotConfig stored last, or null if it was never called.
            if (matchType == EMatchTypes.BotMatch)
                participants.Add(new BotMatchParticipant(false, botConfig));

            return participants;
        }

        public void SetMatchBotConfig(BotMatchParticipant.BotConfig botConfig)
        {
            this.botConfig = botConfig;
        }
    }
}
