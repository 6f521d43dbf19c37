/*
 * A skin's status for a player; NotFound is the default value 0.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Characters.Helpers
{
    public enum ESkinStates
    {
        NotFound,
        Locked,
        Unlocked,
        Active
    }
}
