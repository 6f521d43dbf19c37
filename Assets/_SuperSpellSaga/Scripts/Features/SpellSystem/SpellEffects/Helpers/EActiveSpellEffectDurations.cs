/*
 * How long an active spell effect lasts: none, active, or block.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Helpers
{
    public enum EActiveSpellEffectDurations
    {
        None,
        Active,
        Block
    }
}
