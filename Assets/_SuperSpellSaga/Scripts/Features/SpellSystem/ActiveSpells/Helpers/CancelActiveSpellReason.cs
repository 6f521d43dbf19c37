/*
 * Reasons an active spell can be cancelled; UNDEFINED is the default zero value.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.ActiveSpells.Helpers
{
    public enum CancelActiveSpellReason
    {
        UNDEFINED,
        CHEAT,
        NEW_CAST,
        PROJECTILE,
        SPELL_EFFECT
    }
}
