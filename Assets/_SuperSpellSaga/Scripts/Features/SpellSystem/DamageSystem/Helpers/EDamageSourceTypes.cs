/*
 * Kinds of damage origin: a spell, a token, or a cheat.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.Helpers
{
    public enum EDamageSourceTypes
    {
        Spell,
        Token,
        Cheat
    }
}
