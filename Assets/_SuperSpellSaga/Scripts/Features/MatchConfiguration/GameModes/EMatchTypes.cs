/*
 * Kinds of match, from friend and boss matches to replays and clan training.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes
{
    public enum EMatchTypes
    {
        FriendMatch,
        BossMatch,
        PvPMatch,
        BotMatch,
        TutorialMatch,
        Replay,
        ClanTrainingMatch
    }
}
