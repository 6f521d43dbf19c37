/*
 * Groups a player's public profile, score and clan info into one object, all set in the
 * constructor and replaceable afterwards.
 */
using Assets._SuperSpellSaga.Scripts.Features.Social.Entities;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs
{
    public class PublicPlayerProfile
    {
        public PublicProfile PublicProfile { get; set; }
        public PlayerScore Score { get; set; }
        public PlayerClanInfo Clan { get; set; }

        public PublicPlayerProfile(PublicProfile publicProfile, PlayerScore score, PlayerClanInfo clan)
        {
            PublicProfile = publicProfile;
            Score = score;
            Clan = clan;
        }
    }
}
