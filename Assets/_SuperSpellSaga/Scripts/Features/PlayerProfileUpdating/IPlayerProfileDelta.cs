/*
 * Validates a change between a previous and a new player profile snapshot.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerProfileUpdating
{
    public interface IPlayerProfileDelta
    {
        bool Validate(PlayerProfileSnapshot previousProfile, PlayerProfileSnapshot newProfile);
    }
}
