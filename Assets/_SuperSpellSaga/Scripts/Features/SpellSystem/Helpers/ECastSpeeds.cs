/*
 * Cast speed tiers with explicit values 2 and 3; keep these numbers fixed.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers
{
    public enum ECastSpeeds
    {
        Instant = 2,
        Normal = 3
    }
}
