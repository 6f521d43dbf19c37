/*
 * Tabs of the player profile: stats at 0, then achievements and replays.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Helpers
{
    public enum EPlayerProfileTabs
    {
        PlayerStats,
        Achievements,
        Replays
    }
}
